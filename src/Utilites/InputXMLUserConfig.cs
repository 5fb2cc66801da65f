/*
 * Reads a user's settings from an XML file into a UserConfig, with the schema path passed to
 * InputXMLBase. load hands the file path to the base loadXML, and parseElements turns a root
 * element into the settings object.
 */
using System;
using System.Xml.Linq;
using ReportDeployer.Entities;

namespace ReportDeployer.Utilites
{
    public class InputXMLUserConfig : InputXMLBase<ReportDeployer.Entities.UserConfig, string>
    {
        public InputXMLUserConfig(string xmlSchemaFilePath) : base(xmlSchemaFilePath)
        {
        }

        public override ReportDeployer.Entities.UserConfig load(string xmlFilePath)
        {
            return loadXML(xmlFilePath);
        }

        protected override ReportDeployer.Entities.UserConfig parseElements(XElement root)
        {
            ReportDeployer.Entities.UserConfig userConfig = new ReportDeployer.Entities.UserConfig();
            /////////////////*Загрузка списка аутентификационных данных в профиль пользователя*///////////////
            foreach (XElement xElementCredentials in root.Element("Credentials").Elements("Credential"))
            {
                // Every Credential needs Name, Domen, windowsCredentials and Password children
                // plus a NameReportServer attribute, or .Value throws; windowsCredentials must
                // read true or false for Convert.ToBoolean, and the stored password goes through
                // Util.Decrypt.
                ReportDeployer.Entities.Credentials cr = new ReportDeployer.Entities.Credentials
                {
                    UserName = xElementCredentials.Element("Name").Value,
                    Domen = xElementCredentials.Element("Domen").Value,
                    WindowsCredentials = Convert.ToBoolean(xElementCredentials.Element("windowsCredentials").Value),
                    Password = Util.Decrypt(xElementCredentials.Element("Password").Value)
                };
                string reportServerName = xElementCredentials.Attribute("NameReportServer").Value;
                userConfig.addCreditals(reportServerName, cr);
            }
            XElement folders = root.Element("Folders");
            // Folders may be absent, but when present svnFolder and folderReportLists are required
            // while DefaultBackupFolder stays optional.
            if (folders != null)
            {
                userConfig.SVNFolder = folders.Element("svnFolder").Value;
                userConfig.FolderReportLists = folders.Element("folderReportLists").Value;
                if (folders.Element("DefaultBackupFolder") != null)
                    userConfig.DefaultBackupFolder = folders.Element("DefaultBackupFolder").Value;
            }

            if (root.Element("GUITheme") != null)
                userConfig.GUITheme = root.Element("GUITheme").Value;

            return userConfig;
        }
    }
}
