/*
 * Reads an XML file, checks it against an XSD schema and, only when no error came back, passes the
 * root element to a subclass's parseElements. A subclass's load calls loadXML, which runs validate
 * to fill doc and message and then parses; callers read getMessage afterwards to learn why a load
 * produced nothing new. The result and message fields live across calls, so a failed load hands
 * back whatever the last successful one produced, or default(T) at first. InputXMLConfig fills the
 * shared Storage.Config with report servers, data sources and report list files.
 */
using ReportDeployer.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace ReportDeployer.Utilites
{
    /// <summary>
    /// Абстрактный класс общих действий с XML.
    /// </summary>
    /// <typeparam name="T">возвращаемый тип результата</typeparam>
    /// <typeparam name="T1">принимаемый тип</typeparam>
    public abstract class InputXMLBase<T, T1>
    {
        protected T result = default(T);

        /// <summary>
        /// Сообщение с ошибками валидации и десериализации XML.
        /// </summary>
        protected string message = "";

        public InputXMLBase(string xmlSchemaFilePath)
        {
            this.xmlSchemaFilePath = xmlSchemaFilePath;
        }

        /// <summary>
        /// Описание XML.
        /// </summary>
        private string xmlSchemaFilePath;

        /// <summary>
        /// Filled by validate from the XML file and read by loadXML, which parses it only when
        /// validation reported nothing.
        /// </summary>
        private XDocument doc;

        public abstract T load(T1 t1);

        protected T loadXML(String xmlFilePath)
        {
            message = validate(xmlFilePath);
            // An empty message is the only success signal; a missing file or any schema error
            // skips parsing and leaves result unchanged.
            if (message.Equals(""))
            {
                result = parseElements(doc.Root);
            }
            return result;
        }

        protected abstract T parseElements(XElement root);

        /// <summary>
        /// Получение сообщения с ошибками валидации и десериализации.
        /// </summary>
        /// <returns>Сообщение об ошибках</returns>
        public string getMessage()
        {
            return message;
        }

        /// <summary>
        /// Валидация XML по описанию  XML.
        /// </summary>
        /// <param name="xmlFilePath">фаил XML</param>
        /// <returns>сообщение об ошибках валидации</returns>
        private string validate(string xmlFilePath)
        {
            string msg = "";
            // The schema file is checked first, so when both files are missing the message names
            // the XSD.
            if (File.Exists(xmlSchemaFilePath))
            {
                if (File.Exists(xmlFilePath))
                {
                    XmlSchemaSet schemas = new XmlSchemaSet();
                    // The schema is registered for the empty target namespace, so it applies to
                    // elements that carry no namespace.
                    schemas.Add("", xmlSchemaFilePath);
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    // DTDs are refused and no resolver is set, so the reader fetches no external
                    // documents or entities while loading.
                    readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                    readerSettings.XmlResolver = null;
                    readerSettings.IgnoreWhitespace = true;
                    // Malformed XML makes XDocument.Load throw here; nothing in this method
                    // catches it.
                    using (XmlReader reader = XmlReader.Create(xmlFilePath, readerSettings))
                    {
                        doc = XDocument.Load(reader);
                    }
                    // Each validation event overwrites msg, so only the last one reported survives
                    // into the returned message.
                    doc.Validate(schemas, (o, e) =>
                    {
                        msg = e.Message;
                    });
                }
                else
                {
                    msg = string.Format("XML file '{0}' does not exist", xmlFilePath);
                }
            }
            else
            {
                msg = string.Format("XSD file '{0}' does not exist", xmlSchemaFilePath);
            }

            return msg;
        }

        /// <summary>
        /// Десериализация источников данных.
        /// </summary>
        /// <param name="root"> </param>
        /// <returns> источник данных </returns>
        protected IList<DataSource> getDataSources(XElement root)
        {
            IList<DataSource> dataSources = new List<DataSource>();
            // Requires a DataSources element under root; each DataSource needs Name, Publish and
            // Overwrite attributes and ConnectionString, CredentialRetrieval, UserName, Password
            // and WindowsCredentials child elements, because reading Value on a missing one
            // throws.
            foreach (DataSource dataSource in from ds in root.Element("DataSources").Elements("DataSource")
                                              select new DataSource()
                                              {
                                                  // Publish, Overwrite and WindowsCredentials go
                                                  // through Convert.ToBoolean, which accepts only true
                                                  // or false text in any case, so a value such as 1
                                                  // throws FormatException.
                                                  Name = ds.Attribute("Name").Value,
                                                  Publish = System.Convert.ToBoolean(ds.Attribute("Publish").Value),
                                                  Overwrite = System.Convert.ToBoolean(ds.Attribute("Overwrite").Value),
                                                  ConnectionString = ds.Element("ConnectionString").Value,
                                                  CredentialRetrieval = ds.Element("CredentialRetrieval").Value,
                                                  Credentials = new Credentials()
                                                  {
                                                      UserName = ds.Element("UserName").Value,
                                                      Password = ds.Element("Password").Value,
                                                      WindowsCredentials = System.Convert.ToBoolean(ds.Element("WindowsCredentials").Value)
                                                  },
                                                  IsSaved = true,
                                                  IsNew = false,
                                              })
            {
                // Entries come back in document order, each flagged as saved and not new since
                // they already exist in the file.
                dataSources.Add(dataSource);
            }
            return dataSources;
        }
    }

    /// <summary>
    /// Конфигурационный XML.
    /// </summary>
    public class InputXMLConfig : InputXMLBase<Config, string>
    {
        public InputXMLConfig(string xmlSchemaFilePath)
            : base(xmlSchemaFilePath)
        {
        }

        /// <summary>
        /// Takes the XML path and returns whatever loadXML yields, which is null if no load has yet
        /// validated cleanly.
        /// </summary>
        public override Config load(string xmlFilePath)
        {
            return loadXML(xmlFilePath);
        }


        /// <summary>
        /// Десериализация reportServers и reportsList.
        /// </summary>
        /// <param name="root">корневой элемент сериализации</param>
        /// <returns>конфигурация статического хранилища</returns>
        protected override Config parseElements(XElement root)
        {

            // Servers need a ReportServers element; Timeout goes through Convert.ToInt32, and the
            // user name, domain and Windows flag come from the LastUser child, whose flag element
            // is spelled windowsCredentials.
            foreach (ReportServer reportServer in from server in root.Element("ReportServers").Elements("ReportServer")
                                                  select new ReportServer()
                                                  {
                                                      Name = server.Attribute("Name").Value,
                                                      Protocol = server.Attribute("Protocol").Value,
                                                      Host = server.Attribute("Host").Value,
                                                      Path = server.Attribute("Path").Value,
                                                      Timeout = System.Convert.ToInt32(server.Attribute("Timeout").Value),
                                                      DataSourceTarget = server.Attribute("DataSourceTarget").Value,
                                                      Credentials = new Credentials()
                                                      {
                                                          UserName = server.Element("LastUser").Element("Name").Value,
                                                          Domen = server.Element("LastUser").Element("Domen").Value,
                                                          WindowsCredentials = System.Convert.ToBoolean(server.Element("LastUser").Element("windowsCredentials").Value)
                                                      },
                                                      IsSaved = true
                                                  })
            {
                // Parsed objects are added to the shared Storage.Config rather than to a new
                // Config, so they join whatever it already holds.
                Storage.Config.AddReportServer(reportServer);
            }

            // Data sources reuse the base-class parser and land in the same shared configuration.
            foreach (DataSource dataSource in getDataSources(root))
            {
                Storage.Config.AddDataSource(dataSource);
            }
            
            // Report list files carry only a name and path here; this parser does not read their
            // report contents.
            foreach (ReportsListFile reportList in from r in root.Element("ReportsListFiles").Elements("ReportsList")
                                             select new ReportsListFile(r.Attribute("Name").Value)
                                             {
                                                 Path = r.Attribute("Path").Value,
                                             })
            {
                Storage.Config.AddReportsListFile(reportList);
            }

            // Returns the shared instance itself, the same object that loadXML then stores in
            // result.
            return Storage.Config;
        }
    }
}
