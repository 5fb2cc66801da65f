/*
 * Exposes the report list files, report servers and data sources held in Storage.Config as WPF
 * collection views for data binding. Each getter copies the current config items into a new list
 * and wraps it in a new ListCollectionView on every read. The update methods raise PropertyChanged
 * with the matching property name so bound controls re-read the getter and show the current
 * config.
 */
using ReportDeployer.Entities;
using ReportDeployer.Utilites;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ReportDeployer.GUI
{
    public class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when a handler is attached, and info must match a property name
        /// exactly for a binding to refresh.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #region ICollectionView
        public ICollectionView ReportsListFilesView
        {
            get
            {
                // A new view is built on each read, so sorting, filtering or current-item state
                // set on an earlier view is not carried over after an update.
                var reportsListFiles = new List<ReportsListFile>();
                reportsListFiles.AddRange(Storage.Config.GetReportsListFiles());
                return new System.Windows.Data.ListCollectionView(reportsListFiles);
            }
        }

        public ICollectionView ReportServersView
        {
            get
            {
                var reportServers = new List<ReportServer>();
                reportServers.AddRange(Storage.Config.GetReportServers());
                return new System.Windows.Data.ListCollectionView(reportServers);
            }
        }

        public ICollectionView DataSourcesView
        {
            get
            {
                var dataSources = new List<DataSource>();
                dataSources.AddRange(Storage.Config.GetDataSources());
                return new System.Windows.Data.ListCollectionView(dataSources);
            }
        }
        #endregion

        #region begin Update-methods for ICollectionView
        /// <summary>
        /// Call this after the config's report list files change.
        /// </summary>
        public void updateReportsListFilesView()
        {
            NotifyPropertyChanged("ReportsListFilesView");
        }

        public void updateReportServersView()
        {
            NotifyPropertyChanged("ReportServersView");
        }

        public void updateDataSourcesView()
        {
            NotifyPropertyChanged("DataSourcesView");
        }
        #endregion
    }
}
