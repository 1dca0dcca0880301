/*
 * Holds the shared application state behind the single Instance: connection settings filled from
 * configuration and login, and the list of loaded modules. Modules are looked up in that list by
 * enum value or by type. LoadModuleTypes adds one instance of each concrete type derived from a
 * base type, taken from given assembly files, and then raises AppTypeChanged. UserAppDir is a
 * per-user local folder, created on each read, which holds the log and the Temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace AisModuleCore
{
    /// <summary>
    /// Данные приложения и его модули
    /// </summary>
    public class aisAppCoordinator
    {
        public static aisAppCoordinator Instance { get; } = new aisAppCoordinator();

        public static string AppDir => Path.GetDirectoryName(typeof(aisAppCoordinator).Assembly.Location);

        public static string UserAppDir
        {
            get
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AisIssoClient");
                // CreateDirectory leaves an existing folder as it is, so callers can write into
                // the returned path without checking it first.
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public string AppName { get; set; }
        public string AppDescr { get; set; }
        public int Port { get; set; }
        public string ServerHost { get; set; }
        public string PortalAddress { get; set; }
        public int DatabaseId { get; set; }
        public string DatabaseName { get; set; }
        /// <summary>
        /// Not cached: each read calls FindKeyId again.
        /// </summary>
        public int KeyID => SenseLock.SenseLockKey.FindKeyId();
        public List<IaisModule> Modules { get; } = new List<IaisModule>();

        /// <summary>
        /// Состав модулей приложения изменился
        /// </summary>
        public event EventHandler AppTypeChanged;

        /// <summary>
        /// Returns the first module of that kind, or null when none is loaded.
        /// </summary>
        public IaisModule GetModule(aisModuleEnum moduleType) => Modules.FirstOrDefault(m => m.ModuleType == moduleType);

        /// <summary>
        /// Returns the first module assignable to T, or default(T), which is null for reference
        /// types, when none matches.
        /// </summary>
        public T GetModule<T>() => Modules.OfType<T>().FirstOrDefault();

        public void ClearTempAppDir()
        {
            string dir = Path.Combine(UserAppDir, "Temp");
            // Deleting the folder recursively and then re-creating it leaves Temp empty;
            // aisClientUpdateV3 also downloads client updates into this folder.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
        }

        /// <summary>
        /// Создать модули типов, производных от baseType, из сборок fileNames
        /// (и из уже загруженных сборок, когда searchLoaded)
        /// </summary>
        public void LoadModuleTypes(Type baseType, List<string> fileNames, bool searchLoaded)
        {
            // Assembly.LoadFrom throws for a missing or invalid file, and then no module is added
            // and the event is not raised.
            var assemblies = fileNames.ConvertAll(Assembly.LoadFrom);
            // With searchLoaded, every assembly already in the domain is scanned as well, which
            // can include those just loaded; the duplicate check below keeps one instance per
            // type.
            if (searchLoaded) assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies());
            // Each matching type must implement IaisModule and have a public parameterless
            // constructor, otherwise the cast or Activator.CreateInstance throws. Example: with
            // baseType aisClientModule and searchLoaded true, the aisClientStart added by
            // Program.SetUp is skipped, and the abstract aisClientInterfaceModule is filtered out.
            foreach (Type type in assemblies.SelectMany(a => a.GetTypes()).Where(t => !t.IsAbstract && baseType.IsAssignableFrom(t)))
                if (!Modules.Any(m => m.GetType() == type)) Modules.Add((IaisModule)Activator.CreateInstance(type));
            // Raised once per call, even when no new module was added.
            AppTypeChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
