/*
 * Writes the user settings file and the configuration file into the settings folder, then runs the
 * two start-up loaders and checks what each one fills in. Both loaders return an empty string on
 * success and a message otherwise. A missing file or a file that fails validation gives a message,
 * and the test asserts that nothing usable is kept.
 */
using ReportDeployer.Entities;
using ReportDeployer.Utilites;
using Xunit;

namespace ReportDeployer.Tests
{
    /// <summary>
    /// Start-up: the user settings and the configuration are loaded from the settings folder.
    /// </summary>
    public class StartupTests : StorageTestBase
    {
        /// <summary>
        /// One server and one data source. The second test removes the Host attribute to make this
        /// configuration fail.
        /// </summary>
        private const string ConfigXml =
            @"<Configuration>
                <ReportServers>
                  <ReportServer Name='RS1' Protocol='https' Host='rs1' Path='ReportServer' Timeout='60' DataSourceTarget='\Data Sources'>
                    <LastUser><Name>ann</Name><Domen>corp</Domen><windowsCredentials>false</windowsCredentials></LastUser>
                  </ReportServer>
                </ReportServers>
                <DataSources>
                  <DataSource Name='DS1' Publish='true' Overwrite='false'>
                    <ConnectionString>Data Source=sql1;Initial Catalog=Sales</ConnectionString>
                    <CredentialRetrieval>Store</CredentialRetrieval>
                    <WindowsCredentials>false</WindowsCredentials>
                    <UserName>reader</UserName>
                    <Password>pw</Password>
                  </DataSource>
                </DataSources>
                <ReportsListFiles />
              </Configuration>";

        [Fact]
        public void StartUpLoadsUserSettingsAndConfiguration()
        {
            // The password is stored as Util.Encrypt output, and loadUserConfig gives it back
            // decrypted.
            WriteSettingsFile(Storage.XMLUserConfigFilePath,
                @"<Configuration>
                    <Credentials>
                      <Credential NameReportServer='RS1'>
                        <Name>ann</Name><Domen>corp</Domen><Password>" + Util.Encrypt("secret") + @"</Password><windowsCredentials>false</windowsCredentials>
                      </Credential>
                    </Credentials>
                    <Folders><svnFolder>C:\svn</svnFolder><folderReportLists>C:\lists</folderReportLists></Folders>
                    <GUITheme>Seven</GUITheme>
                  </Configuration>");
            WriteSettingsFile(Storage.XMLConfigFilePath, ConfigXml);

            Assert.Equal("", Util.loadUserConfig());
            Assert.Equal("", Util.loadConfig());

            Assert.Equal(@"C:\svn", Storage.UserConfig.SVNFolder);
            Assert.Equal(@"C:\lists", Storage.UserConfig.FolderReportLists);
            // The file has no backup folder element, so it reads as an empty string.
            Assert.Equal("", Storage.UserConfig.DefaultBackupFolder);
            Assert.Equal("Seven", Storage.UserConfig.GUITheme);
            Assert.Equal("secret", Storage.UserConfig.getCredentials("RS1").Password);

            ReportServer server = Storage.Config.GetReportServer("RS1");
            Assert.Equal("https", server.Protocol);
            Assert.Equal("rs1", server.Host);
            Assert.Equal(60, server.Timeout);
            Assert.Equal(@"\Data Sources", server.DataSourceTarget);
            // GetReportServerInfo joins the domain and the user name with a backslash.
            Assert.Equal(@"corp\ann", server.GetReportServerInfo().UserName);

            DataSource dataSource = Storage.Config.GetDataSource("DS1");
            // Unlike a data source only added in code, one loaded from the file counts as
            // existing, so loading marks it as saved.
            Assert.True(Storage.Config.IsExistDataSource("DS1"));
            Assert.Equal("sql1", dataSource.SQLServer);
            Assert.Equal("Sales", dataSource.Database);
            Assert.Equal("reader", dataSource.Credentials.UserName);
            Assert.True(dataSource.Publish);
            Assert.False(dataSource.Overwrite);
        }

        [Fact]
        public void MissingOrInvalidSettingsGiveAMessageAndLoadNothing()
        {
            // Before any file is written, both loaders report the missing file.
            Assert.Contains("does not exist", Util.loadUserConfig());
            Assert.Contains("does not exist", Util.loadConfig());

            // The user settings lack credentials and folders, and the configuration lacks a
            // server's Host. Both loads are expected to fail.
            WriteSettingsFile(Storage.XMLUserConfigFilePath, "<Configuration><GUITheme>Seven</GUITheme></Configuration>");
            WriteSettingsFile(Storage.XMLConfigFilePath, ConfigXml.Replace("Host='rs1' ", ""));

            Assert.NotEqual("", Util.loadUserConfig());
            Assert.NotEqual("", Util.loadConfig());
            // After the failed load the theme stays DeepBlue, not the file's Seven. No servers or
            // data sources are kept, even though the data source part was valid.
            Assert.Equal("DeepBlue", Storage.UserConfig.GUITheme);
            Assert.Equal(0, Storage.Config.ReportServersCount);
            Assert.Equal(0, Storage.Config.DataSourcesCount);
        }
    }
}
