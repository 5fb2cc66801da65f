/*
 * Imitates deployment by writing files. Each server's catalog is a local folder named after its
 * host under the REPORT_SERVER_ROOT environment variable, and a server counts as unreachable when
 * that variable is empty or the folder is missing. Run checks every server first and publishes
 * nothing if any is unreachable. It then may clear a folder, keeping .rdl backups and
 * .subscriptions bytes, and writes the .rds data sources. Last, it writes each group's reports
 * with every DataSourceReference pointed at the group's data source and restores the kept
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace RSBuild
{
    /// <summary>
    /// Deploys the report groups held by Settings onto their report servers' catalogs.
    /// </summary>
    public class Dispatcher
    {
        private readonly string pathToClearFolder;
        private readonly bool saveOldReports;
        private readonly bool saveReportSubscriptions;
        private readonly string folderToSaveReports;

        /// <summary>
        /// Creates a dispatcher that clears nothing and keeps nothing.
        /// </summary>
        public Dispatcher()
            : this(null, false, false, null)
        {
        }

        /// <summary>
        /// Creates a dispatcher; pathToClearFolder is null to clear nothing.
        /// </summary>
        public Dispatcher(string pathToClearFolder, bool saveOldReports, bool saveReportSubscriptions, string folderToSaveReports)
        {
            this.pathToClearFolder = pathToClearFolder;
            this.saveOldReports = saveOldReports;
            this.saveReportSubscriptions = saveReportSubscriptions;
            this.folderToSaveReports = folderToSaveReports;
        }

        /// <summary>
        /// Lists every folder of the server's catalog as "/A/B", or null if it can't be reached.
        /// </summary>
        public List<string> getRSFoldersList(ReportServerInfo server)
        {
            string catalog = GetCatalog(server);
            if (catalog == null)
            {
                return null;
            }
            List<string> folders = Directory.GetDirectories(catalog, "*", SearchOption.AllDirectories)
                .Select(folder => CatalogPath(catalog, folder))
                .ToList();
            folders.Sort(StringComparer.Ordinal);
            return folders;
        }

        /// <summary>
        /// Clears the folder to clear, then publishes the data sources and reports of Settings.ReportGroups.
        /// </summary>
        public void Run()
        {
            ReportGroup[] groups = Settings.ReportGroups ?? new ReportGroup[0];
            List<string> serverNames = new List<string>();
            foreach (ReportGroup group in groups)
            {
                serverNames.Add(group.ReportServer);
                DataSource dataSource;
                if (Settings.DataSources.TryGetValue(group.DataSourceName, out dataSource))
                {
                    serverNames.Add(dataSource.ReportServer);
                }
            }
            foreach (string serverName in serverNames.Distinct())
            {
                if (GetCatalog(serverName) == null)
                {
                    Logger.LogMessage("Failed: report server '" + serverName + "' cannot be reached; nothing was published");
                    return;
                }
            }

            Dictionary<string, byte[]> keptSubscriptions = new Dictionary<string, byte[]>();
            if (pathToClearFolder != null)
            {
                foreach (string serverName in groups.Select(group => group.ReportServer).Distinct())
                {
                    ClearFolder(serverName, keptSubscriptions);
                }
            }
            foreach (string dataSourceName in groups.Select(group => group.DataSourceName).Distinct())
            {
                DataSource dataSource;
                if (Settings.DataSources.TryGetValue(dataSourceName, out dataSource))
                {
                    PublishDataSource(dataSource);
                }
            }
            foreach (ReportGroup group in groups)
            {
                DeployGroup(group, keptSubscriptions);
            }
        }

        private void ClearFolder(string serverName, Dictionary<string, byte[]> keptSubscriptions)
        {
            string catalog = GetCatalog(serverName);
            string folder = LocalPath(catalog, pathToClearFolder);
            if (!Directory.Exists(folder))
            {
                Logger.LogMessage("Nothing to clear: folder '" + CatalogPath(catalog, folder) + "' does not exist on '" + serverName + "'");
                return;
            }
            if (saveOldReports)
            {
                foreach (string report in Directory.GetFiles(folder, "*.rdl", SearchOption.AllDirectories))
                {
                    BackUp(catalog, report);
                }
            }
            if (saveReportSubscriptions)
            {
                foreach (string subscriptions in Directory.GetFiles(folder, "*.subscriptions", SearchOption.AllDirectories))
                {
                    keptSubscriptions[subscriptions] = File.ReadAllBytes(subscriptions);
                }
            }
            foreach (string file in Directory.GetFiles(folder))
            {
                File.Delete(file);
            }
            foreach (string directory in Directory.GetDirectories(folder))
            {
                Directory.Delete(directory, true);
            }
            Logger.LogMessage("Cleared folder '" + CatalogPath(catalog, folder) + "' on '" + serverName + "'");
        }

        private void PublishDataSource(DataSource dataSource)
        {
            if (!dataSource.Publish)
            {
                return;
            }
            string catalog = GetCatalog(dataSource.ReportServer);
            CreateFolder(catalog, dataSource.TargetFolder);
            string file = LocalPath(catalog, dataSource.TargetFolder + "/" + dataSource.Name + ".rds");
            if (File.Exists(file) && !dataSource.Overwrite)
            {
                Logger.LogMessage("Data source '" + CatalogPath(catalog, file) + "' already exists and was kept");
                return;
            }
            new XDocument(
                new XElement("RptDataSource",
                    new XAttribute("Name", dataSource.Name),
                    new XElement("ConnectionProperties",
                        new XElement("ConnectString", dataSource.ConnectionString),
                        new XElement("CredentialRetrieval", dataSource.CredentialRetrieval),
                        new XElement("UserName", dataSource.UserName),
                        new XElement("WindowsCredentials", dataSource.WindowsCredentials)))).Save(file);
            Logger.LogMessage("Published data source '" + CatalogPath(catalog, file) + "'");
        }

        private void DeployGroup(ReportGroup group, Dictionary<string, byte[]> keptSubscriptions)
        {
            DataSource dataSource;
            if (!Settings.DataSources.TryGetValue(group.DataSourceName, out dataSource))
            {
                Logger.LogMessage("Failed: data source '" + group.DataSourceName + "' of group '" + group.Name + "' is unknown");
                return;
            }
            string reference = ServerPath(dataSource.TargetFolder + "/" + dataSource.Name);
            string catalog = GetCatalog(group.ReportServer);
            CreateFolder(catalog, group.TargetFolder);
            foreach (Report report in group.Reports)
            {
                XDocument document;
                try
                {
                    document = XDocument.Load(report.FilePath, LoadOptions.PreserveWhitespace);
                }
                catch (Exception e)
                {
                    Logger.LogMessage("Failed to publish report '" + report.Name + "' from '" + report.FilePath + "': " + e.Message);
                    continue;
                }
                foreach (XElement element in document.Descendants().Where(element => element.Name.LocalName == "DataSourceReference"))
                {
                    element.Value = reference;
                }

                string file = LocalPath(catalog, group.TargetFolder + "/" + report.Name + ".rdl");
                string subscriptions = LocalPath(catalog, group.TargetFolder + "/" + report.Name + ".subscriptions");
                if (File.Exists(file) && saveOldReports)
                {
                    BackUp(catalog, file);
                }
                if (!saveReportSubscriptions)
                {
                    File.Delete(subscriptions);
                }
                document.Save(file, SaveOptions.DisableFormatting);
                Logger.LogMessage("Published report '" + CatalogPath(catalog, file) + "'");

                byte[] content;
                if (keptSubscriptions.TryGetValue(subscriptions, out content))
                {
                    File.WriteAllBytes(subscriptions, content);
                }
            }
        }

        private void BackUp(string catalog, string report)
        {
            string target = Path.Combine(folderToSaveReports, RelativePath(catalog, report));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(report, target, true);
            Logger.LogMessage("Saved old report '" + CatalogPath(catalog, report) + "' to '" + target + "'");
        }

        private static void CreateFolder(string catalog, string serverFolder)
        {
            string folder = LocalPath(catalog, serverFolder);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
                Logger.LogMessage("Created folder '" + CatalogPath(catalog, folder) + "'");
            }
        }

        /// <summary>
        /// The catalog folder of the server with that name in Settings, or null if it can't be reached.
        /// </summary>
        private static string GetCatalog(string serverName)
        {
            ReportServerInfo server;
            return Settings.ReportServers.TryGetValue(serverName, out server) ? GetCatalog(server) : null;
        }

        private static string GetCatalog(ReportServerInfo server)
        {
            // The catalog here is only a local directory; no connection to a report server is
            // made.
            string root = Environment.GetEnvironmentVariable("REPORT_SERVER_ROOT");
            if (string.IsNullOrEmpty(root))
            {
                return null;
            }
            string catalog = Path.Combine(root, server.Host);
            return Directory.Exists(catalog) ? catalog : null;
        }

        private static string[] Segments(string serverPath)
        {
            return (serverPath ?? "").Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Maps a server path such as "\Sales\Daily" onto the local folder under the catalog.
        /// </summary>
        private static string LocalPath(string catalog, string serverPath)
        {
            return Path.Combine(new[] { catalog }.Concat(Segments(serverPath)).ToArray());
        }

        /// <summary>
        /// A server path in forward-slash form, e.g. "/Data Sources/MyDS".
        /// </summary>
        private static string ServerPath(string serverPath)
        {
            return "/" + string.Join("/", Segments(serverPath));
        }

        private static string RelativePath(string catalog, string localPath)
        {
            return localPath.Substring(catalog.Length).TrimStart(Path.DirectorySeparatorChar);
        }

        private static string CatalogPath(string catalog, string localPath)
        {
            return "/" + RelativePath(catalog, localPath).Replace(Path.DirectorySeparatorChar, '/');
        }
    }
}
