/*
 * Checks that data sources written with save() come back after ReloadConfig. One of them is made
 * by copying another, renaming the copy and pointing it at a different database. The file also
 * checks that Database is read from its own key in the connection string. ReloadConfig returns an
 * empty message on success, which is asserted before anything is read.
 */
using ReportDeployer.Entities;
using ReportDeployer.Utilites;
using Xunit;

namespace ReportDeployer.Tests
{
    /// <summary>
    /// The Data sources page: saved, duplicated and renamed data sources are kept in the
    /// configuration file.
    /// </summary>
    public class DataSourceTests : StorageTestBase
    {
        [Fact]
        public void SavedDuplicatedAndRenamedDataSourcesSurviveAReload()
        {
            DataSource sales = new DataSource
            {
                Name = "Sales", ConnectionString = "Data Source=sql1;Initial Catalog=Sales", CredentialRetrieval = "Store",
                Publish = true, Credentials = new Credentials { UserName = "reader", Password = "pw" }
            };
            Storage.Config.AddDataSource(sales);
            sales.save();

            // The page's Duplicate copies the selected data source under the first free name.
            DataSource copy = new DataSource
            {
                Name = sales.Name + "1", Publish = sales.Publish, Overwrite = sales.Overwrite, ConnectionString = sales.ConnectionString,
                CredentialRetrieval = sales.CredentialRetrieval,
                Credentials = new Credentials { UserName = sales.Credentials.UserName, Password = sales.Credentials.Password }
            };
            Storage.Config.AddDataSource(copy);
            // The copy is renamed before its own save, so the name Sales1 never reaches the
            // configuration file.
            Storage.Config.ChangeDataSourceName("Sales1", "Archive");
            // Changing Database rewrites only the copy's connection string. After the reload,
            // Sales still points at the Sales database.
            copy.Database = "Archive";
            copy.save();

            Assert.Equal("", ReloadConfig());
            // Names come back as Archive then Sales, not in the order they were added.
            Assert.Equal(new[] { "Archive", "Sales" }, Storage.Config.GetDataSourcesNames());
            DataSource archive = Storage.Config.GetDataSource("Archive");
            Assert.Equal("Data Source=sql1;Initial Catalog=Archive", archive.ConnectionString);
            Assert.Equal("Store", archive.CredentialRetrieval);
            Assert.Equal("reader", archive.Credentials.UserName);
            Assert.Equal("pw", archive.Credentials.Password);
            Assert.True(archive.Publish);
            Assert.Equal("Sales", Storage.Config.GetDataSource("Sales").Database);
        }

        [Fact]
        public void DatabaseIsTheValueOfItsOwnKey()
        {
            // With a further pair and a trailing semicolon, Database must still be exactly Sales,
            // so the value ends at its own pair's semicolon.
            DataSource ds = new DataSource { ConnectionString = "Data Source=sql1;Initial Catalog=Sales;Integrated Security=True;" };

            Assert.Equal("Sales", ds.Database);
            Assert.Equal("sql1", ds.SQLServer);
        }
    }
}
