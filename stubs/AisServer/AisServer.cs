// Stand-in for the server that the client connects to: a WCF service on localhost that answers
// from the files of a folder (see sample/): dbsets.txt "id;name", users.txt "dbId;user;guid",
// modules.txt "moduleId;file", the module files, update.txt "version;file" for a newer client,
// message.txt (a server message) and messages.txt "user;text" (each delivered once).
using IAis7Connect;
using IAisConnect;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace AisServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class AisService : IAis7ConnectService
    {
        readonly string folder;

        public AisService(string folder) { this.folder = folder; }

        public HashSet<Guid> Connected { get; } = new HashSet<Guid>();

        string[][] Read(string file)
        {
            string path = Path.Combine(folder, file);
            return File.Exists(path)
                ? File.ReadAllLines(path).Where(l => l.Trim() != "").Select(l => l.Split(';')).ToArray()
                : new string[0][];
        }

        public aisDbSet[] GetConnectList(out string msg)
        {
            string path = Path.Combine(folder, "message.txt");
            msg = File.Exists(path) ? File.ReadAllText(path).Trim() : null;
            return Read("dbsets.txt").Select(f => new aisDbSet { Id = int.Parse(f[0]), Name = f[1] }).ToArray();
        }

        public Guid CheckUser(string userName, int dbId)
        {
            var user = Read("users.txt").FirstOrDefault(f => int.Parse(f[0]) == dbId && string.Equals(f[1], userName, StringComparison.OrdinalIgnoreCase));
            Console.WriteLine($"{userName} to data set {dbId}: {(user == null ? "refused" : "connected")}");
            if (user == null) return Guid.Empty;
            lock (Connected) Connected.Add(Guid.Parse(user[2]));
            return Guid.Parse(user[2]);
        }

        public int[] ModuleList() => Read("modules.txt").Select(f => int.Parse(f[0])).Distinct().ToArray();

        public ais7AssemblyList AssemblyList(int[] moduleIds) => new ais7AssemblyList
        {
            AList = Read("modules.txt").Where(f => moduleIds.Contains(int.Parse(f[0])))
                .Select(f => new ais7Assembly { moduleID = int.Parse(f[0]), name = f[1] }).ToList()
        };

        public byte[] LoadAssembly(string name, byte[] hash)
        {
            string path = Path.Combine(folder, Path.GetFileName(name));
            return hash != null && ais7Assembly.GetFileHash(path).SequenceEqual(hash) ? null : File.ReadAllBytes(path);
        }

        public string CheckUpdate(string clientVersion)
        {
            var update = Read("update.txt").FirstOrDefault();
            return update != null && Version.Parse(update[0]) > Version.Parse(clientVersion) ? update[1] : null;
        }

        public string[] GetMessages(Guid userId)
        {
            lock (this)
            {
                var users = new HashSet<string>(Read("users.txt").Where(f => Guid.Parse(f[2]) == userId).Select(f => f[1]), StringComparer.OrdinalIgnoreCase);
                var messages = Read("messages.txt").ToLookup(f => users.Contains(f[0]));
                if (messages[true].Any())
                    File.WriteAllLines(Path.Combine(folder, "messages.txt"), messages[false].Select(f => string.Join(";", f)));
                return messages[true].Select(f => string.Join(";", f.Skip(1))).ToArray();
            }
        }

        public void Disconnect(Guid userId)
        {
            lock (Connected) Connected.Remove(userId);
            Console.WriteLine($"{userId} disconnected");
        }

        public static ServiceHost Start(AisService service, int port)
        {
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(IAis7ConnectService), aisConnectAddress.Binding(), aisConnectAddress.Uri("localhost", port));
            host.Open();
            return host;
        }

        /// <summary>AisServer.exe folder port</summary>
        static void Main(string[] args)
        {
            using (Start(new AisService(args[0]), int.Parse(args[1])))
            {
                Console.WriteLine($"Serving {args[0]} at {aisConnectAddress.Uri("localhost", int.Parse(args[1]))}");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
