/*
 * Exercises the rules Storage.Config keeps for report lists, report servers and data sources, and
 * how a DataSource reads its server and database from its connection string. Each test registers
 * its own entries through Storage.Config and then checks keys, counts and the objects behind them.
 * The rename tests run two steps in a fixed order. The first step renames onto a free name. The
 * second renames onto a name already taken, which must leave a single entry under that key,
 * holding the renamed object.
 */
using System.IO;
using ReportDeployer.Entities;
using ReportDeployer.Utilites;
using Xunit;

namespace ReportDeployer.Tests
{
    /// <summary>
    /// The rules of the configuration that the report list, server and data source pages rest on.
    /// </summary>
    public class ConfigTests : StorageTestBase
    {
        /// <summary>
        /// Writes a minimal root element so the list's file really exists in TempFolder as name.xml
        /// before the list is registered; the delete and rename tests check what happens to that
        /// file.
        /// </summary>
        private ReportsListFile addListWithFile(string name)
        {
            ReportsListFile list = new ReportsListFile(name, Path.Combine(TempFolder, name + ".xml"));
            File.WriteAllText(list.Path, "<ReportsList />");
            Storage.Config.AddReportsListFile(list);
            return list;
        }

        [Fact]
        public void RenamingAReportListRekeysItAndReplacesAListOfTheTakenName()
        {
            ReportsListFile daily = addListWithFile("Daily");
            ReportsListFile weekly = addListWithFile("Weekly");

            // Renaming onto a free name moves the same instance to the new key, and its Path
            // follows the new name in TempFolder.
            Storage.Config.ChangeReportListName("Daily", "Sales");

            Assert.False(Storage.Config.IsExistReportsListFile("Daily"));
            Assert.Same(daily, Storage.Config.GetReportsListFile("Sales"));
            Assert.Equal(Path.Combine(TempFolder, "Sales.xml"), daily.Path);

            // Renaming onto a taken name drops the list that held Weekly, so the count goes from 2
            // to 1 and Weekly now maps to the renamed instance. No file is expected at Weekly.xml
            // even though that instance now carries the name.
            Storage.Config.ChangeReportListName("Sales", "Weekly");

            Assert.Equal(1, Storage.Config.ReportListsCount);
            Assert.Same(daily, Storage.Config.GetReportsListFile("Weekly"));
            Assert.False(File.Exists(Path.Combine(TempFolder, "Weekly.xml")));
        }

        [Fact]
        public void RenamingAReportServerRekeysItAndReplacesAServerOfTheTakenName()
        {
            ReportServer first = new ReportServer { Name = "RS1" };
            Storage.Config.AddReportServer(first);
            Storage.Config.AddReportServer(new ReportServer { Name = "RS2" });

            // Renaming to its own name keeps the same instance under RS1 rather than removing it.
            Storage.Config.ChangeReporServerName("RS1", "RS1");
            Assert.Same(first, Storage.Config.GetReportServer("RS1"));

            // RS2 already exists, so it is replaced. The rename updates both the dictionary key
            // and the entity's own Name.
            Storage.Config.ChangeReporServerName("RS1", "RS2");

            Assert.Equal(1, Storage.Config.ReportServersCount);
            Assert.False(Storage.Config.IsExistReportServer("RS1"));
            Assert.Same(first, Storage.Config.GetReportServer("RS2"));
            Assert.Equal("RS2", first.Name);
        }

        [Fact]
        public void RenamingADataSourceRekeysItAndReplacesADataSourceOfTheTakenName()
        {
            DataSource first = new DataSource { Name = "DS1" };
            Storage.Config.AddDataSource(first);
            Storage.Config.AddDataSource(new DataSource { Name = "DS2" });

            // As with servers, a rename to the same name leaves the entry untouched.
            Storage.Config.ChangeDataSourceName("DS1", "DS1");
            Assert.Same(first, Storage.Config.GetDataSource("DS1"));

            Storage.Config.ChangeDataSourceName("DS1", "DS2");

            Assert.Equal(1, Storage.Config.DataSourcesCount);
            Assert.Same(first, Storage.Config.GetDataSource("DS2"));
            Assert.Equal("DS2", first.Name);
        }

        [Fact]
        public void OnlySavedDataSourcesCountAsExisting()
        {
            // A data source that was added but never saved does not count as existing, and a null
            // name gives false.
            DataSource dataSource = new DataSource { Name = "DS1" };
            Storage.Config.AddDataSource(dataSource);

            Assert.False(Storage.Config.IsExistDataSource("DS1"));
            Assert.False(Storage.Config.IsExistDataSource(null));

            // Marking it saved makes it exist and clears IsNew, so IsNew reads as the inverse of
            // IsSaved here.
            dataSource.IsSaved = true;

            Assert.True(Storage.Config.IsExistDataSource("DS1"));
            Assert.False(dataSource.IsNew);
        }

        [Fact]
        public void DeletingAReportListDeletesItsFile()
        {
            ReportsListFile list = addListWithFile("Daily");

            // Deleting a list removes both the entry and the file at its Path.
            Storage.Config.DeleteReportsListFile("Daily");

            Assert.Equal(0, Storage.Config.ReportListsCount);
            Assert.False(File.Exists(list.Path));
        }

        [Fact]
        public void DataSourceServerAndDatabaseAreReadAndWrittenInTheConnectionString()
        {
            // A fresh data source gives empty strings, not null, for both parts.
            DataSource dataSource = new DataSource();
            Assert.Equal("", dataSource.SQLServer);
            Assert.Equal("", dataSource.Database);

            // Values are trimmed on read: the space in "Initial Catalog= Sales" is not part of
            // Database.
            dataSource.ConnectionString = "Data Source=sql1;Initial Catalog= Sales";
            Assert.Equal("sql1", dataSource.SQLServer);
            Assert.Equal("Sales", dataSource.Database);

            // Setting one part rewrites the whole string, and the space before Sales is gone. This
            // shows the string is rebuilt from the parsed values rather than edited in place.
            dataSource.SQLServer = "sql2";
            Assert.Equal("Data Source=sql2;Initial Catalog=Sales", dataSource.ConnectionString);

            dataSource.Database = "Stock";
            Assert.Equal("Data Source=sql2;Initial Catalog=Stock", dataSource.ConnectionString);
        }
    }
}
