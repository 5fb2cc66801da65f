/*
 * Saves a report list to its own file and to the configuration, then reopens it the way start-up
 * does. First the configuration is loaded again. Next the list file is loaded into the entry found
 * there. Last, the reports are rebuilt from the source folder. The checks cover the server, data
 * source, folders, saved state and the report groups made from a folder tree with one subfolder.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ReportDeployer.Entities;
using ReportDeployer.Utilites;
using Xunit;

namespace ReportDeployer.Tests
{
    /// <summary>
    /// The Report lists page: a list is saved to its file and the configuration, and reopened.
    /// </summary>
    public class ReportsListTests : StorageTestBase
    {
        [Fact]
        public void SavedReportListIsReopenedWithItsServerDataSourceFoldersAndReports()
        {
            string svnFolder = Path.Combine(TempFolder, "Svn");
            string sourceFolder = Path.Combine(svnFolder, "Sales");
            Directory.CreateDirectory(Path.Combine(sourceFolder, "Daily"));
            File.WriteAllText(Path.Combine(sourceFolder, "Summary.rdl"), "<Report />");
            File.WriteAllText(Path.Combine(sourceFolder, "Daily", "Orders.rdl"), "<Report />");
            // SVNFolder lets save write SourceFolder relative to the working copy, and
            // FolderReportLists decides where Sales.xml is written.
            Storage.UserConfig.SVNFolder = svnFolder;
            Storage.UserConfig.FolderReportLists = Path.Combine(TempFolder, "lists");

            ReportsListFile list = new ReportsListFile("Sales")
            {
                reportServer = new ReportServer { Name = "RS1", Protocol = "http", Host = "rs1", Path = "ReportServer", DataSourceTarget = @"\Data Sources" },
                dataSource = new DataSource { Name = "SalesDB", ConnectionString = "Data Source=sql1;Initial Catalog=Sales", CredentialRetrieval = "Store" },
                SourceFolder = sourceFolder,
                TargetFolder = @"\Sales"
            };
            Storage.Config.AddReportsListFile(list);

            list.save();

            Assert.True(list.IsSaved);
            // With SVNFolder at TempFolder\Svn and the source at TempFolder\Svn\Sales, the stored
            // value is %SVN%\Sales.
            Assert.Equal("%SVN%" + sourceFolder.Substring(svnFolder.Length),
                         XDocument.Load(Path.Combine(TempFolder, "lists", "Sales.xml")).Root.Element("Folders").Element("SourceFolder").Value);

            // Clearing Config and loading the configuration file again shows the list was
            // registered there by save.
            Storage.Config = null;
            InputXMLConfig inputConfig = new InputXMLConfig(Storage.XSDConfigFilePath);
            inputConfig.load(Storage.XMLConfigFilePath);
            Assert.Equal("", inputConfig.getMessage());
            ReportsListFile reopened = Storage.Config.GetReportsListFile("Sales");

            InputXMLReportsList inputList = new InputXMLReportsList(Storage.XSDReportsListPath);
            // Loading the list file fills the reopened entry with its server, data source and
            // folders, expanding %SVN% back to the full source path.
            inputList.load(reopened);
            Assert.Equal("", inputList.getMessage());
            // Reports come from scanning SourceFolder here.
            Util.reloadReportsInReportsList(reopened);

            Assert.Equal("rs1", reopened.reportServer.Host);
            Assert.Equal(@"\Data Sources", reopened.reportServer.DataSourceTarget);
            Assert.Equal("Sales", reopened.dataSource.Database);
            // The list's server is the very instance held by the configuration.
            Assert.Same(reopened.reportServer, Storage.Config.GetReportServer("RS1"));
            Assert.Equal(sourceFolder, reopened.SourceFolder);
            Assert.Equal(@"\Sales", reopened.TargetFolder);
            Assert.True(reopened.IsSaved);
            // There are two groups: the root holds Summary and its single child Daily holds
            // Orders. Names are checked only by their endings.
            Assert.Equal(2, reopened.reportGroups.Count);
            ReportGroup daily = reopened.ParentReportGroup.getChildReportGroups().Single();
            Assert.EndsWith("Daily", daily.Name);
            Assert.EndsWith("Orders", daily.geReports().Single().Name);
            Assert.EndsWith("Summary", reopened.ParentReportGroup.geReports().Single().Name);
        }
    }
}
