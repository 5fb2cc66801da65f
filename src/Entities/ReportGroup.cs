using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace ReportDeployer.Entities
{
    /// <summary>
    /// A node in a report tree; child groups and reports are keyed by name, so names must be unique
    /// among siblings.
    /// </summary>
    public class ReportGroup
    {
        /// <summary>
        /// Имя группы отчетов.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Время в кэше.
        /// </summary>
        public int cacheTime { get; set; }

        //Отчеты
        public Dictionary<String, Report> reports { get; set; }


        /// <summary>
        /// Отметка в дереве объекта (чекбокс).
        /// </summary>
        public bool? Checked { get; set; }

        /// <summary>
        /// Родительская группа отчетов (для иерархии)
        /// </summary>
        public ReportGroup ParentReportGroup { get; set; }

        /// <summary>
        /// Объявление сета дочерних групп отчетов и списка отчетов.
        /// </summary>
        public Dictionary<String, ReportGroup> childReportGroups;
        
        public ReportGroup()
        {
            reports = new Dictionary<String, Report>();
            childReportGroups = new Dictionary<String, ReportGroup>();
            // New groups start checked, so they are deployed unless unchecked.
            Checked = true;
        }

        /// <summary>
        /// Целевая папка на сервере, куда будут разворачиваться отчеты  для данной группы отчетов.
        /// </summary>
        public string TargetFolder
        {
            get
            {
                string targetFolder = null;
                if (ParentReportGroup == null)
                {
                    // A root folder of "\\" maps to an empty string, so child paths build as
                    // "\\Child" and not "\\\\Child".
                    if (reportsList.TargetFolder != "\\")
                    {
                        targetFolder = reportsList.TargetFolder;
                    }
                    else
                    {
                        targetFolder = "";
                    }
                }
                else
                {
                    // Built recursively from the root. With the list folder "Sales" this gives
                    // "Sales\\A\\B" for group B under A. A root group needs reportsList set, or
                    // this throws.
                    targetFolder = string.Format("{0}\\{1}", ParentReportGroup.TargetFolder, Name);
                }

                return targetFolder;
            }
        }

        /// <summary>
        /// Ссылка на list.
        /// </summary>
        /// <remarks>
        /// this.Parent.Parent.Parent...Owner
        /// </remarks>
        public ReportsListFile reportsList
        { get; set; }

     
        /// <summary>
        /// Получение Report server.
        /// </summary>
        /// <returns>Report server</returns>
        public String getReportServer()
        {
            return reportsList.reportServer.Name;
        }

        /// <summary>
        /// Получения набора имен отчетов в groupe.
        /// </summary>
        /// <returns>набор имен отчетов</returns>
        public ISet<String> getReportsNames()
        {
            return new HashSet<String>(reports.Keys);
        }

        /// <summary>
        /// Добавление отчета в group.
        /// </summary>
        /// <param name="reportName">Имя отчета</param>
        /// <param name="reportPath">Путь отчета</param>
        public void addReport(String reportName, String reportPath)
        {
            Report report = new Report(reportName, reportPath);
            
            // Dictionary.Add throws ArgumentException on a duplicate report name in the same
            // group.
            reports.Add(reportName, report);
        }

        /// <summary>
        /// Добавление дочерней группы отчетов.
        /// </summary>
        /// <param name="name">имя дочерней группы отчетов</param>
        public void addChildReportGroup(ReportGroup reportGroup)
        {
            if (reportGroup != null)
            {
                // Throws on a duplicate child name; the parent link is set only after a successful
                // add.
                childReportGroups.Add(reportGroup.Name, reportGroup);
                reportGroup.ParentReportGroup = this;
            }
        }

        /// <summary>
        /// Получение не типизированного списка дочерних группы отчетов.
        /// </summary>
        /// <returns>childReportGroups</returns>
        public IList<ReportGroup> getChildReportGroups()
        {
            return childReportGroups.Values.ToList();
        }

        /// <summary>
        /// Получение не типизированного списка отчетов.
        /// </summary>
        /// <returns>list</returns>
        public IList<Report> geReports()
        {
            return reports.Values.ToList();
        }

        /// <summary>
        /// Проверка необходимости разврнутия.
        /// </summary>
        /// <returns></returns>
        public bool isNeedDeploy()
        {
            // Groups with no reports of their own return false even when children have reports. A
            // null Checked (indeterminate) still counts as needing deployment.
            bool isNeedDeploy = true;

            if (reports.Count == 0)
            {
                isNeedDeploy = false;
            }
            else if (Checked == false)
            {
                isNeedDeploy = false;
            }

            return isNeedDeploy;
        }
    }
}
