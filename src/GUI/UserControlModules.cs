/*
 * Static registry that lazily creates each main-window module once and returns the same instance
 * on every later request, plus the previous and current module slots. The constructor stores the
 * main window in a static field that every module receives when first built, so it has to run
 * before any module property is read.
 */
using System.Windows.Controls;
using ReportDeployer.Utilites;

namespace ReportDeployer.GUI
{
    public class UserControlModules
    {
        private static UserControl deployReportsModule;
        private static UserControl reportListModule;
        private static UserControl reportServerModule;
        private static UserControl dataSourceModule;
        private static UserControl previousModule;
        private static IEntitiesModule<Entities.Entity> currentModule;
        private static IMainWindow mainWindow;

        public UserControlModules(IMainWindow mainWindow)
        {
            // A later instance replaces this window, but modules already created keep the one they
            // were built with.
            UserControlModules.mainWindow = mainWindow;
        }

        public static UserControl ReportListModule
        {
            get
            {
                // The control is built on first read and cached; later reads return that same
                // control.
                if (reportListModule == null)
                {
                    reportListModule = new ReportListModule(mainWindow);
                }
                return reportListModule;
            }
        }

        public static UserControl ReportServerModule
        {
            get
            {
                if (reportServerModule == null)
                {
                    reportServerModule = new ReportServerModule(mainWindow);
                }
                return reportServerModule;
            }
        }


        public static UserControl DataSourceModule
        {
            get
            {
                if (dataSourceModule == null)
                {
                    dataSourceModule = new DataSourceModule(mainWindow);
                }
                return dataSourceModule;
            }
        }

        public static UserControl DeployReportsModule
        {
            get
            {
                if (deployReportsModule == null)
                {
                    deployReportsModule = new DeployReportsModule(mainWindow);
                }
                return deployReportsModule;
            }
        }

        public static UserControl PreviousModule
        {
            get
            {
                // With nothing set, the report list module serves as the previous module and is
                // stored as such.
                if (previousModule == null)
                {
                    previousModule = ReportListModule;
                }
                return previousModule;
            }
            set
            {
                previousModule = value;
            }
        }

        public static IEntitiesModule<Entities.Entity> CurrentModule
        {
            get
            {
                if (currentModule == null)
                {
                    // The default is the report list module, which must implement
                    // IEntitiesModule<Entity> for this cast to succeed.
                    currentModule = (IEntitiesModule<Entities.Entity>)ReportListModule;
                }
                return currentModule;
            }
            set
            {
                currentModule = value;
            }
        }
    }
}
