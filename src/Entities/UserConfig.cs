using System;
using System.Collections.Generic;

namespace ReportDeployer.Entities
{
    /// <summary>
    /// Per-user settings: folders, GUI theme and the credentials kept for each report server.
    /// </summary>
    public class UserConfig
    {
        IDictionary<string, Credentials> credentials;

        public string SVNFolder { get; set; }
        public string FolderReportLists { get; set; }
        public string DefaultBackupFolder { get; set; }
        public string GUITheme { get; set; }

        public UserConfig()
        {
            this.credentials = new Dictionary<string, Credentials>();
            this.SVNFolder = String.Empty;
            this.FolderReportLists = String.Empty;
            this.DefaultBackupFolder = String.Empty;
            this.GUITheme = "DeepBlue";
        }

        /// <summary>
        /// Credentials are kept per report server name; adding them again replaces the earlier ones.
        /// </summary>
        public void addCreditals(string reportServerName, Credentials credentials)
        {
            this.credentials[reportServerName] = credentials;
        }

        public void deleteCreditals(string reportServerName)
        {
            if (reportServerName != null)
            {
                this.credentials.Remove(reportServerName);
            }
        }

        /// <summary>
        /// Null when no credentials are kept for this report server.
        /// </summary>
        public Credentials getCredentials(string reportServerName)
        {
            Credentials value = null;
            if (reportServerName != null && this.credentials.ContainsKey(reportServerName))
            {
                value = this.credentials[reportServerName];
            }
            return value;
        }

        public ISet<string> getReportServersNames()
        {
            return new SortedSet<string>(this.credentials.Keys);
        }
    }
}
