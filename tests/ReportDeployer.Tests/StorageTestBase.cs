using System;
using System.IO;
using System.Threading.Tasks;
using ReportDeployer.Utilites;

[assembly: Xunit.v3.Parallelization(Mode = Xunit.Sdk.ParallelMode.None)]

namespace ReportDeployer.Tests
{
    /// <summary>
    /// Starts each test on an empty settings folder and empty Storage, with a temporary folder of
    /// its own.
    /// </summary>
    public abstract class StorageTestBase : IDisposable
    {
        protected readonly string TempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        static StorageTestBase()
        {
            // The runner starts a timer on a pool thread as it exits; Mono aborts when the timers'
            // thread is first started during its shutdown, so it is started here.
            Task.Delay(1).Wait();
        }

        protected StorageTestBase()
        {
            string settingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".reportDeployer.Net");
            if (Directory.Exists(settingsFolder))
            {
                Directory.Delete(settingsFolder, true);
            }
            Storage.Config = null;
            Storage.UserConfig = null;
            Directory.CreateDirectory(TempFolder);
        }

        public void Dispose()
        {
            Directory.Delete(TempFolder, true);
        }

        protected static void WriteSettingsFile(string path, string xml)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path.Replace('\\', '/')));
            File.WriteAllText(path, xml);
        }

        /// <summary>
        /// Forgets what Storage holds and loads the configuration file again, as a new start does.
        /// </summary>
        protected static string ReloadConfig()
        {
            Storage.Config = null;
            return Util.loadConfig();
        }
    }
}
