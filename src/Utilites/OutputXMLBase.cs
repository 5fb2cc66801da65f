/*
 * Base for writing XML files: save creates an empty XDocument, lets the subclass fill it in
 * createNodes, makes sure the target folder exists and writes the file. The two helpers build the
 * ReportServer and DataSource elements that subclasses add.
 */
using System;
using System.Xml.Linq;
using System.IO;
using ReportDeployer.Entities;

namespace ReportDeployer.Utilites
{
  public abstract class OutputXMLBase
  {
    public void save(string pathXMLFile)
    {
      XDocument doc = new XDocument();

      this.createNodes(doc);

      // The folder is everything before the last backslash, so "C:\cfg\a.xml" gives "C:\cfg". A
      // path without a backslash makes Substring throw.
      string dir = pathXMLFile.Substring(0, pathXMLFile.LastIndexOf("\\"));
      if(!Directory.Exists(dir))
      {
        Directory.CreateDirectory(dir);
      }

      doc.Save(pathXMLFile);
    }
    protected abstract void createNodes(XDocument doc);

    protected XElement getReportServerElement(ReportServer rs)
    {
      // DataSourceTarget is not written here; callers that need it add it themselves.
      XElement reportServer = new XElement("ReportServer");
      reportServer.Add(new XAttribute("Name", rs.Name));
      reportServer.Add(new XAttribute("Protocol", rs.Protocol));
      reportServer.Add(new XAttribute("Host", rs.Host));
      reportServer.Add(new XAttribute("Path", rs.Path));
      reportServer.Add(new XAttribute("Timeout", rs.Timeout));

      return reportServer;
    }

    protected XElement getDataSourceElement(DataSource ds)
    {
      XElement dataSource = new XElement("DataSource");

      dataSource.Add(new XAttribute("Name", ds.Name));
      // The booleans are written as "true" or "false".
      dataSource.Add(new XAttribute("Publish", ds.Publish));
      dataSource.Add(new XAttribute("Overwrite", ds.Overwrite));

      dataSource.Add(new XElement("ConnectionString", ds.ConnectionString));
      dataSource.Add(new XElement("CredentialRetrieval", ds.CredentialRetrieval));

      dataSource.Add(new XElement("WindowsCredentials", ds.Credentials.WindowsCredentials));
      dataSource.Add(new XElement("UserName", ds.Credentials.UserName));
      dataSource.Add(new XElement("Password", ds.Credentials.Password));

      return dataSource;
    }
  }
}
