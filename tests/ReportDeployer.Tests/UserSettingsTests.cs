/*
 * Fills every user setting, adds credentials for two servers and removes one, then saves with
 * Util.saveUserConfig. It clears Storage.UserConfig and loads the file again to check that each
 * value comes back. The file on disk must not contain the plain password, yet loading returns it
 * decrypted.
 */
using System.IO;
using ReportDeployer.Entities;
using ReportDeployer.Utilites;
using Xunit;

namespace ReportDeployer.Tests
{
    /// <summary>
    /// The Settings dialog's OK: the user settings are saved and come back at the next start.
    /// </summary>
    public class UserSettingsTests : StorageTestBase
    {
        [Fact]
        public void SavedSettingsComeBackWithTheCredentialsPasswordEncrypted()
        {
            Storage.UserConfig.SVNFolder = @"C:\Svn";
            Storage.UserConfig.FolderReportLists = @"C:\Lists";
            Storage.UserConfig.DefaultBackupFolder = @"C:\Backup";
            Storage.UserConfig.GUITheme = "Seven";
            Storage.UserConfig.addCreditals("RS1", new Credentials { UserName = "ann", Domen = "corp", Password = "secret" });
            Storage.UserConfig.addCreditals("RS2", new Credentials { WindowsCredentials = true });
            // Deleting RS2 before the save leaves only RS1 to be written, and looking up RS2
            // afterwards gives null.
            Storage.UserConfig.deleteCreditals("RS2");

            Util.saveUserConfig();

            Assert.DoesNotContain("secret", File.ReadAllText(Storage.XMLUserConfigFilePath));
            // Clearing UserConfig before loading shows the values come from the file, not from the
            // object filled above.
            Storage.UserConfig = null;
            Assert.Equal("", Util.loadUserConfig());
            Assert.Equal(@"C:\Svn", Storage.UserConfig.SVNFolder);
            Assert.Equal(@"C:\Lists", Storage.UserConfig.FolderReportLists);
            Assert.Equal(@"C:\Backup", Storage.UserConfig.DefaultBackupFolder);
            Assert.Equal("Seven", Storage.UserConfig.GUITheme);
            Assert.Equal(new[] { "RS1" }, Storage.UserConfig.getReportServersNames());
            Credentials credentials = Storage.UserConfig.getCredentials("RS1");
            Assert.Equal("ann", credentials.UserName);
            Assert.Equal("corp", credentials.Domen);
            Assert.Equal("secret", credentials.Password);
            Assert.False(credentials.WindowsCredentials);
            Assert.Null(Storage.UserConfig.getCredentials("RS2"));
        }
    }
}
