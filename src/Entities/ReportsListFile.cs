/*
 * Holds one reports list: the report groups keyed by name, the report server and data source they
 * use, the XML file path, and the source and target folders. The constructors build either an
 * empty new list or a copy of another list. Groups are added through addReportGroup, which links
 * each group back to this list and tracks the root group. save writes the XML and the config, then
 * marks the object saved. Setting IsSaved to true also sets every per-field saved flag at once and
 * clears IsNew.
 */
using System;
using System.Collections.Generic;
using ReportDeployer.Utilites;

namespace ReportDeployer.Entities
{
    /// <summary>
    /// Entity список отчетов.
    /// 
    /// Список ReportGroups и их параметры. 
    /// </summary>
    public class ReportsListFile : Entity
    {
        #region Поля
        /// <summary>
        /// Kept in the form returned by Util.codeSourceSVNFolder; read it through SourceFolder to
        /// get the decoded value.
        /// </summary>
        private string sourceFolder;

        /// <summary>
        /// Keyed by ReportGroup.Name; fill it through addReportGroup so that back-links and
        /// ParentReportGroup stay in step.
        /// </summary>
        public IDictionary<string, ReportGroup> reportGroups;
        #endregion


        #region Свойства
        public ReportServer reportServer { get; set; }

        public DataSource dataSource { get; set; }

        /// <summary>
        /// Путь к файлу со списком ресурсов для выкладки
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Исходная папка в SVN с описанием
        /// </summary>
        public string SourceFolder
        {
            get
            {
                return Util.decodeSourceSVNFolder(sourceFolder);
            }
            set
            {
                // Encoded on every write, so the copy constructor's assignment re-encodes the
                // decoded value it reads from the other list, while the constructors that assign
                // the field directly bypass encoding.
                sourceFolder = Util.codeSourceSVNFolder(value);
            }
        }

        /// <summary>
        /// Папка выкладки на ReportServer
        /// </summary>
        public string TargetFolder { get; set; }

        /// <summary>
        /// The last added group that has no parent of its own; null until such a group is added and
        /// again after clearReportGroups.
        /// </summary>
        public ReportGroup ParentReportGroup { get; private set; }
        #endregion

        #region Режим сохранения
        private bool _IsSaved { get; set; }           // Внутреннее свойство

        public bool IsNameSaved { get; set; }

        public bool IsReportServerSaved { get; set; }

        public bool IsDataSourceSaved { get; set; }

        public bool IsPathSaved { get; set; }

        public bool IsSourceFolderSaved { get; set; }

        public bool IsTargetFolderSaved { get; set; }
        #endregion

        #region Конструкторы
        public ReportsListFile(string name)
            : base()
        {
            this.Name = name;
            this.sourceFolder = string.Empty;
            this.TargetFolder = string.Empty;
            this.reportGroups = new Dictionary<string, ReportGroup>();
            // With FolderReportLists empty and name "Sales", Path becomes the ApplicationData
            // folder plus \.reportDeployer.Net\Sales.xml.
            this.Path = String.Format("{0}\\{1}.xml", this.getFolderPath(), name);

            this._IsSaved = false;
            this.IsNew = true;
        }

        public ReportsListFile(string name, string path)
            : base()
        {
            this.Name = name;
            this.sourceFolder = string.Empty;
            this.TargetFolder = string.Empty;
            this.reportGroups = new Dictionary<string, ReportGroup>();
            // Here the caller's path is used as given, without the configured folder.
            this.Path = path;
            
            this.IsSaved = false;
            this.IsNew = true;
        }

