/*
 * Per-user client settings stored by ApplicationSettingsBase: the server hosts, the data set, the
 * main window size and the theme. Default is a single synchronized instance, so reads and writes
 * from different threads are serialized.
 */
using System.Configuration;

namespace AisIssoClientBase.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Адреса серверов через ";", последний использованный первым
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("localhost")]
        public string serverHost { get => (string)this[nameof(serverHost)]; set => this[nameof(serverHost)] = value; }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int dbSet { get => (int)this[nameof(dbSet)]; set => this[nameof(dbSet)] = value; }

        /// <summary>
        /// Размер главного окна "ширина,высота" или "-1", когда оно развёрнуто
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string size { get => (string)this[nameof(size)]; set => this[nameof(size)] = value; }

        [UserScopedSetting, DefaultSettingValue("DevExpress Style")]
        public string theme { get => (string)this[nameof(theme)]; set => this[nameof(theme)] = value; }
    }
}
