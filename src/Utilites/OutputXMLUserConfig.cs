/*
 * Writes the per-user settings held in Storage.UserConfig as a Configuration root with stored
 * report server credentials, folder paths and the GUI theme.
 */
using System.Xml.Linq;
using ReportDeployer.Entities;

namespace ReportDeployer.Utilites
{
  public class OutputXMLUserConfig : OutputXMLBase
  {

    protected override void createNodes(XDocument doc)
    {

      XElement config = new XElement("Configuration");
      
      config.Add(this.getCredentialsElement());
      config.Add(this.getFoldersElement());

      config.Add(new XElement("GUITheme", Storage.UserConfig.GUITheme));

      doc.Add(config);
    }


    private XElement getCredentialsElement()
    {
      XElement credentials = new XElement("Credentials");

      // One Credential element is written for each report server name that UserConfig returns, and
      // each name is expected to have credentials stored.
      foreach (string rsName in Storage.UserConfig.getReportServersNames())
      {
        XElement credential = new XElement("Credential");
        Credentials cs = Storage.UserConfig.getCredentials(rsName);
        
        credential.Add(new XAttribute("NameReportServer", rsName));
        XElement userName = new XElement("Name", cs.UserName);
        XElement domen = new XElement("Domen", cs.Domen);
        // Only the password goes through Util.Encrypt; the other fields are stored as plain text.
        XElement password = new XElement("Password", Util.Encrypt(cs.Password));
        // XML names are case-sensitive, so the reader must use these exact names, including the
        // lowercase windowsCredentials.
        XElement winCred = new XElement("windowsCredentials", cs.WindowsCredentials);

        credential.Add(userName);
        credential.Add(domen);
        credential.Add(password);
        credential.Add(winCred);

        credentials.Add(credential);
      }

      return credentials;
    }

    private XElement getFoldersElement()
    {
      XElement folders = new XElement("Folders");

      // Folder paths are written as stored, without the SVN coding applied to reports-list source
      // folders.
      folders.Add(new XElement("svnFolder", Storage.UserConfig.SVNFolder));
      folders.Add(new XElement("folderReportLists", Storage.UserConfig.FolderReportLists));
      folders.Add(new XElement("DefaultBackupFolder", Storage.UserConfig.DefaultBackupFolder));

      return folders;
    }


  }
}
