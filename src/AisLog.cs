/*
 * Appends timestamped lines to client.log in the per-user application folder, writing an exception
 * as its full ToString text.
 */
using AisModuleCore;
using System;
using System.IO;

namespace AisLog
{
    /// <summary>
    /// Лог клиента в папке пользователя
    /// </summary>
    public static class aisLogger
    {
        static string FileName => Path.Combine(aisAppCoordinator.UserAppDir, "client.log");

        public static void Write(string message)
        {
            // The lock on the type object serializes appends from threads of this process.
            lock (typeof(aisLogger)) File.AppendAllText(FileName, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {message}{Environment.NewLine}");
        }

        public static void Write(Exception e) => Write(e.ToString());
    }
}