        /// <summary>
        /// Конструктор нового обекта по существующему (копия файла)
        /// </summary>
        /// <param name="name">Наименование нового файла</param>
        /// <param name="oldReportsListFile">Существующий файл</param>
        public ReportsListFile(string name, ReportsListFile oldReportsListFile)
            : base()
        {
            this.Name = name;
            this.reportGroups = new Dictionary<string, ReportGroup>();
            // The same group instances are added, and addReportGroup points each one's reportsList
            // at this new list.
            foreach (ReportGroup reportGroup in oldReportsListFile.reportGroups.Values)
            {
                this.addReportGroup(reportGroup);
            }

            this.reportServer = oldReportsListFile.reportServer;
            this.dataSource = oldReportsListFile.dataSource;
            this.Path = string.Format("{0}\\{1}.xml", this.getFolderPath(), name);
            this.SourceFolder = oldReportsListFile.SourceFolder;
            this.TargetFolder = oldReportsListFile.TargetFolder;
            this.IsSaved = false;
            this.IsNew = true;
        }
        #endregion

        #region Задание и получение св-в объекта
        public string DataSourceName
        {
            get
            {
                // Returns null rather than throwing when no data source is assigned.
                string name = null;
                if (dataSource != null)
                {
                    name = this.dataSource.Name;
                }
                return name;
            }
        }

        public string ReportServerName
        {
            get
            {
                // Same null fallback as DataSourceName, applied to the report server.
                string name = null;
                if (reportServer != null)
                {
                    name = this.reportServer.Name;
                }
                return name;
            }
        }
        #endregion

        #region Управление объектом
        /// <summary>
        /// Добавить родительскую группу отчетов  
        /// </summary>
        public void addReportGroup(ReportGroup reportGroup)
        {
            // A null group is silently ignored.
            if (reportGroup != null)
            {
                // A group whose Name is already present replaces the earlier entry instead of
                // making Dictionary.Add throw.
                if (this.reportGroups.ContainsKey(reportGroup.Name))
                {
                    this.reportGroups[reportGroup.Name] = reportGroup;
                }
                else
                {
                    this.reportGroups.Add(reportGroup.Name, reportGroup);
                }

                reportGroup.reportsList = this;

                // Only a group without its own parent becomes ParentReportGroup; if several such
                // groups are added, the last one wins.
                if (reportGroup.ParentReportGroup == null)
                {
                    this.ParentReportGroup = reportGroup;
                }
            }
        }

        /// <summary>
        /// Очистить список групп отчетов 
        /// </summary>
        public void clearReportGroups()
        {
            // The group objects keep their reportsList reference; only this list forgets them.
            this.ParentReportGroup = null;
            this.reportGroups.Clear();
        }
        #endregion

        #region Вспомогательные методы для объекта

        private string getFolderPath()
        {
            // Получим путь к файлу со списком ресурсов для выкладки из конфигов
            string path = Storage.UserConfig.FolderReportLists;
            // Only an exact empty string falls back to the default, a .reportDeployer.Net folder
            // under the user's ApplicationData.
            if (path == String.Empty)
            {
                // Если нет то задаем по умолчанию
                path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\.reportDeployer.Net";
            }
            return path;
        }
        #endregion
        #region Методы сохранения и удаления
        /// <summary>
        /// Сохранение объекта в файл и конфиг
        /// </summary>
        public override void save()
        {
            // The XML is written before the config, and the flag is set only after both calls
            // return, so an exception leaves IsSaved as it was.
            Util.saveReportsListXML(this);
            Util.saveConfig();
            this.IsSaved = true;
        }

        /// <summary>
        /// Флаг - объект сохранен/изменен
        /// </summary>
        public bool IsSaved
        {
            get
            {
                return this._IsSaved;
            }
            set
            {
                this._IsSaved = value;
                // Setting false clears only the overall flag; the per-field flags and IsNew keep
                // their values.
                if (value)
                {
                    this.IsNameSaved = true;
                    this.IsReportServerSaved = true;
                    this.IsDataSourceSaved = true;
                    this.IsPathSaved = true;
                    this.IsSourceFolderSaved = true;
                    this.IsTargetFolderSaved = true;
                    this.IsNew = false;
                }
            }
        }

        #endregion
    }
}
