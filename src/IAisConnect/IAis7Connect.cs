/*
 * Declares the WCF contract between client and server and the data types it carries. Both sides
 * build the same BasicHttpBinding, and the same address from host and port, through
 * aisConnectAddress, so they must agree on both values. Module files are listed per module ID and
 * fetched by name together with an MD5 hash of the local copy, which lets the server skip sending
 * a file that hasn't changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.ServiceModel;

namespace IAisConnect
{
    /// <summary>
    /// Контракт сервера, к которому подключается клиент
    /// </summary>
    [ServiceContract]
    public interface IAis7ConnectService
    {
        [OperationContract]
        IAis7Connect.aisDbSet[] GetConnectList(out string msg);

        [OperationContract]
        Guid CheckUser(string userName, int dbId);

        [OperationContract]
        int[] ModuleList();

        [OperationContract]
        IAis7Connect.ais7AssemblyList AssemblyList(int[] moduleIds);

        /// <returns>null, когда файл на сервере имеет тот же хеш</returns>
        [OperationContract]
        byte[] LoadAssembly(string name, byte[] hash);

        /// <returns>имя файла клиента новее указанной версии или null</returns>
        [OperationContract]
        string CheckUpdate(string clientVersion);

        [OperationContract]
        string[] GetMessages(Guid userId);

        [OperationContract]
        void Disconnect(Guid userId);
    }

    /// <summary>
    /// Привязка и адрес сервера, общие для клиента и сервера
    /// </summary>
    public static class aisConnectAddress
    {
        public static BasicHttpBinding Binding()
        {
            // Both limits are raised to int.MaxValue so that whole assembly files fit in one
            // message; the binding's defaults are far smaller.
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            return binding;
        }

        public static Uri Uri(string host, int port) => new Uri($"http://{host}:{port}/AisConnect");
    }
}

namespace IAis7Connect
{
    [DataContract]
    public class aisDbSet
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string Name { get; set; }
        /// <summary>
        /// Returning Name lets a list or combo box of data sets show their names.
        /// </summary>
        public override string ToString() => Name;
    }

    [DataContract]
    public class ais7Assembly
    {
        [DataMember] public string name;
        [DataMember] public int moduleID;

        /// <summary>
        /// MD5 of the file's bytes, which LoadAssembly sends so the server can compare it with its
        /// own copy; a missing file makes File.OpenRead throw.
        /// </summary>
        public static byte[] GetFileHash(string fileName)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(fileName))
                return md5.ComputeHash(stream);
        }
    }

    [DataContract]
    public class ais7AssemblyList
    {
        [DataMember] public List<ais7Assembly> AList = new List<ais7Assembly>();

        /// <summary>
        /// Sorts in place by ascending module ID. List.Sort is not stable, so files of the same
        /// module may change their order.
        /// </summary>
        public void SortByModuleID() => AList.Sort((a, b) => a.moduleID.CompareTo(b.moduleID));
    }
}
