/*
 * Reads a reports-list XML file into an existing ReportsListFile. load keeps the target object in
 * rlf and hands its Path to the base loader. parseElements fills that same object, so it relies on
 * load having run first. Servers and data sources found in the file are also added to the shared
 * Storage.Config when no entry of that name exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReportDeployer.Entities;
using System.Xml.Linq;

namespace ReportDeployer.Utilites
{
  class InputXMLReportsList : InputXMLBase<ReportsListFile, ReportsListFile>
  {
    private ReportsListFile rlf;

    public InputXMLReportsList(String xmlSchemaFilePath) :
      base(xmlSchemaFilePath)
    {
      
    }

    public override ReportsListFile load(ReportsListFile reportsListFile)
    {
      this.rlf = reportsListFile; 
      return loadXML(reportsListFile.Path);
    }
    protected override ReportsListFile parseElements(XElement root)
    {
      // Load reportServers
      var reportServers = from server in root.Element("ReportServers").Elements("ReportServer")
                          select new ReportServer
                          {
                            // The query is deferred, so these lookups run inside the foreach
                            // below. A missing attribute throws NullReferenceException, and a
                            // non-numeric Timeout throws FormatException.
                            Name = server.Attribute("Name").Value,
                            Protocol = server.Attribute("Protocol").Value,
                            Host = server.Attribute("Host").Value,
                            Path = server.Attribute("Path").Value,
                            Timeout = Convert.ToInt32(server.Attribute("Timeout").Value),
                            DataSourceTarget = server.Attribute("DataSourceTarget").Value
                            
                          };

      foreach (ReportServer server in reportServers)
      {
        // Each element overwrites the list's single reportServer, so with several ReportServer
        // elements the last one is kept.
        this.rlf.reportServer = server;
        // можно добавить эти РС в конфиг файл рс, чтобы их легко было добавлять при создании нового списка отчетов
        ReportServer rs = Storage.Config.GetReportServer(server.Name);
        if (rs == null)
        {
          Storage.Config.AddReportServer(server);
        }
      }

      // Load dataSources
      IEnumerable<DataSource> dataSources = getDataSources(root);


      foreach (DataSource ds in dataSources)
      {
        // As with servers, the last data source in the file is the one kept.
        this.rlf.dataSource = ds;
        // можно добавить эти дс в конфиг файл дс, чтобы их легко было добавлять при создании нового списка отчетов
        DataSource item = Storage.Config.GetDataSource(ds.Name);
        if (item == null)
        {
          Storage.Config.AddDataSource(ds);
        }
      }

      // Load folders
      this.rlf.SourceFolder = root.Element("Folders").Element("SourceFolder").Value;
      this.rlf.TargetFolder = root.Element("Folders").Element("TargetFolder").Value;
      this.rlf.IsSaved = true;
      return this.rlf;
    }


    
  }
}
