/*
 * Downloads one named assembly from the server into the user application folder, sending the hash
 * of any local copy it already has. It writes the returned bytes over the file and raises Finished
 * afterwards, whether the load succeeded or threw.
 */
using AisModuleCore;
using System;
using System.IO;

namespace AisIssoClientBase
{
    class AssemblyDownloader
    {
        private string assemblyName;

        public AssemblyDownloader(string name)
        {
            assemblyName = name;
        }

        public event EventHandler Finished;

        public void Start()
        {
            try
            {
                string fileName = aisAppCoordinator.UserAppDir + @"\" + assemblyName;
                // Without a local copy the hash is null; when LoadAssembly returns null the
                // existing file is left as it is.
                byte[] hash = File.Exists(fileName) ? IAis7Connect.ais7Assembly.GetFileHash(fileName) : null;
                using (MemoryStream stream = aisAppCoordinator.Instance.GetModule<aisClientStart>().LoadAssembly(assemblyName, hash))
                {
                    if (stream != null) File.WriteAllBytes(fileName, stream.ToArray());
                }
                Console.WriteLine("Assembly " + assemblyName + " loaded.");
            }
            catch (Exception e)
            {
                Console.WriteLine("Error loading assembly " + assemblyName + ": " + e.Message);
            }
            if (Finished != null) Finished(this, null);
        }
    }
}
