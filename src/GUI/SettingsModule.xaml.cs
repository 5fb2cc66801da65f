/*
 * Settings window that loads the SVN folder, report-list folder, backup folder and theme from
 * Storage.UserConfig into editors and writes them back on OK. A theme choice applies immediately
 * and goes straight into UserConfig, so the theme active at start is remembered to undo a cancel.
 * OK reloads reports only when the SVN folder changed, then saves the user configuration.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using ReportDeployer.Utilites;

namespace ReportDeployer.GUI
{
    /// <summary>
    /// Interaction logic for SettingsModule.xaml
    /// </summary>
    public partial class SettingsModule : Window
    {
        private string previoseTheme;

        public SettingsModule()
        {
            InitializeComponent();
            svnFolderLocationText.EditValue = Storage.UserConfig.SVNFolder;
            reportListLocationText.EditValue = Storage.UserConfig.FolderReportLists;

            backupFolderLocationText.EditValue = Storage.UserConfig.DefaultBackupFolder;

            foreach (Theme theme in Theme.Themes)
            {
                styleComboBox.Items.Add(theme.Name);
            }

            styleComboBox.EditValue = Storage.UserConfig.GUITheme;

            // This is captured before any change, so cancel can restore the theme that was active
            // when the window opened.
            previoseTheme = Storage.UserConfig.GUITheme;

            
        }

        private void ok_click(object sender, RoutedEventArgs e)
        {
            // Comparing before assigning avoids reloading every reports list when the SVN folder
            // is unchanged.
            if (!Storage.UserConfig.SVNFolder.Equals(svnFolderLocationText.DisplayText))
            {
                Storage.UserConfig.SVNFolder = svnFolderLocationText.DisplayText;
                Util.reloadReportsInAllReportsLists();
            }

            Storage.UserConfig.FolderReportLists = reportListLocationText.DisplayText;
            Storage.UserConfig.DefaultBackupFolder = backupFolderLocationText.DisplayText;
            // This also persists the theme that the combo box handler already wrote into
            // UserConfig.
            Util.saveUserConfig();
            Close();
        }

        private void cancel_click(object sender, RoutedEventArgs e)
        {
            // Only the applied theme and the combo box are reset here.
            ThemeManager.ApplicationThemeName = previoseTheme;

            styleComboBox.EditValue = previoseTheme;

            Close();
        }

        private void svnFolderButton_click(object sender, RoutedEventArgs e)
        {
            string path = null;
            // The current text seeds the dialog's starting folder; an empty editor passes null.
            if (svnFolderLocationText.EditValue != null)
            {
                path = svnFolderLocationText.EditValue.ToString();
            }

            string folder = Util.getFolderDialog(path);
           
            // A null result leaves the editor unchanged.
            if (folder != null)
            {
                svnFolderLocationText.EditValue = folder;
            }
        }

        private void reportListLocationButton_click(object sender, RoutedEventArgs e)
        {
            string path = null;
            if (reportListLocationText.EditValue != null)
            {
                path = reportListLocationText.EditValue.ToString();
            }

            string folder = Util.getFolderDialog(path);

            if (folder != null)
            {
                reportListLocationText.EditValue = folder;
            }
        }

        private void styleComboBox_chaged(object sender, EditValueChangedEventArgs e)
        {
            // The theme is applied at once, before OK, so each choice shows while the window is
            // still open.
            ThemeManager.ApplicationThemeName = styleComboBox.EditValue.ToString();
            Storage.UserConfig.GUITheme = styleComboBox.EditValue.ToString();
        }

        private void backupFolder_click(object sender, RoutedEventArgs e)
        {
            string path = null;
            if (backupFolderLocationText.EditValue != null)
            {
                path = backupFolderLocationText.EditValue.ToString();
            }

            string folder = Util.getFolderDialog(path);

            if (folder != null)
            {
                backupFolderLocationText.EditValue = folder;
            }
        }
    }
}
