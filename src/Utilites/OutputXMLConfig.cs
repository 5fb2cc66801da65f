/*
 * Writes the application configuration as XML: a Configuration root holding report servers, data
 * sources and report list files, in that order, each read from Storage.Config. Report server and
 * data source elements come from base-class helpers; this class adds each server's data source
 * target and last user.
 */
using System.Xml.Linq;
using ReportDeployer.Entities;
using ReportDeployer.Utilites;

namespace ReportDeployer.Utilites
{
    public class OutputXMLConfig : OutputXMLBase
    {
        protected override void createNodes(XDocument doc)
        {
            XElement configurationElement = new XElement("Configuration");
            configurationElement.Add(getReportServersElement());
            configurationElement.Add(getDataSourcesElement());
            configurationElement.Add(getReportsListsFilesElement());
            doc.Add(configurationElement);
        }

        private XElement getReportServersElement()
        {
            XElement reportServerElements= new XElement("ReportServers"),
                childElement, lastUserElement;

            foreach (ReportServer item in Storage.Config.GetReportServers())
            {
                childElement = getReportServerElement(item);
                // XAttribute rejects a null value, so each server needs a DataSourceTarget here.
                childElement.Add(new XAttribute("DataSourceTarget", item.DataSourceTarget));

                // LastUser keeps the user name, domain and Windows-credentials flag; the password
                // is not written.
                lastUserElement = new XElement("LastUser");
                lastUserElement.Add(new XElement("Name", item.Credentials.UserName));
                lastUserElement.Add(new XElement("Domen", item.Credentials.Domen));
                // The bool is written as its text, "true" or "false".
                lastUserElement.Add(new XElement("windowsCredentials", item.Credentials.WindowsCredentials));

                childElement.Add(lastUserElement);

                reportServerElements.Add(childElement);
            }
            return reportServerElements;
        }

        private XElement getReportsListsFilesElement()
        {
            XElement reportsListsFilesElement = new XElement("ReportsListFiles"),
                childElement = null;

            foreach (ReportsListFile item in Storage.Config.GetReportsListFiles())
            {
                childElement = new XElement("ReportsList");
                // Each list file becomes a ReportsList element with Name and Path attributes; both
                // must be non-null for XAttribute.
                childElement.Add(new XAttribute("Name", item.Name));
                childElement.Add(new XAttribute("Path", item.Path));
                reportsListsFilesElement.Add(childElement);
            }
            return reportsListsFilesElement;
        }

        private XElement getDataSourcesElement()
        {
            XElement dataSourcesElement = new XElement("DataSources");

            // An empty collection still produces an empty DataSources element, so the root always
            // has all three sections.
            foreach (DataSource item in Storage.Config.GetDataSources())
            {
                dataSourcesElement.Add(getDataSourceElement(item));
            }
            return dataSourcesElement;
        }
    }
}
