/*
 * Holds the deployer's named report servers, data sources and report-list files in three
 * dictionaries keyed by each object's Name, which callers add, look up, count, list, rename and
 * delete. Adding or renaming onto a name already in use replaces the earlier entry, and lookups by
 * a missing or null name return null or false rather than throwing. Deleting or renaming a report
 * list also removes files on disk through Util.deleteFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReportDeployer.Utilites;

namespace ReportDeployer.Entities
{
    public class Config
    {
        /// <summary>
        /// Each key must equal the Name of its value; the Change*Name methods update both the
        /// object's Name and its key together so the two stay in step.
        /// </summary>
        IDictionary<string, ReportServer> reportServers;
        IDictionary<string, DataSource> dataSources;
        IDictionary<string, ReportsListFile> reportsListsFiles;

        public Config()
        {
            this.reportServers = new Dictionary<string, ReportServer>();
            this.dataSources = new Dictionary<string, DataSource>();
            this.reportsListsFiles = new Dictionary<string, ReportsListFile>();
        }
    
        public void AddReportServer(ReportServer reportServer)
        {
            // Removing first makes the Add below act as an overwrite, since Dictionary.Add throws
            // on a duplicate key; a null Name still throws. The other Add methods follow the same
            // pattern.
            if (this.reportServers.ContainsKey(reportServer.Name))
            {
                this.reportServers.Remove(reportServer.Name);
            }
            this.reportServers.Add(reportServer.Name, reportServer);
        }

        public void AddDataSource(DataSource ds)
        {
            if (this.dataSources.ContainsKey(ds.Name))
            {
                this.dataSources.Remove(ds.Name);
            }
            this.dataSources.Add(ds.Name, ds);
        }

        public bool IsExistDataSource(string dsName)
        {
            bool value = false;
            if (dsName != null)
            {
                // A data source counts as present only once its IsSaved flag is true; an unsaved
                // one is still returned by GetDataSource and listed by GetDataSources.
                value = this.dataSources.ContainsKey(dsName) && (this.dataSources[dsName].IsSaved == true);
            }
            return value;
        }

        public void AddReportsListFile(ReportsListFile rlf)
        {
            if (this.reportsListsFiles.ContainsKey(rlf.Name))
            {
                this.reportsListsFiles.Remove(rlf.Name);
            }
            this.reportsListsFiles.Add(rlf.Name, rlf);
        }

        public List<ReportsListFile> GetReportsListFiles()
        {
            // Builds a new list, so callers can change it without touching the dictionary;
            // Dictionary makes no promise about the order of its values.
            return this.reportsListsFiles.Values.ToList<ReportsListFile>();
        }

        public int ReportListsCount
        {
            get { return this.reportsListsFiles.Count; }
        }

        public int DataSourcesCount
        {
            get { return this.dataSources.Count; }
        }

        public int ReportServersCount
        {
            get { return this.reportServers.Count; }
        }

        public bool IsExistReportsListFile(string reportListName)
        {
            bool value = false;
            if (reportListName != null)
            {
                value = this.reportsListsFiles.ContainsKey(reportListName);
            }
            return value;
        }

        public List<ReportServer> GetReportServers()
        {
            return this.reportServers.Values.ToList<ReportServer>();
        }

        public ISet<string> GetReportServersNames()
        {
            // Copies the keys into a SortedSet, so names come back sorted and edits to the
            // returned set do not affect this config.
            ISet<string> namesOfReportServers = new SortedSet<string>(this.reportServers.Keys);
            return namesOfReportServers;
        }

        public ReportServer GetReportServer(string reportServerName)
        {
            ReportServer reportServer = null;
            if(reportServerName != null && this.reportServers.ContainsKey(reportServerName))
            {
                reportServer = this.reportServers[reportServerName];
            }
            return reportServer;
        }

        public List<DataSource> GetDataSources()
        {
            return this.dataSources.Values.ToList<DataSource>();
        }
        
        public ISet<string> GetDataSourcesNames()
        {
            ISet<string> namesOfDataSources = new SortedSet<string>(this.dataSources.Keys);
            return namesOfDataSources;
        }

        public DataSource GetDataSource(string dataSourceName)
        {
            DataSource dataSource = null;
            if (dataSourceName != null && this.dataSources.ContainsKey(dataSourceName))
            {
                dataSource = this.dataSources[dataSourceName];
            }
            return dataSource;
        }

        public void DeleteReportsListFile(string reportsListFileName)
        {
            // A null or unknown name does nothing; otherwise the file at the entry's Path is
            // deleted before the entry leaves the dictionary.
            if (reportsListFileName != null && this.reportsListsFiles.ContainsKey(reportsListFileName))
            {
                Util.deleteFile(this.reportsListsFiles[reportsListFileName].Path);
                this.reportsListsFiles.Remove(reportsListFileName);
            }
        }

        public void DeleteReportServer(string reportServerName)
        {
            // Unlike DeleteReportsListFile there is no null check: an unknown name is ignored, but
            // Dictionary.Remove throws on null.
            this.reportServers.Remove(reportServerName);
        }

        public bool IsExistReportServer(string reportServerName)
        {
            bool value = false;
            if (reportServerName != null)
            {
                value = this.reportServers.ContainsKey(reportServerName);
            }
            return value;
        }

        public void DeleteDataSource(string dataSourceName)
        {
            this.dataSources.Remove(dataSourceName);
        }

        public ReportsListFile GetReportsListFile(string nameReportsListFile)
        {
            ReportsListFile value = null;
            if (nameReportsListFile != null && this.reportsListsFiles.ContainsKey(nameReportsListFile))
            {
                value = this.reportsListsFiles[nameReportsListFile];
            }
            return value;
        }

        public void ChangeReportListName(string oldReportListName, string newReportListName)
        {
            // The old name must exist, otherwise reportsListFile is null and the next line throws.
            ReportsListFile reportsListFile = this.GetReportsListFile(oldReportListName);
            reportsListFile.Name = newReportListName;
            this.reportsListsFiles.Remove(oldReportListName);
            // Drops any other list already registered under the new name, including its file on
            // disk, so the Add below cannot hit a duplicate key.
            this.DeleteReportsListFile(newReportListName);
            this.reportsListsFiles.Add(newReportListName, reportsListFile);
            // Path still points at the old file at this step, so this removes the file named after
            // the old list.
            Util.deleteFile(reportsListFile.Path);
            // Swaps the trailing old name plus .xml for the new one, assuming Path ends that way:
            // C:\lists\Old.xml renamed to New keeps the first 9 characters (16 minus 7 for
            // Old.xml), giving C:\lists\New.xml.
            reportsListFile.Path = reportsListFile.Path.Substring(0, reportsListFile.Path.Length - (oldReportListName + ".xml").Length) + reportsListFile.Name + ".xml";
        }

        public void ChangeReporServerName(string oldReportServerName, string newReportServerName)
        {
            // Renaming to the same name does nothing; a null old name throws here.
            if (!oldReportServerName.Equals(newReportServerName))
            {
                // The old server must exist, otherwise the next line throws; a different server
                // already under the new name is replaced.
                ReportServer reportServer = this.GetReportServer(oldReportServerName);
                reportServer.Name = newReportServerName;
                this.reportServers.Remove(oldReportServerName);
                if (this.reportServers.ContainsKey(newReportServerName))
                {
                    this.reportServers.Remove(newReportServerName);
                }
                this.reportServers.Add(newReportServerName, reportServer);
            }
        }

        public void ChangeDataSourceName(string oldDataSourceName, string newDataSourceName)
        {
            // There is no same-name guard here: with equal names the entry is removed and re-added
            // unchanged, and an unknown old name throws on the next line.
            DataSource dataSource = this.GetDataSource(oldDataSourceName);
            dataSource.Name = newDataSourceName;
            this.dataSources.Remove(oldDataSourceName);
            if (this.dataSources.ContainsKey(newDataSourceName))
            {
                this.dataSources.Remove(newDataSourceName);
            }
            this.dataSources.Add(newDataSourceName, dataSource);
        }
    }
}
