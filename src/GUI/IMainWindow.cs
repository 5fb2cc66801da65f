using ReportDeployer.Entities;
using DevExpress.Xpf.Bars;

namespace ReportDeployer.GUI
{
    /// <summary>
    /// Callbacks that modules use to refresh the main window.
    /// </summary>
    public interface IMainWindow
    {
        /// <summary>
        /// Enable or disable the ribbon buttons for report lists (RL), report servers (RS) and data
        /// sources (DS).
        /// </summary>
        void changeStatusRibbonButtonsRL(bool status);

        void changeStatusRibbonButtonsRS(bool status);

        void changeStatusRibbonButtonsDS(bool status);

        /// <summary>
        /// Обновить список файлов со списками ресурсов для выкладки
        /// </summary>
        void updateReportsListFilesView();

        void updateReportServersView();

        void updateDataSourcesView();
    }
}
