using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Ribbon;
using ReportDeployer.Entities;
using ReportDeployer.Utilites;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ReportDeployer.GUI
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXRibbonWindow, IMainWindow
    {
        /// <summary>
        /// Holds the page modules; built only after InitializeComponent, because it needs the
        /// window's named parts.
        /// </summary>
        private UserControlModules userControlModules;
        /// <summary>
        /// When false, the next SelectedPageChanged is a programmatic rollback to the previous page
        /// and must not switch modules again.
        /// </summary>
        private bool isRibbonPageCanChange;
        private Storage storage = new Storage();
        public MainWindow()
        {
            try
            {
                // Must be true before any page change fires, or the first real switch would be
                // swallowed as a rollback.
                isRibbonPageCanChange = true;
                
                //Проверка наличия и доступности файла пользовательских настроек
                string userConfigMessage = Util.loadUserConfig();

                //Вывод в окно deploy Log информации
                if (!String.IsNullOrEmpty(userConfigMessage))
                {
                    // A non-empty message means the user config could not be loaded; it is logged
                    // even when the settings dialog follows.
                    DeployLogger.Log(userConfigMessage);

                    //Вызов окна настроек при отсутствии файла пользовательских настроек
                    if (!System.IO.File.Exists(Storage.XMLUserConfigFilePath))
                    {
                        // With no user config file present, the settings dialog is shown modally
                        // so a config exists before the theme is applied below.
                        SettingsModule settingsModule = new SettingsModule();
                        // The dialog gets an owner only when the main window is active; otherwise
                        // it opens without one.
                        if (System.Windows.Application.Current.MainWindow.IsActive)
                        {
                            settingsModule.Owner = System.Windows.Application.Current.MainWindow;
                        }
                        settingsModule.ShowDialog();
                    }
                }

                //Применение темы оформления
                DevExpress.Xpf.Core.ThemeManager.ApplicationThemeName = Storage.UserConfig.GUITheme;

                //Проверка наличия и доступности файла конфигураций статического хранилища
                string configMessage = Util.loadConfig();
                // Config load problems are only logged; startup goes on with whatever
                // Storage.Config already holds.
                if (!String.IsNullOrEmpty(configMessage))
                {
                    DeployLogger.Log(configMessage);
                }

                // Named elements such as contentArea and the ribbon pages are null until this
                // call, so module setup must come after it.
                InitializeComponent();

                //Инициализация и привязка страниц для переключения вкладок ribbon
                userControlModules = new UserControlModules(this);
                // oldPage is null here, so if the current module refuses to close there is no page
                // to roll back to.
                switchEntityModule(UserControlModules.ReportListModule, null);

                //Деактивирование кнопок
                changeStatusRibbonButtonsRL(false);
                // The delete and duplicate buttons start disabled until a row is selected on the
                // matching page.
                changeStatusRibbonButtonsRS(false);
                changeStatusRibbonButtonsDS(false);
            }
            catch (Exception e)
            {
                // Any startup failure is logged rather than rethrown, so the window may open
                // partly initialised.
                DeployLogger.Log(e.ToString());
            }
        }

        //Инициализация и привязка страниц для переключения вкладок ribbon
        private void ribbonControl_SelectedPageChanged(object sender, DevExpress.Xpf.Ribbon.RibbonPropertyChangedEventArgs e)
        {
            // A false flag marks the event raised by switchEntityModule's own rollback; it is
            // consumed once and the flag is reset below.
            if (isRibbonPageCanChange)
            {
                // The event can fire during InitializeComponent before all named pages are
                // assigned; those early calls are ignored.
                if ((rsPage != null) && (rlPage != null) && (dsPage != null))
                {
                    // Cases match the x:Name values in MainWindow.xaml, so renaming a page there
                    // silently drops it into default.
                    switch (((RibbonPage)e.NewValue).Name)
                    {
                        case "rsPage":
                            {
                                switchEntityModule(UserControlModules.ReportServerModule, (RibbonPage)e.OldValue);
                                break;
                            }
                        case "rlPage":
                            {
                                switchEntityModule(UserControlModules.ReportListModule, (RibbonPage)e.OldValue);
                               break;
                            }
                        case "dsPage":
                            {
                                switchEntityModule(UserControlModules.DataSourceModule, (RibbonPage)e.OldValue);
                               break;
                            }
                        case "deployPage":
                            {
                                ((DeployReportsModule)UserControlModules.DeployReportsModule).fillReportListComboBox();
                                // The combo box is refilled first so report lists added since the
                                // last visit appear.
                                switchEntityModule(UserControlModules.DeployReportsModule, (RibbonPage)e.OldValue);
                                break;
                            }
                        default:
                            break;
                    }
                }
            }
            else
            {
                // Re-arms normal switching after one suppressed rollback event.
                isRibbonPageCanChange = true;
            }
        }

        // Переключение страниц при нажатии ribbon
        private void switchEntityModule(UserControl module, RibbonPage oldPage)
        {
            // The current module may veto leaving, for example over unsaved edits.
            if (UserControlModules.CurrentModule.isCanClose())
            {
                contentArea.Content = module;
                // The cast requires every module in UserControlModules to implement
                // IEntitiesModule<Entity>.
                UserControlModules.CurrentModule = (IEntitiesModule<Entities.Entity>)module;
            }
            else
            {
                if (oldPage != null)
                {
                    // Setting SelectedPage raises SelectedPageChanged again; the flag makes that
                    // event only reset itself instead of switching.
                    isRibbonPageCanChange = false;
                    ribbonControl.SelectedPage = oldPage;
                }
            }
        }

        //Обработка события бара Дублировать
        private void duplicateButton_click(object sender, ItemClickEventArgs e)
        {
            UserControlModules.CurrentModule.duplicate();
        }

        //Обработка события бара Открыть список отчетов
        private void openReportListButton_click(object sender, ItemClickEventArgs e)
        {
            //создаем диалог открытия
            System.Windows.Forms.OpenFileDialog open = new System.Windows.Forms.OpenFileDialog();
            //расширение выгружаемого файла
            open.DefaultExt = ".xml";
            //расширение формата выгружаемых файлов
            open.Filter = "Reports list files (.xml)|*.xml";
            //открываем диалог выбора файла
            System.Windows.Forms.DialogResult result = open.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string path = open.FileName;
                // Strips the extension to get the list name, e.g. "Sales.XML" gives "Sales". The
                // filter allows only *.xml, so the index is found.
                string name = open.SafeFileName.Substring(0, open.SafeFileName.LastIndexOf(".xml", StringComparison.OrdinalIgnoreCase));

                ReportsListFile newReportsListFile = new ReportsListFile(name, path);
                // The list is added to config before its contents are loaded, then config is
                // saved, so the new entry persists even if loading reports problems.
                Storage.Config.AddReportsListFile(newReportsListFile);

                Util.loadReportsListFileFromXML(newReportsListFile);

                Util.saveConfig();

                viewModel.updateReportsListFilesView();
            }
        }

        //Обработка события бара Развернуть
        private void deployReportListButton_click(object sender, ItemClickEventArgs e)
        {
            deploy();
        }

        public void deploy()
        {
            // Uses the focused row of the report list grid; with nothing focused, deploy does
            // nothing.
            ReportsListFile rlFile = (ReportsListFile)((ReportListModule)UserControlModules.ReportListModule).gridReportList.GetFocusedRow();
            if (rlFile != null)
            {
                ((DeployReportsModule)UserControlModules.DeployReportsModule).fillReportListComboBox();
                ((DeployReportsModule)UserControlModules.DeployReportsModule).setReportsListFile(rlFile);

                ((DeployReportsModule)UserControlModules.DeployReportsModule).outputBox.Text = String.Empty;
                // The page has not changed yet, so there is nothing to roll back to if the current
                // module refuses to close.
                switchEntityModule(UserControlModules.DeployReportsModule, null);
                // Only once the switch went through: setting the page raises SelectedPageChanged,
                // which refills the combo box and switches to the same module again.
                if (contentArea.Content == UserControlModules.DeployReportsModule)
                {
                    ribbonControl.SelectedPage = deployPage;
                }
            }
        }

        //Функция для деактивации кнопок на странице Report list
        public void changeStatusRibbonButtonsRL(bool status)
        {
            deleteReportListButton.IsEnabled = status;
            duplicateReportListButton.IsEnabled = status;
            deployReportListButton.IsEnabled = status;
        }

        //Функция для деактивации кнопок на странице Report server
        public void changeStatusRibbonButtonsRS(bool status)
        {
            deleteReportServerButton.IsEnabled = status;
        }

        //Функция для деактивации кнопок на странице Data sources
        public void changeStatusRibbonButtonsDS(bool status)
        {
            deleteDataSourceButton.IsEnabled = status;
            duplicateDataSourceButton.IsEnabled = status;
        }

        //Событие выхода из приложения
        private void exitButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        //Вызов окна настроек
        private void settingsButton_click(object sender, ItemClickEventArgs e)
        {
            SettingsModule settingsModule = new SettingsModule();
            settingsModule.Owner = System.Windows.Application.Current.MainWindow;
            settingsModule.ShowDialog();
        }

        //Обработка событий удаления ReportList, ReportServer, DataSource 
        private void deleteButton_click(object sender, ItemClickEventArgs e)
        {
            // true is passed to the module's delete; the same handler serves all three pages
            // through CurrentModule.
            UserControlModules.CurrentModule.delete(true);
        }

        //Обработка событий добавления ReportList, ReportServer, DataSource 
        private void addButton_click(object sender, ItemClickEventArgs e)
        {
            UserControlModules.CurrentModule.add();
        }

        //Обновление view Report list
        public void updateReportsListFilesView()
        {
            viewModel.updateReportsListFilesView();
        }

        //Обновление view Report server
        public void updateReportServersView()
        {
            viewModel.updateReportServersView();
        }

        //Обновление view Data sources
        public void updateDataSourcesView()
        {
            viewModel.updateDataSourcesView();
        }

        //Обработка события бара Об оргинизации
        private void aboutButton_click(object sender, ItemClickEventArgs e)
        {
            popupAbout.IsOpen = true;
        }

        //Обработка события бара Помощь
        private void helpButton_click(object sender, ItemClickEventArgs e)
        {
            //Переход на сайт за справкой к пользователю
            System.Diagnostics.Process.Start("http://www.help-site.example/ReportDeployerHelp/HTML/index.html");
        }

        //Обработка события бара Разверунуть на вкладке Delpoy Reports
        private void startDeployButton_click(object sender, ItemClickEventArgs e)
        {
            ((DeployReportsModule)UserControlModules.DeployReportsModule).startDeploy();
        }

        //Обработка события бара Отменить на вкладке Delpoy Reports
        private void stopDeployButton_click(object sender, ItemClickEventArgs e)
        {
            ((DeployReportsModule)UserControlModules.DeployReportsModule).stopDeploy();
        }
    }
}
