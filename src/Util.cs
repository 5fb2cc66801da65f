/*
 * Static helpers behind the report deployer. They load and save the XML configuration files
 * through Storage, scan source folders into ReportGroup trees, and map paths to and from a %SVN%
 * placeholder. They also build the DevExpress report tree, hand checked reports to RSBuild for
 * deployment, encrypt and decrypt strings reversibly, and run the shared validate-and-save flow
 * for entity editing modules. loadConfig validates the main config and then rescans each reports
 * list's source folder through loadReportsFromFolder, while the save methods write whatever is
 * currently in Storage.
 */
namespace ReportDeployer
{
    using ReportDeployer.Entities;
    using DevExpress.Xpf.Grid;
    using ReportDeployer.Utilites;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Remoting.Messaging;
    using System.Security.Cryptography;
    using System.IO;
    using System.Windows.Forms;
    using DevExpress.Xpf.Core;
    using System.Windows;
    using DevExpress.Xpf.Editors;


    public class Util
    {
        /// <summary>
        /// Eight ASCII bytes, the key size DES expects, serve as both key and initialization vector
        /// in Encrypt and Decrypt, so text stays readable only while this value is unchanged.
        /// </summary>
        static byte[] bytes = System.Text.Encoding.ASCII.GetBytes("CHANGEME");
        public static string getDatabaseFromConnectionString(string str)
        {
            string res = string.Empty;
            // Null or empty input gives an empty string. For "Data Source=srv1;Initial Catalog=
            // Sales ;" the regex captures " Sales ", which Trim turns into "Sales"; with neither
            // key present the group is empty and so is the result.
            if (str != null && !str.Equals(string.Empty))
            {
                // The value of the Initial Catalog (or Database) key, up to the next semicolon.
                res = System.Text.RegularExpressions.Regex.Match(str, @"(?:^|;)\s*(?:Initial Catalog|Database)\s*=([^;]*)",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase).Groups[1].Value;
            }
            return res.Trim();
        }

        public static string getServerFromConnectionString(string str)
        {
            string res = string.Empty;
            if (str != null && !str.Equals(string.Empty))
            {
                // Takes the text between the first '=' and the first ';', whatever the key is. For
                // "Data Source=srv1;Initial Catalog=db", e = 11, len = 16 - 11 = 5, and
                // Substring(12, 4) gives "srv1". The input needs a ';' after its first '='.
                int e = str.IndexOf('=');
                int len = str.IndexOf(';') - e;
                res = str.Substring(e + 1, len - 1);
            }
            return res;
        }

        /// <summary>
        /// Reload Reports from folder to XML file.
        /// </summary>
        /// <param name="dirPath"></param>
        /// <param name="parentReportGroup"></param>
        /// <param name="reportsList"></param>
        /// <returns></returns>
        public static ReportGroup loadReportsFromFolder(string dirPath, ReportGroup parentReportGroup,
            ReportsListFile reportsList)
        {
            // Stays null when the folder has no .rdl file anywhere beneath it, so branches without
            // reports never become groups.
            ReportGroup reportGroup = null;

            //makes when method is start (dirPath containts full path).
            if (reportsList != null && parentReportGroup == null && dirPath != null)
            {
                // Only the outermost call passes a null parent, so the list's groups are cleared
                // once per rescan and then refilled by the recursion below.
                reportsList.clearReportGroups();
            }
            if (isFolderContainsReports(dirPath))
            {
                reportGroup = new ReportGroup();
                // The group is named after the last folder in the path, so "C:\Reports\Sales"
                // gives "Sales".
                reportGroup.Name = dirPath.Substring(dirPath.LastIndexOf("\\") + 1);

                dirPath = dirPath + "\\";
                string[] reportPathList = System.IO.Directory.GetFiles(dirPath, "*" + ".rdl");
                for (int i = 0; i < reportPathList.Count(); i++)
                {
                    // Drops the four-character ".rdl" extension, then keeps what follows the last
                    // backslash, so "C:\Reports\Sales\Q1.rdl" becomes "Q1".
                    string reportName = reportPathList[i].Substring(0, reportPathList[i].Length - 4).
                        Substring(reportPathList[i].LastIndexOf("\\") + 1);
                    reportGroup.addReport(reportName, reportPathList[i]);
                }
                if (parentReportGroup != null)
                {
                    // Each group is both linked under its parent and registered flat in the
                    // reports list, so reportsList must be non-null whenever a folder holds
                    // reports.
                    parentReportGroup.addChildReportGroup(reportGroup);
                }
                reportsList.addReportGroup(reportGroup);

                string[] reportsGroupPathList = System.IO.Directory.GetDirectories(dirPath);
                for (int i = 0; i < reportsGroupPathList.Count(); i++)
                {
                    // Recurses into each subfolder with this group as parent; subfolders without
                    // reports return null and add nothing.
                    loadReportsFromFolder(reportsGroupPathList[i], reportGroup, reportsList);
                }
            }
            return reportGroup;
        }

