/*
 * Saves a report server with its own save() and reloads the configuration to check every field. It
 * then renames the server and deletes it, persisting and reloading after each step. After the
 * rename, the reloaded instance is saved. After the delete, Util.saveConfig writes the
 * configuration, since there is no server left to save.
 */
using ReportDeployer.Entities;
using ReportDeployer.Utilites;
using Xunit;

namespace ReportDeployer.Tests
{
    /// <summary>
    /// The Report server page: a server is saved, renamed and deleted in the configuration file.
    /// </summary>
    public class ReportServerTests : StorageTestBase
    {
        [Fact]
        public void SavedServerIsReadBackRenamedAndDeleted()
        {
            ReportServer server = new ReportServer
            {
                Name = "RS1",
                Protocol = "https",
                Host = "rs1",
                Path = "ReportServer",
                DataSourceTarget = @"\Data Sources",
                Timeout = 90,
                Credentials = new Credentials { UserName = "ann", Domen = "corp", Password = "secret" }
            };
            Storage.Config.AddReportServer(server);

            server.save();

            // save() marks the server as saved.
            Assert.True(server.IsSaved);
            Assert.Equal("", ReloadConfig());
            ReportServer loaded = Storage.Config.GetReportServer("RS1");
            Assert.Equal("https", loaded.Protocol);
            Assert.Equal("rs1", loaded.Host);
            Assert.Equal("ReportServer", loaded.Path);
            Assert.Equal(@"\Data Sources", loaded.DataSourceTarget);
            Assert.Equal(90, loaded.Timeout);
            Assert.Equal("ann", loaded.Credentials.UserName);
            Assert.Equal("corp", loaded.Credentials.Domen);
            // The password is not written to the configuration file: it reads back as null while
            // user name and domain survive.
            Assert.Null(loaded.Credentials.Password);

            Storage.Config.ChangeReporServerName("RS1", "Production");
            // The rename was applied to the reloaded instance, so that instance is the one saved.
            loaded.save();
            Assert.Equal("", ReloadConfig());
            Assert.Equal(new[] { "Production" }, Storage.Config.GetReportServersNames());

            Storage.Config.DeleteReportServer("Production");
            Util.saveConfig();
            Assert.Equal("", ReloadConfig());
            Assert.Equal(0, Storage.Config.ReportServersCount);
        }
    }
}
