/*
 * Writes one ReportsListFile as a ReportsList document with ReportServers, DataSources and Folders
 * sections, the layout InputXMLReportsList reads back. Each section holds only the list's single
 * server or data source.
 */
using System.Xml.Linq;
using ReportDeployer.Entities;

namespace ReportDeployer.Utilites
{
  public class OutputXMLReportsList : OutputXMLBase
  {

    ReportsListFile reportsListFile;

    public OutputXMLReportsList(ReportsListFile reportsListFile)
    {
      this.reportsListFile = reportsListFile;
    }
    protected override void createNodes(XDocument doc)
    {
      //ReportsList
      XElement reportsList = new XElement("ReportsList");

      //ReportServers
      XElement reportServers = new XElement("ReportServers");
      XElement reportServer = this.getReportServerElement(this.reportsListFile.reportServer);
      // The shared helper omits DataSourceTarget, while the reader requires that attribute.
      reportServer.Add(new XAttribute("DataSourceTarget", this.reportsListFile.reportServer.DataSourceTarget));

      reportServers.Add(reportServer);

      //DataSources
      XElement dataSources = new XElement("DataSources");
      dataSources.Add(this.getDataSourceElement(this.reportsListFile.dataSource));

      //Folders
      XElement folders = new XElement("Folders");
      // Only the source folder passes through Util.codeSourceSVNFolder; the target folder is
      // written unchanged.
      folders.Add(new XElement("SourceFolder", Util.codeSourceSVNFolder(this.reportsListFile.SourceFolder)));
      folders.Add(new XElement("TargetFolder", this.reportsListFile.TargetFolder));

      //Combine All
      reportsList.Add(reportServers);
      reportsList.Add(dataSources);
      reportsList.Add(folders);

      doc.Add(reportsList);
    }
  }
}
