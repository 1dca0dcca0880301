/*
 * Reads a typed value from the appSettings section of the application configuration file.
 */
using System;
using System.Configuration;

namespace AisConfig
{
    /// <summary>
    /// Параметры из файла конфигурации приложения
    /// </summary>
    public static class aisConfig
    {
        public static T KeyValue<T>(string key)
        {
            string value = ConfigurationManager.AppSettings[key];
            // A missing or empty key yields default(T), such as 0 for the int port; text that
            // can't be converted makes Convert.ChangeType throw.
            return string.IsNullOrEmpty(value) ? default(T) : (T)Convert.ChangeType(value, typeof(T));
        }
    }
}
