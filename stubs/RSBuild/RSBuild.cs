// A replacement of the RSBuild library, written for ReportDeployer from the way the program
// calls it. The Reporting Services server it deploys to is a plain stand-in: a folder on this
// machine. The root is the environment variable REPORT_SERVER_ROOT; a server's catalog is the
// folder <root>/<host>, and a server whose folder is missing (or with no root set) cannot be
// reached. Server folder paths may use '\' or '/' as separators (empty segments are skipped)
// and map onto folders under the catalog; "" or "\" is the catalog root. Reports are stored
// as <name>.rdl, data sources as <name>.rds and a report's subscriptions as
// <name>.subscriptions beside the report.

using System;
using System.Collections.Generic;

namespace RSBuild
{
    /// <summary>
    /// Connection details of a report server.
    /// </summary>
    public class ReportServerInfo
    {
        /// <summary>
        /// Creates the server details.
        /// </summary>
        public ReportServerInfo(string name, string protocol, string host, string path, string timeout, string userName, string password)
        {
            Name = name;
            Protocol = protocol;
            Host = host;
            Path = path;
            Timeout = timeout;
            UserName = userName;
            Password = password;
        }

        /// <summary>Name the server is known by in Settings.</summary>
        public string Name { get; }

        /// <summary>Protocol, e.g. http.</summary>
        public string Protocol { get; }

        /// <summary>Host name; its catalog is the folder of that name under REPORT_SERVER_ROOT.</summary>
        public string Host { get; }

        /// <summary>Path of the server's web service.</summary>
        public string Path { get; }

        /// <summary>Timeout, as text.</summary>
        public string Timeout { get; }

        /// <summary>User name, or null for Windows credentials.</summary>
        public string UserName { get; }

        /// <summary>Password, or null for Windows credentials.</summary>
        public string Password { get; }
    }

    /// <summary>
    /// The servers, data sources and report groups a deployment works on.
    /// </summary>
    public static class Settings
    {
        internal static readonly Dictionary<string, ReportServerInfo> ReportServers = new Dictionary<string, ReportServerInfo>();
        internal static readonly Dictionary<string, DataSource> DataSources = new Dictionary<string, DataSource>();

        /// <summary>
        /// Adds a report server, replacing one of the same name.
        /// </summary>
        public static void AddReportServer(ReportServerInfo server)
        {
            ReportServers[server.Name] = server;
        }

        /// <summary>
        /// Adds a data source, replacing one of the same name.
        /// </summary>
        public static void AddDataSource(DataSource dataSource)
        {
            DataSources[dataSource.Name] = dataSource;
        }

        /// <summary>
        /// The report groups to deploy.
        /// </summary>
        public static ReportGroup[] ReportGroups { get; set; }
    }

    /// <summary>
    /// A shared data source to publish on a report server.
    /// </summary>
    public class DataSource
    {
        /// <summary>
        /// Creates a data source; reportServer is the name of a server added to Settings.
        /// </summary>
        public DataSource(string name, string userName, string password, string credentialRetrieval, bool windowsCredentials,
                          string connectionString, bool publish, bool overwrite, string targetFolder, string reportServer)
        {
            Name = name;
            UserName = userName;
            Password = password;
            CredentialRetrieval = credentialRetrieval;
            WindowsCredentials = windowsCredentials;
            ConnectionString = connectionString;
            Publish = publish;
            Overwrite = overwrite;
            TargetFolder = targetFolder;
            ReportServer = reportServer;
        }

        internal string Name { get; }
        internal string UserName { get; }
        internal string Password { get; }
        internal string CredentialRetrieval { get; }
        internal bool WindowsCredentials { get; }
        internal string ConnectionString { get; }
        internal bool Publish { get; }
        internal bool Overwrite { get; }
        internal string TargetFolder { get; }
        internal string ReportServer { get; }
    }

    /// <summary>
    /// Reports to deploy into one server folder.
    /// </summary>
    public class ReportGroup
    {
        /// <summary>
        /// Creates a report group.
        /// </summary>
        public ReportGroup(string name, string targetFolder, string dataSourceName, string reportServer, Report[] reports)
        {
            Name = name;
            TargetFolder = targetFolder;
            DataSourceName = dataSourceName;
            ReportServer = reportServer;
            Reports = reports;
        }

        internal string Name { get; }
        internal string TargetFolder { get; }
        internal string DataSourceName { get; }
        internal string ReportServer { get; }
        internal Report[] Reports { get; }
    }

    /// <summary>
    /// A report file to deploy.
    /// </summary>
    public class Report
    {
        /// <summary>
        /// Creates a report; description and cacheTime are only kept.
        /// </summary>
        public Report(string name, string filePath, string description, int cacheTime)
        {
            Name = name;
            FilePath = filePath;
            Description = description;
            CacheTime = cacheTime;
        }

        internal string Name { get; }
        internal string FilePath { get; }
        internal string Description { get; }
        internal int CacheTime { get; }
    }

    /// <summary>
    /// Receives the deployment log in the GUI.
    /// </summary>
    public interface IGUILogger
    {
        /// <summary>
        /// Shows one log message.
        /// </summary>
        void log(string message);
    }

    /// <summary>
    /// Sends log messages to the GUI logger, or to the console when none is set.
    /// </summary>
    public static class Logger
    {
        private static IGUILogger guiLogger;

        /// <summary>
        /// Logs one message.
        /// </summary>
        public static void LogMessage(string message)
        {
            if (guiLogger != null)
            {
                guiLogger.log(message);
            }
            else
            {
                Console.WriteLine(message);
            }
        }

        /// <summary>
        /// Sets the GUI logger that receives the messages.
        /// </summary>
        public static void setDeployLogger(IGUILogger logger)
        {
            guiLogger = logger;
        }
    }
}
