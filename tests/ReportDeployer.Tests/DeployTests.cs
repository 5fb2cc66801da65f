/*
 * Runs Util.deploy into a folder tree under TempFolder, which REPORT_SERVER_ROOT points at, and
 * inspects the files it leaves there. The folder servers/rs1 holds what the server with Host rs1
 * receives. The constructor builds a source folder with two top-level reports and one in a Daily
 * subfolder. It then describes a Sales list that targets \Sales on RS1 and loads that list's
 * reports before any test deploys. The tests cover a plain deploy, a redeploy that clears and
 * backs up the target, and listing the server's folders.
 */
using System;
using System.IO;
using System.Linq;
using ReportDeployer.Entities;
using Xunit;

namespace ReportDeployer.Tests
{
    /// <summary>
    /// Deploying a report list to a report server, and browsing the server's folders, through the
    /// RSBuild replacement and its server stand-in under REPORT_SERVER_ROOT.
    /// </summary>
    public class DeployTests : StorageTestBase
    {
        /// <summary>
        /// Every report carries one data source that references Old, so a test can see deploy
        /// rewrite that reference.
        /// </summary>
        private const string Rdl =
            "<Report xmlns='http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition'>" +
            "<DataSources><DataSource Name='Main'><DataSourceReference>Old</DataSourceReference></DataSource></DataSources></Report>";

        private readonly string catalog;
        private readonly string sourceFolder;
        private readonly ReportsListFile list;

        public DeployTests()
        {
            // The variable is set before any Util call so that server folders are resolved under
            // TempFolder; the folder name rs1 matches the Host given below.
            Environment.SetEnvironmentVariable("REPORT_SERVER_ROOT", Path.Combine(TempFolder, "servers"));
            catalog = Path.Combine(TempFolder, "servers", "rs1");
            Directory.CreateDirectory(catalog);

            sourceFolder = Path.Combine(TempFolder, "source");
            Directory.CreateDirectory(Path.Combine(sourceFolder, "Daily"));
            File.WriteAllText(Path.Combine(sourceFolder, "Summary.rdl"), Rdl);
            File.WriteAllText(Path.Combine(sourceFolder, "Old.rdl"), Rdl);
            File.WriteAllText(Path.Combine(sourceFolder, "Daily", "Orders.rdl"), Rdl);

            list = new ReportsListFile("Sales")
            {
                reportServer = new ReportServer
                {
                    Name = "RS1", Protocol = "http", Host = "rs1", Path = "ReportServer", DataSourceTarget = @"\Data Sources",
                    Credentials = new Credentials { WindowsCredentials = true }
                },
                dataSource = new DataSource
                {
                    Name = "SalesDB", ConnectionString = "Data Source=sql1;Initial Catalog=Sales", CredentialRetrieval = "Integrated",
                    Publish = true, Overwrite = true
                },
                SourceFolder = sourceFolder,
                TargetFolder = @"\Sales"
            };
            // Fills the list's reports by scanning sourceFolder. A test that changes the source
            // must call this again, as the clearing test does.
            Util.reloadReportsInReportsList(list);
        }

        [Fact]
        public void DeployPublishesTheReportsAndTheDataSource()
        {
            // The plain case passes false, false, true and no backup folder; the clearing test
            // passes true for the first two and a backup path.
            Util.deploy(list, false, false, true, null);

            Assert.True(File.Exists(Path.Combine(catalog, "Sales", "Summary.rdl")));
            Assert.True(File.Exists(Path.Combine(catalog, "Sales", "Old.rdl")));
            string orders = File.ReadAllText(Path.Combine(catalog, "Sales", "Daily", "Orders.rdl"));
            // The reference to Old becomes the data source's full path on the server. That path is
            // DataSourceTarget \Data Sources with its backslashes turned into slashes, followed by
            // the name SalesDB.
            Assert.Contains("<DataSourceReference>/Data Sources/SalesDB</DataSourceReference>", orders);
            // Publish is true, so the data source is also written as SalesDB.rds in the Data
            // Sources folder, with its connection string.
            Assert.Contains("Initial Catalog=Sales", File.ReadAllText(Path.Combine(catalog, "Data Sources", "SalesDB.rds")));
        }

        [Fact]
        public void DeployWithClearingSavesOldReportsAndKeepsSubscriptions()
        {
            Util.deploy(list, false, false, true, null);
            // A subscriptions file is placed beside Summary on the target, and Old.rdl is removed
            // from the source before reloading. The second deploy therefore has one report fewer
            // than the target holds.
            File.WriteAllText(Path.Combine(catalog, "Sales", "Summary.subscriptions"), "weekly mail");
            File.Delete(Path.Combine(sourceFolder, "Old.rdl"));
            Util.reloadReportsInReportsList(list);
            string backupFolder = Path.Combine(TempFolder, "backup");

            // With clearing on, Old.rdl leaves the target while the subscriptions file is kept.
            // All three reports that were on the target before, Old, Orders and Summary, are
            // copied into backupFolder.
            Util.deploy(list, true, true, true, backupFolder);

            Assert.False(File.Exists(Path.Combine(catalog, "Sales", "Old.rdl")));
            Assert.True(File.Exists(Path.Combine(catalog, "Sales", "Daily", "Orders.rdl")));
            Assert.Equal("weekly mail", File.ReadAllText(Path.Combine(catalog, "Sales", "Summary.subscriptions")));
            string[] backups = Directory.GetFiles(backupFolder, "*.rdl", SearchOption.AllDirectories)
                .Select(Path.GetFileName).OrderBy(name => name).ToArray();
            Assert.Equal(new[] { "Old.rdl", "Orders.rdl", "Summary.rdl" }, backups);
        }

        [Fact]
        public void BrowsingListsTheServerFoldersOrNullWhenItCannotBeReached()
        {
            Util.deploy(list, false, false, true, null);

            // Folders are returned as slash paths from the root, including the nested
            // /Sales/Daily.
            Assert.Equal(new[] { "/Data Sources", "/Sales", "/Sales/Daily" }, Util.getRSFoldersList(list.reportServer));

            // No folder exists for host rs2 under the root, so the call returns null instead of
            // throwing.
            list.reportServer.Host = "rs2";
            Assert.Null(Util.getRSFoldersList(list.reportServer));
        }
    }
}