        private static bool isFolderContainsReports(string dirPath)
        {
            bool res = false;
            if (System.IO.Directory.Exists(dirPath))
            {
                // Searches the whole subtree, so a folder whose reports sit only in its subfolders
                // still counts and becomes a group with no reports of its own.
                string[] reportPathList = System.IO.Directory.GetFiles(dirPath, "*" + ".rdl",
                    System.IO.SearchOption.AllDirectories
                );
                if (reportPathList != null && reportPathList.Count() != 0)
                {
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Checking config for errors and download in case of mistakes (return errors).
        /// </summary>
        /// <returns></returns>
        public static string loadConfig()
        {
            ReportDeployer.Utilites.InputXMLConfig inputXMLConfig = new ReportDeployer.Utilites.InputXMLConfig(Storage.XSDConfigFilePath);
            inputXMLConfig.load(Storage.XMLConfigFilePath);
            // An empty message means the config loaded without errors, and only then is each
            // reports list file loaded; the same message is returned either way, empty on success.
            if (inputXMLConfig.getMessage().Equals(""))
            {
                foreach (ReportsListFile reportsListFile in Storage.Config.GetReportsListFiles())
                {
                    loadReportsListFileFromXML(reportsListFile);
                }
            }
            return inputXMLConfig.getMessage();
        }

        public static string loadReportsListFileFromXML(ReportsListFile rlf)
        {
            InputXMLReportsList inputXMLReportsListFile = new InputXMLReportsList(Storage.XSDReportsListPath);
            inputXMLReportsListFile.load(rlf);
            // On an error the message is shown and the reports list is removed from the config by
            // name; otherwise its groups are rebuilt from its source folder.
            if (!inputXMLReportsListFile.getMessage().Equals(""))
            {
                DXMessageBox.Show(inputXMLReportsListFile.getMessage());
                Storage.Config.DeleteReportsListFile(rlf.Name);
            }
            else
            {
                Util.loadReportsFromFolder(rlf.SourceFolder, null, rlf);
            }
            return inputXMLReportsListFile.getMessage();
        }

        public static void reloadReportsInAllReportsLists()
        {
            // Rescans every reports list's source folder, replacing its groups with what is on
            // disk now.
            foreach (ReportsListFile reportsListFile in Storage.Config.GetReportsListFiles())
            {
                Util.loadReportsFromFolder(reportsListFile.SourceFolder, null, reportsListFile);
            }
        }

        public static void reloadReportsInReportsList(ReportsListFile rlf)
        {
            Util.loadReportsFromFolder(rlf.SourceFolder, null, rlf);
        }

        /// <summary>
        /// Checking user config for errors and download in case of mistakes (return errors).
        /// </summary>
        /// <returns></returns>
        public static string loadUserConfig()
        {
            ReportDeployer.Utilites.InputXMLUserConfig inputXMLUserConfig = new ReportDeployer.Utilites.InputXMLUserConfig(Storage.XSDUserConfigFilePath);
            UserConfig userConfig = inputXMLUserConfig.load(Storage.XMLUserConfigFilePath);
            // Storage.UserConfig is replaced only when the file loaded without messages, so a bad
            // file leaves the current user config in place.
            if (inputXMLUserConfig.getMessage().Equals(""))
            {
                Storage.UserConfig = userConfig;
            }
            return inputXMLUserConfig.getMessage();
        }

        /// <summary>
        /// Saving actual config for XML.
        /// </summary>
        /// <returns></returns>
        public static void saveConfig()
        {
            OutputXMLBase outputXMLConfig = new ReportDeployer.Utilites.OutputXMLConfig();
            outputXMLConfig.save(Storage.XMLConfigFilePath);
        }

        /// <summary>
        /// Saving user config to XML.
        /// </summary>
        public static void saveUserConfig()
        {
            // Creates a folder under the user's roaming application data if it is missing, then
            // writes the user config to Storage.XMLUserConfigFilePath.
            string homeDir = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\.reportDeployer.Net";
            if (!Directory.Exists(homeDir))
            {
                Directory.CreateDirectory(homeDir);
            }
            OutputXMLBase outputXMLConfig = new ReportDeployer.Utilites.OutputXMLUserConfig();
            outputXMLConfig.save(Storage.XMLUserConfigFilePath);
        }

        public static void saveReportsListXML(ReportsListFile reportsListFile)
        {
            OutputXMLBase outputXMLConfig = new ReportDeployer.Utilites.OutputXMLReportsList(reportsListFile);
            outputXMLConfig.save(reportsListFile.Path);
        }

        public static void deleteFile(string path)
        {
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
        }

        /// <summary>
        /// Get real path.
        /// </summary>
        /// <param name="sourceSVNFolder"></param>
        /// <returns></returns>
        public static string decodeSourceSVNFolder(string sourceSVNFolder)
        {
            if (sourceSVNFolder != null)
            {
                string svnFolder = Storage.UserConfig.SVNFolder;
                // The "%SVN%" prefix is matched in any case and replaced by the user's SVN folder:
                // with SVNFolder "C:\svn", "%svn%\Reports" becomes "C:\svn\Reports". Null and
                // other paths come back unchanged.
                if (sourceSVNFolder.ToUpper().StartsWith("%SVN%"))
                {
                    sourceSVNFolder = svnFolder +
                        sourceSVNFolder.Substring("%SVN%".Length);
                }
            }
            return sourceSVNFolder;
        }

        /// <summary>
        /// Encode path (for saving in XML).
        /// </summary>
        /// <param name="sourceSVNFolder"></param>
        /// <returns></returns>
        public static string codeSourceSVNFolder(string sourceSVNFolder)
        {
            string codedSourceSVNFolder = null;

            if (sourceSVNFolder != null)
            {
                string svnFolder = Storage.UserConfig.SVNFolder.ToUpper();
                // Inverse of decodeSourceSVNFolder, compared without regard to case: with
                // SVNFolder "C:\svn", "c:\SVN\Reports" becomes "%SVN%\Reports". An empty SVN
                // folder would match every path, so in that case the path is kept as is, and null
                // stays null.
                if (sourceSVNFolder.ToUpper().StartsWith(svnFolder) &&
                    svnFolder != string.Empty)
                {
                    codedSourceSVNFolder = "%SVN%" +
                        sourceSVNFolder.Substring(svnFolder.Length);
                }
                else
                {
                    codedSourceSVNFolder = sourceSVNFolder;
                }
            }
            return codedSourceSVNFolder;
        }

        /// <summary>
        /// Add node to reports tree.
        /// </summary>
        /// <param name="treeListViewReports"></param>
        /// <param name="parentNode">Parent node.</param>
        /// <param name="dataObject">Object (Report Group of Report) to add.</param>
        /// <returns></returns>
        public static TreeListNode addNode(TreeListView treeListViewReports, TreeListNode parentNode, Object dataObject)
        {
            //Create new node.
            TreeListNode node = new TreeListNode() { Content = dataObject };

            // A null parent makes the node a root of the tree view; otherwise it hangs under
            // parentNode.
            if (parentNode != null)
            {
                parentNode.Nodes.Add(node);
            }
            else
            {
                treeListViewReports.Nodes.Add(node);
            }

            // Child groups are added before the group's own reports, so subfolders appear above
            // reports, and each recursive call builds its whole subtree before returning.
            if (dataObject is Entities.ReportGroup)
            {
                if (((ReportGroup)dataObject).childReportGroups.Count != 0)
                {
                    foreach (ReportGroup childReportGorup in ((ReportGroup)dataObject).getChildReportGroups())
                    {
                        addNode(treeListViewReports, node, childReportGorup);
                    }
                    // A group that has child groups loses its expand button, and every node is
                    // expanded further down anyway.
                    node.IsExpandButtonVisible = DevExpress.Utils.DefaultBoolean.False;
                }

                if (((ReportGroup)dataObject).reports.Count != 0)
                {
                    foreach (Entities.Report report in ((ReportGroup)dataObject).geReports())
                    {
                        addNode(treeListViewReports, node, report);
                    }
                }

                // The node's check box starts from the entity's Checked flag, which is true for
                // newly created reports.
                node.IsChecked = ((ReportGroup)dataObject).Checked;
            }
            else if (dataObject is Entities.Report)
            {
                node.IsChecked = ((Report)dataObject).Checked;
            }

            node.IsExpanded = true;

            return node;
        }

        public static string getFolderDialog(string selectedPath)
        {
            string res = null;
            System.Windows.Forms.FolderBrowserDialog browseFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
            // The browser opens at selectedPath if that folder exists, otherwise at the user's SVN
            // folder, and the method returns null unless the dialog closes with OK.
            if (Directory.Exists(selectedPath))
            {
                browseFolderDialog.SelectedPath = selectedPath;
            }
            else
            {
                browseFolderDialog.SelectedPath = Storage.UserConfig.SVNFolder;
            }

            DialogResult result = browseFolderDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                res = browseFolderDialog.SelectedPath;
            }
            return res;
        }

        /// <summary>
        /// Dеploy to RS.
        /// </summary>
        /// <param name="reportsListFile"></param>
        /// <param name="clearTargetFolderFlag"></param>
        /// <param name="saveOldReports"></param>
        /// <param name="saveReportSubscriptions"></param>
        /// <param name="folderToSaveReports">
        ///  User's folder to store old reports 
        ///  or folder where rsbuild.exe located to store reports in ./old</param>
        public static void deploy(ReportsListFile reportsListFile, bool clearTargetFolderFlag, bool saveOldReports, bool saveReportSubscriptions, string folderToSaveReports)
        {
            // Backups go into a new timestamped subfolder whose parts are not zero-padded, so the
            // time 09:05:03 ends the name with "-9-5-3".
            if (saveOldReports)
            {
                folderToSaveReports = folderToSaveReports + "\\Backup_reports-" +
                        DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + "-"
                        + DateTime.Now.Hour + "-" + DateTime.Now.Minute + "-" + DateTime.Now.Second;
                System.IO.Directory.CreateDirectory(folderToSaveReports);
            }

            // RSBuild is set up through its static Settings: the report server and data source are
            // registered first, then the report groups are assigned, and only after that does the
            // Dispatcher run.
            RSBuild.Settings.AddReportServer(reportsListFile.reportServer.GetReportServerInfo());

            RSBuild.DataSource dataSource = new RSBuild.DataSource(reportsListFile.dataSource.Name,
                reportsListFile.dataSource.Credentials.UserName, reportsListFile.dataSource.Credentials.Password,
                reportsListFile.dataSource.CredentialRetrieval, reportsListFile.dataSource.Credentials.WindowsCredentials, reportsListFile.dataSource.ConnectionString, reportsListFile.dataSource.Publish,
                        reportsListFile.dataSource.Overwrite, reportsListFile.reportServer.DataSourceTarget, reportsListFile.reportServer.Name);

            RSBuild.Settings.AddDataSource(dataSource);
            List<RSBuild.ReportGroup> rReportGroups = new List<RSBuild.ReportGroup>();

            foreach (Entities.ReportGroup reportGroup in reportsListFile.reportGroups.Values)
            {
                // Only groups that report a need to deploy are sent, and within them only reports
                // whose Checked flag is true; a group whose reports are all unchecked still goes
                // out with an empty array.
                if (reportGroup.isNeedDeploy())
                {
                    List<RSBuild.Report> rReports = new List<RSBuild.Report>();
                    foreach (Entities.Report report in reportGroup.geReports())
                    {
                        if (report.Checked)
                        {
                            RSBuild.Report rReport = new RSBuild.Report(report.Name, report.ReportPath, null, -1);
                            rReports.Add(rReport);
                        }
                    }
                    RSBuild.ReportGroup rReportGroup = new RSBuild.ReportGroup(reportGroup.Name, reportGroup.TargetFolder,
                        reportsListFile.DataSourceName, reportsListFile.ReportServerName, rReports.ToArray());
                    rReportGroups.Add(rReportGroup);
                }
            }

            RSBuild.Settings.ReportGroups = rReportGroups.ToArray();

            string pathToClearFolder = null;
            if (clearTargetFolderFlag)
            {
                // When clearing is requested, only the root group's target folder is passed;
                // otherwise null is passed.
                pathToClearFolder = reportsListFile.ParentReportGroup.TargetFolder;
            }

            RSBuild.Dispatcher d = new RSBuild.Dispatcher(pathToClearFolder,
                saveOldReports, saveReportSubscriptions, folderToSaveReports);
            d.Run();
            RSBuild.Logger.LogMessage("Finished");
        }

        public static List<string> getRSFoldersList(ReportDeployer.Entities.ReportServer rs)
        {
            // Asks RSBuild for the folder list of the given report server, using the same server
            // info that deploy registers.
            RSBuild.Dispatcher d = new RSBuild.Dispatcher();
            return d.getRSFoldersList(rs.GetReportServerInfo());
        }

        public static string Encrypt(string originalString)
        {
            string strReturn = "";
            if (!String.IsNullOrEmpty(originalString))
            {
                // The text passes through a StreamWriter into a DES CryptoStream over memory.
                // FlushFinalBlock pads the last block, and only Length bytes of GetBuffer are
                // Base64-encoded because the buffer can be larger. Null or empty input gives an
                // empty string.
                DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream,
                    cryptoProvider.CreateEncryptor(bytes, bytes), CryptoStreamMode.Write);
                StreamWriter writer = new StreamWriter(cryptoStream);
                writer.Write(originalString);
                writer.Flush();
                cryptoStream.FlushFinalBlock();
                writer.Flush();
                strReturn = Convert.ToBase64String(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
            }
            return strReturn;
        }

        public static string Decrypt(string cryptedString)
        {
            string res = "";
            if (!String.IsNullOrEmpty(cryptedString))
            {
                // Reverses Encrypt: it Base64-decodes the input, decrypts it with the same key and
                // IV, and reads the text back. Null or empty input gives an empty string, and
                // input that is not valid Base64 makes FromBase64String throw.
                DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
                MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(cryptedString));
                CryptoStream cryptoStream = new CryptoStream(memoryStream,
                    cryptoProvider.CreateDecryptor(bytes, bytes), CryptoStreamMode.Read);
                StreamReader reader = new StreamReader(cryptoStream);
                res = reader.ReadToEnd();
            }
            return res;
        }

        public static bool checkIsNewEntity(GUI.IEntitiesModule<Entity> module)
        {
            bool res = true;
            // Returns true unless the user chose to save a new, unsaved entity and module.save
            // returned false; answering No calls module.delete(false) instead.
            if (module.selectedEntity() != null)
            {
                if (module.selectedEntity().IsNew)
                {
                    MessageBoxResult result = DXMessageBox.Show("Do you want to save your changes?",
                        "Warning", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes)
                    {
                        res = module.save();
                    }
                    else
                    {
                        module.delete(false);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Возвращает false если поле не заполнено.
        /// </summary>
        /// <param name="module"></param>
        /// <returns></returns>
        public static bool validateFields(GUI.IEntitiesModule<Entity> module)
        {
            bool res = true;
            // Checks only enabled controls, in the order the module returns them, and stops at the
            // first null or empty value, calling changeFieldsTemplate and focusing that control.
            foreach (BaseEdit control in module.getValidateControls())
            {
                if (control.IsEnabled)
                {
                    if (control.EditValue != null)
                    {
                        if (control.EditValue.ToString().Equals(""))
                        {
                            res = false;
                        }
                        // A data source name that already exists returns false at once, without
                        // the template change or focus that empty fields get.
                        if (control.Name == "dataSourceNameText" &&
                            Storage.Config.IsExistDataSource((string)control.EditValue))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        res = false;
                    }
                    if (!res)
                    {
                        module.changeFieldsTemplate();
                        control.Focus();
                        break;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Сохрняет изменения для выбранной сущности.
        /// </summary>
        public static bool saveSelectedEntity(GUI.IEntitiesModule<Entity> module)
        {
            bool res = false;
            // On success the entity is saved and the fields template is changed; any failed
            // validation, including a duplicate data source name, shows the same fill-in message.
            if (validateFields(module))
            {
                module.selectedEntity().save();
                module.changeFieldsTemplate();
                res = true;
            }
            else
            {
                DXMessageBox.Show("Please fill in the required field(s).",
                        "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            return res;
        }
    }
}
