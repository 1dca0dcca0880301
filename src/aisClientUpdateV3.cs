/*
 * Asks the server whether a client newer than this assembly's version exists, downloads the named
 * file into the user's Temp folder, and later starts it. checkUpdates must return true before
 * startUpdate is called, because startUpdate runs the path that checkUpdates stored.
 */
using AisLog;
using AisModuleCore;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace AisIssoClientBase
{
    /// <summary>
    /// Обновление клиента с сервера
    /// </summary>
    public static class aisClientUpdateV3
    {
        static string updateFile;

        /// <returns>true, когда новая версия клиента загружена во временную папку пользователя</returns>
        public static bool checkUpdates()
        {
            try
            {
                string host = aisAppCoordinator.Instance.ServerHost;
                int port = aisAppCoordinator.Instance.Port;
                string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                string name = aisClientStart.Call(host, port, server => server.CheckUpdate(version));
                // null from CheckUpdate means there is no newer version.
                if (name == null) return false;
                updateFile = Path.Combine(aisAppCoordinator.UserAppDir, "Temp", name);
                Directory.CreateDirectory(Path.GetDirectoryName(updateFile));
                // A null hash can never match, so the server sends the whole file.
                File.WriteAllBytes(updateFile, aisClientStart.Call(host, port, server => server.LoadAssembly(name, null)));
                return true;
            }
            catch (Exception e)
            {
                aisLogger.Write(e);
                // Any failure, an unreachable server included, is logged and treated as no update.
                return false;
            }
        }

        /// <summary>
        /// Process.Start with a file path opens the file through the shell; if no successful
        /// checkUpdates came first, updateFile is null and the call throws.
        /// </summary>
        public static void startUpdate() => Process.Start(updateFile);
    }
}
