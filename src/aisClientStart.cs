/*
 * Links the client to the server: every call opens a new WCF channel, runs one operation and then
 * aborts the channel. CheckUser stores the host, the port and the returned user ID, and the
 * instance calls that follow reuse them. CheckUser must therefore come before ModuleList,
 * AssemblyList, LoadAssembly, the message timer and Disconnect. GetConnectList and the static Call
 * take host and port directly, so they work before login.
 */
using AisLog;
using AisModuleCore;
using IAisConnect;
using System;
using System.IO;
using System.Security.Principal;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;

namespace AisIssoClientBase
{
    /// <summary>
    /// Подключение клиента к серверу: наборы данных, вход, модули и сообщения пользователю
    /// </summary>
    public class aisClientStart : aisClientModule
    {
        string host;
        int port;
        Guid userId;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, which can then show message boxes.
        /// </summary>
        System.Windows.Forms.Timer msgTimer;

        public override aisModuleEnum ModuleType => aisModuleEnum.ClientStart;

        /// <summary>
        /// Вызов сервера вне контекста синхронизации формы: в Mono ответ, переданный в контекст
        /// ожидающего потока формы, не доходит до вызова
        /// </summary>
        internal static T Call<T>(string host, int port, Func<IAis7ConnectService, T> call)
        {
            var context = SynchronizationContext.Current;
            // The context is cleared only for the duration of the call and is restored in finally,
            // even when the call throws.
            SynchronizationContext.SetSynchronizationContext(null);
            // A new channel for every call, aborted in finally, so nothing stays open between
            // calls.
            var server = ChannelFactory<IAis7ConnectService>.CreateChannel(aisConnectAddress.Binding(),
                new EndpointAddress(aisConnectAddress.Uri(host, port)));
            try
            {
                return call(server);
            }
            finally
            {
                ((ICommunicationObject)server).Abort();
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        /// <summary>
        /// Uses the host and port stored by CheckUser; before that they are null and 0.
        /// </summary>
        T Call<T>(Func<IAis7ConnectService, T> call) => Call(host, port, call);

        public IAis7Connect.aisDbSet[] GetConnectList(string host, int port, out string msg)
        {
            // A lambda cannot assign an out parameter, so the message is captured in a local and
            // copied out after the call.
            string message = null;
            var list = Call(host, port, server => server.GetConnectList(out message));
            msg = message;
            return list;
        }

        /// <returns>идентификатор текущего пользователя в наборе данных или Guid.Empty</returns>
        public Guid CheckUser(string host, int port, int dbId)
        {
            this.host = host;
            this.port = port;
            userId = Call(server => server.CheckUser(WindowsIdentity.GetCurrent().Name, dbId));
            return userId;
        }

        public int[] ModuleList() => Call(server => server.ModuleList());

        public IAis7Connect.ais7AssemblyList AssemblyList(int[] moduleIds) => Call(server => server.AssemblyList(moduleIds));

        /// <returns>содержимое сборки или null, когда локальный файл имеет тот же хеш</returns>
        public MemoryStream LoadAssembly(string name, byte[] hash)
        {
            byte[] data = Call(server => server.LoadAssembly(name, hash));
            // Wraps the bytes for callers that read a stream; null is passed on as "keep the local
            // file".
            return data == null ? null : new MemoryStream(data);
        }

        /// <summary>
        /// Опрашивать сервер и показывать сообщения пользователю
        /// </summary>
        public void startMsgTimer()
        {
            msgTimer = new System.Windows.Forms.Timer { Interval = 5000 };
            msgTimer.Tick += (sender, e) =>
            {
                // The timer is stopped while the server is polled and message boxes are open, so
                // ticks don't pile up. It is restarted afterwards, so the next poll comes 5
                // seconds after the last box closes.
                msgTimer.Stop();
                try
                {
                    foreach (string msg in Call(server => server.GetMessages(userId)))
                        MessageBox.Show(msg, aisAppCoordinator.Instance.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    // Errors are only logged, so a lost connection does not stop the polling.
                    aisLogger.Write(ex);
                }
                msgTimer.Start();
            };
            msgTimer.Start();
        }

        public void Disconnect()
        {
            // The timer is stopped first so that no poll runs after the user is disconnected; it
            // is null if startMsgTimer was never called.
            msgTimer?.Stop();
            // The lambda returns a dummy value only to fit Call's Func signature.
            Call(server => { server.Disconnect(userId); return true; });
        }
    }
}
