/*
 * Provides the data source page of the window: a grid of the configured data sources and a
 * properties panel whose editors show and edit the focused entry. Selecting a grid row runs
 * focusedRowChanged, which copies that DataSource into the editors. User edits come back through
 * field_editValueChanged, which writes into the shared selectedDS, clears per-field saved flags
 * and calls changeFieldsTemplate to set editor borders and enable or disable the save button. The
 * editMod flag, set and cleared by focus events, separates user edits from values loaded by code,
 * and add, duplicate, delete and save change Storage.Config and then refresh the main window views
 * and the report list module's data source combo.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using ReportDeployer.Entities;
using ReportDeployer.Utilites;
using BaseEdit = DevExpress.Xpf.Editors.BaseEdit;
using CheckEdit = DevExpress.Xpf.Editors.CheckEdit;
using ComboBoxEdit = DevExpress.Xpf.Editors.ComboBoxEdit;
using EditValueChangedEventArgs = DevExpress.Xpf.Editors.EditValueChangedEventArgs;
using PasswordBoxEdit = DevExpress.Xpf.Editors.PasswordBoxEdit;
using SelectedItemChangedEventArgs = DevExpress.Xpf.Grid.SelectedItemChangedEventArgs;
using TextEdit = DevExpress.Xpf.Editors.TextEdit;

namespace ReportDeployer.GUI
{
    /// <summary>
    /// Interaction logic for DataSourceModule.xaml
    /// </summary>
    public partial class DataSourceModule : UserControl, IEntitiesModule<Entity>
    {
        /// <summary>
        /// True only while one of the editors has keyboard focus; field_editValueChanged ignores
        /// every change made while it is false, so values written from code when no editor is
        /// focused are not taken as user edits.
        /// </summary>
        private bool editMod;
        private readonly IMainWindow mainWindow;
        /// <summary>
        /// The entry shown in the properties panel; edits are written straight into this object,
        /// and it is null when nothing is selected or right after a delete.
        /// </summary>
        private DataSource selectedDS;

        /// <summary>
        /// The name, server, database and user editors, handed out through getValidateControls; the
        /// password box and the check boxes are not among them.
        /// </summary>
        private readonly BaseEdit[] ValidateControls;

        /// <summary>
        /// Border templates looked up once here; changeFieldsTemplate compares editor borders
        /// against templateError by reference to decide whether saving is allowed.
        /// </summary>
        private readonly ControlTemplate templateNotSaved;
        private readonly ControlTemplate templateError;

        public DataSourceModule(IMainWindow mainWindow)
        {
            InitializeComponent();

            // FindResource throws if a key is absent from the control's resources, so both
            // templates must be defined for the control to be built.
            templateNotSaved = (ControlTemplate) FindResource("notSavedTemplate");
            templateError = (ControlTemplate) FindResource("errorTemplate");

            fillRightPanels();

            // mainWindow is stored before the empty-config branch below, which calls into it.
            this.mainWindow = mainWindow;

            // With no data sources configured, the data source ribbon buttons start disabled and
            // the properties panel starts hidden.
            if (Storage.Config.DataSourcesCount == 0)
            {
                // disableRightPanel also runs changeFieldsTemplate with selectedDS still null,
                // which disables the save button.
                mainWindow.changeStatusRibbonButtonsDS(false);
                disableRightPanel();
            }

            // Built after InitializeComponent, since the named editors exist only once the XAML
            // has loaded.
            ValidateControls = new BaseEdit[] {dataSourceNameText, sqlServerNameText, dbText, userText};
        }

        public BaseEdit[] getValidateControls()
        {
            return ValidateControls;
        }

        public Entity selectedEntity()
        {
            return selectedDS;
        }

        /// <summary>
        /// Adds the four credential retrieval choices once; the Count check keeps a second call
        /// from adding duplicates.
        /// </summary>
        private void fillRightPanels()
        {
            if (credentialRetrievalComboBox.Items.Count == 0)
            {
                credentialRetrievalComboBox.Items.Add("Prompt");
                credentialRetrievalComboBox.Items.Add("Store");
                credentialRetrievalComboBox.Items.Add("Integrated");
                credentialRetrievalComboBox.Items.Add("None");
            }
        }

        /// <summary>
        /// Only the value Store enables the user and password boxes; any other value disables both,
        /// and a null value leaves their state as it is.
        /// </summary>
        private void credentialRetrievalComboBox_check()
        {
            if (credentialRetrievalComboBox.EditValue != null)
            {
                if (credentialRetrievalComboBox.EditValue.ToString().Equals("Store"))
                {
                    passwordText.IsEnabled = true;
                    userText.IsEnabled = true;
                }
                else
                {
                    passwordText.IsEnabled = false;
                    userText.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// IsChecked is a nullable bool, so an indeterminate state counts as unchecked. When
        /// checked, all three credential editors are disabled; when unchecked, the combo is enabled
        /// again and the user and password boxes follow its current value.
        /// </summary>
        private void dsWindowsCreditalsCheck_checkStatus()
        {
            if (dsWindowsCreditalsCheck.IsChecked == true)
            {
                credentialRetrievalComboBox.IsEnabled = false;
                passwordText.IsEnabled = false;
                userText.IsEnabled = false;
            }
            else
            {
                credentialRetrievalComboBox.IsEnabled = true;
                credentialRetrievalComboBox_check();
            }
        }

        /// <summary>
        /// Loads the focused grid row into the panel when Util.checkIsNewEntity allows leaving the
        /// current entry; otherwise the grid is put back on the entry still being edited.
        /// </summary>
        private void focusedRowChanged()
        {
            if (Util.checkIsNewEntity(this))
            {
                selectedDS = (DataSource) gridDataSource.GetFocusedRow();

                if (selectedDS != null)
                {
                    // The named editors may still be null during the control's initialization, so
                    // the panel is only filled once all of them exist.
                    if (dataSourceNameText != null && dsPublishCheck != null && dsOverwriteCheck != null &&
                        dsWindowsCreditalsCheck != null && sqlServerNameText != null && dbText != null &&
                        credentialRetrievalComboBox != null && userText != null && passwordText != null)
                    {
                        dataSourceNameText.EditValue = selectedDS.Name;
                        dsPublishCheck.IsChecked = selectedDS.Publish;
                        dsOverwriteCheck.IsChecked = selectedDS.Overwrite;
                        dsWindowsCreditalsCheck.IsChecked = selectedDS.Credentials.WindowsCredentials;
                        sqlServerNameText.EditValue = selectedDS.SQLServer;
                        dbText.EditValue = selectedDS.Database;
                        credentialRetrievalComboBox.EditValue = selectedDS.CredentialRetrieval;
                        userText.EditValue = selectedDS.Credentials.UserName;
                        passwordText.EditValue = selectedDS.Credentials.Password;

                        // Runs after all values are loaded and the editors are enabled, so the
                        // enabled states match the loaded entry's credential settings.
                        changeControlsStatus(true);
                        dsWindowsCreditalsCheck_checkStatus();

                        propertiesPanel.Visibility = Visibility.Visible;
                    }

                    // Ribbon buttons and borders are updated for any non-null row, even if the
                    // editors were not filled.
                    mainWindow.changeStatusRibbonButtonsDS(true);

                    changeFieldsTemplate();
                }
            }
            else
            {
                // The handler is detached while the old entry is reselected, so that setting
                // SelectedItem does not come back into this method through
                // gridDataSource_SelectedItemChanged.
                gridDataSource.SelectedItemChanged -= gridDataSource_SelectedItemChanged;
                gridDataSource.SelectedItem = selectedDS;
                gridDataSource.SelectedItemChanged += gridDataSource_SelectedItemChanged;
            }
        }

        /// <summary>
        /// Blanks every editor, disables them all, recomputes borders and the save button, and
        /// hides the panel; used when no data sources remain.
        /// </summary>
        private void disableRightPanel()
        {
            dataSourceNameText.EditValue = "";
            dsPublishCheck.IsChecked = false;
            dsOverwriteCheck.IsChecked = false;
            dsWindowsCreditalsCheck.IsChecked = false;
            sqlServerNameText.EditValue = "";
            dbText.EditValue = "";
            // The combo gets an empty string rather than null, so
            // credentialRetrievalComboBox_check, if it runs, takes its non-Store branch.
            credentialRetrievalComboBox.EditValue = "";
            userText.EditValue = "";
            passwordText.EditValue = "";

            changeControlsStatus(false);
            changeFieldsTemplate();

            propertiesPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Sets the same enabled state on all nine editors; callers that need the credential rules
        /// run dsWindowsCreditalsCheck_checkStatus afterwards to narrow it.
        /// </summary>
        private void changeControlsStatus(bool status)
        {
            dataSourceNameText.IsEnabled = status;
            dsPublishCheck.IsEnabled = status;
            dsOverwriteCheck.IsEnabled = status;
            dsWindowsCreditalsCheck.IsEnabled = status;
            sqlServerNameText.IsEnabled = status;
            dbText.IsEnabled = status;
            credentialRetrievalComboBox.IsEnabled = status;
            userText.IsEnabled = status;
            passwordText.IsEnabled = status;
        }

        /// <summary>
        /// Creates an entry with a free default name. If "New Data Source" is taken, the loop tries
        /// "New Data Source1", then "New Data Source2", and so on, keeping the first name not in
        /// the config.
        /// </summary>
        public void add()
        {
            if (Util.checkIsNewEntity(this))
            {
                var name = "New Data Source";
                var i = 1;

                while (Storage.Config.IsExistDataSource(name))
                {
                    name = "New Data Source" + i;
                    i++;
                }

                // New entries start with Store retrieval, so the user and password boxes start
                // enabled, and with publish and overwrite turned on.
                var ds = new DataSource {Name = name, CredentialRetrieval = "Store", Publish = true, Overwrite = true};

                Storage.Config.AddDataSource(ds);

                mainWindow.updateDataSourcesView();

                // Selecting the new item lets the grid's selection handler load it into the panel.
                gridDataSource.SelectedItem = ds;

                changeControlsStatus(true);
                // Focusing the name editor sets editMod, so the next typed value counts as a user
                // edit.
                dataSourceNameText.Focus();
            }
        }

        /// <summary>
        /// Copies the selected entry under a free name made by adding a number to the original
        /// name. For an entry named Sales, "Sales1" is tried first, then "Sales2", "Sales3" and on
        /// until one is free.
        /// </summary>
        public void duplicate()
        {
            if (Util.checkIsNewEntity(this))
            {
                if (selectedDS != null)
                {
                    var name = selectedDS.Name + "1";
                    var i = 1;

                    while (Storage.Config.IsExistDataSource(name))
                    {
                        i++;
                        name = selectedDS.Name + i;
                    }

                    // The copy gets its own Credentials, so editing it leaves the source entry's as
                    // they are.
                    var ds = new DataSource
                                 {
                                     Name = name,
                                     Publish = selectedDS.Publish,
                                     Overwrite = selectedDS.Overwrite,
                                     ConnectionString = selectedDS.ConnectionString,
                                     CredentialRetrieval = selectedDS.CredentialRetrieval,
                                     Credentials = new Credentials
                                                       {
                                                           UserName = selectedDS.Credentials.UserName,
                                                           Password = selectedDS.Credentials.Password,
                                                           Domen = selectedDS.Credentials.Domen,
                                                           WindowsCredentials = selectedDS.Credentials.WindowsCredentials
                                                       }
                                 };

                    // The copy is added to the config here but not written to disk; it is saved
                    // only through save.
                    Storage.Config.AddDataSource(ds);

                    mainWindow.updateDataSourcesView();

                    gridDataSource.SelectedItem = ds;
                }
            }
        }

        /// <summary>
        /// Removes the selected entry by name and writes the config at once; passing false skips
        /// the confirmation box and deletes straight away.
        /// </summary>
        public void delete(bool showMessage = true)
        {
            if (selectedDS != null)
            {
                var messageResult = MessageBoxResult.Yes;

                if (showMessage)
                {
                    messageResult = DXMessageBox.Show("Are you sure you want to delete this data source record?",
                                                      "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question);
                }

                if (messageResult == MessageBoxResult.Yes)
                {
                    Storage.Config.DeleteDataSource(selectedDS.Name);
                    Util.saveConfig();

                    ((ReportListModule)UserControlModules.ReportListModule).updateDataSourceComboBox();
                    mainWindow.updateReportsListFilesView();

                    // selectedDS is cleared before the grid refresh, so if the refresh changes the
                    // focused row, gridDataSource_SelectedItemChanged takes its null branch and
                    // loads the new row.
                    selectedDS = null;

                    mainWindow.updateDataSourcesView();

                    // When the last row is gone, the panel is blanked and hidden and the data
                    // source ribbon buttons are disabled, the same state the constructor sets for
                    // an empty config.
                    if (gridDataSource.TableView.Grid.VisibleRowCount == 0)
                    {
                        disableRightPanel();
                        mainWindow.changeStatusRibbonButtonsDS(false);
                    }
                }
            }
        }

        /// <summary>
        /// Shared handler for every editor's value change. It dispatches on the editor's Name,
        /// writes the new value into selectedDS, clears that field's saved flag and the entry's
        /// overall flag, then recomputes borders.
        /// </summary>
        private void field_editValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var isNull = false;

            if (editMod)
            {
                var textBox = sender as BaseEdit;

                if (selectedDS != null)
                {
                    selectedDS.IsSaved = false;

                    // A null value sends focus back to the editor, and the text cases below then
                    // keep the old stored value while still marking the field unsaved.
                    if ((e.NewValue == null))
                    {
                        isNull = true;
                        textBox.Focus();
                    }

                    switch (textBox.Name)
                    {
                        // A name already in the config disables saving and keeps focus in the
                        // editor; the name is not stored in this case, only marked unsaved.
                        case "dataSourceNameText":
                            if (Storage.Config.IsExistDataSource((string) e.NewValue))
                            {
                                saveButton.IsEnabled = false;
                                textBox.Focus();
                            }

                            selectedDS.IsNameSaved = false;

                            break;

                        case "sqlServerNameText":
                            if (!isNull)
                            {
                                selectedDS.SQLServer = (e.NewValue).ToString();
                                // The grid row is updated by hand so its server column shows the
                                // new value without a refresh; the database case does the same.
                                gridDataSource.SetCellValue(tableViewDataSource.FocusedRowHandle,
                                                            dsServer, selectedDS.SQLServer);
                            }

                            selectedDS.IsSqlServerNameSaved = false;

                            break;

                        case "dbText":
                            if (!isNull)
                            {
                                selectedDS.Database = (e.NewValue).ToString();
                                gridDataSource.SetCellValue(tableViewDataSource.FocusedRowHandle,
                                                            dsDatabase, selectedDS.Database);
                            }

                            selectedDS.IsDBSaved = false;

                            break;

                        case "credentialRetrievalComboBox":
                            if (!isNull)
                            {
                                selectedDS.CredentialRetrieval = (e.NewValue).ToString();
                            }
                            // Runs even when the value is null, so the user and password boxes
                            // always match the combo after a change.
                            credentialRetrievalComboBox_check();

                            selectedDS.IsCredentialRetrievalSaved = false;

                            break;

                        case "userText":
                            if (!isNull)
                            {
                                selectedDS.Credentials.UserName = (e.NewValue).ToString();
                            }

                            selectedDS.IsUserSaved = false;

                            break;

                        case "passwordText":
                            if (!isNull)
                            {
                                selectedDS.Credentials.Password = (e.NewValue).ToString();
                            }

                            selectedDS.IsPasswordSaved = false;

                            break;

                        case "dsPublishCheck":
                            selectedDS.Publish = (bool) e.NewValue;

                            selectedDS.IsPublishSaved = false;

                            break;

                        case "dsOverwriteCheck":
                            selectedDS.Overwrite = (bool) e.NewValue;

                            selectedDS.IsOverwriteSaved = false;

                            break;

                        // Turning Windows credentials on disables the combo and both credential
                        // boxes; turning it off restores them from the combo's value.
                        case "dsWindowsCreditalsCheck":
                            selectedDS.Credentials.WindowsCredentials = (bool) e.NewValue;

                            dsWindowsCreditalsCheck_checkStatus();

                            selectedDS.IsWindowsCreditalsSaved = false;

                            break;
                    }

                    // Borders are recomputed before the rename below, while the typed name is
                    // still compared against the names already in the config.
                    changeFieldsTemplate();

                    // The rename to Storage.Config, the report list refresh and the grid's name
                    // cell happen only for a non-null name that no other entry uses.
                    if ((textBox.Name == "dataSourceNameText") && (!isNull) &&
                        (!Storage.Config.IsExistDataSource((string) e.NewValue)))
                    {
                        Storage.Config.ChangeDataSourceName(selectedDS.Name, (e.NewValue).ToString());

                        ((ReportListModule)UserControlModules.ReportListModule).updateDataSourceComboBox();
                        mainWindow.updateReportsListFilesView();

                        gridDataSource.SetCellValue(tableViewDataSource.FocusedRowHandle, dsName, e.NewValue);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the editors; marks that changes from here on come from the user.
        /// </summary>
        private void field_gotFocus(object sender, RoutedEventArgs e)
        {
            editMod = true;
        }

        /// <summary>
        /// Closing is allowed under the same condition that lets the user leave the current entry.
        /// </summary>
        public bool isCanClose()
        {
            return Util.checkIsNewEntity(this);
        }

        /// <summary>
        /// Acts only when the context menu was opened over a grid cell that belongs to a row.
        /// </summary>
        private void duplicateRowItem_click(object sender, ItemClickEventArgs e)
        {
            var cellInfo = tableViewDataSource.GridMenu.MenuInfo as GridCellMenuInfo;

            if ((cellInfo != null) && (cellInfo.Row != null))
            {
                duplicate();
            }
        }


        /// <summary>
        /// Same cell check as the duplicate item; this path always asks for confirmation.
        /// </summary>
        private void deleteRowItem_click(object sender, ItemClickEventArgs e)
        {
            var cellInfo = tableViewDataSource.GridMenu.MenuInfo as GridCellMenuInfo;

            if ((cellInfo != null) && (cellInfo.Row != null))
            {
                delete();
            }
        }

        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            save();
        }

        /// <summary>
        /// Saving is done by Util.saveSelectedEntity; the report list combo and files view are
        /// refreshed only when it reports success, and that result is returned to the caller.
        /// </summary>
        public bool save()
        {
            var isSave = Util.saveSelectedEntity(this);

            if (isSave)
            {
                ((ReportListModule)UserControlModules.ReportListModule).updateDataSourceComboBox();
                mainWindow.updateReportsListFilesView();
            }

            return isSave;
        }

        /// <summary>
        /// Sets editor borders and the save button from the selected entry's state. New entries get
        /// an error border on each empty or invalid required field, and saving is allowed only when
        /// there are none.
        /// </summary>
        public void changeFieldsTemplate()
        {
            if (selectedDS != null)
            {
                if (selectedDS.IsNew)
                {
                    var hasErrors = false;

                    // The name is invalid when empty or already present in the config.
                    if ((dataSourceNameText.Text == string.Empty) || (Storage.Config.IsExistDataSource(dataSourceNameText.Text)))
                    {
                        dataSourceNameText.BorderTemplate = templateError;
                        hasErrors = true;
                    }
                    else
                    {
                        dataSourceNameText.ClearValue(BaseEdit.BorderTemplateProperty);
                    }

                    if (sqlServerNameText.Text == string.Empty)
                    {
                        sqlServerNameText.BorderTemplate = templateError;
                        hasErrors = true;
                    }
                    else
                    {
                        sqlServerNameText.ClearValue(BaseEdit.BorderTemplateProperty);
                    }

                    if (dbText.Text == string.Empty)
                    {
                        dbText.BorderTemplate = templateError;
                        hasErrors = true;
                    }
                    else
                    {
                        dbText.ClearValue(BaseEdit.BorderTemplateProperty);
                    }
                    // The user box is required only while it is enabled, which is when Store
                    // retrieval is chosen and Windows credentials are off; a disabled box has its
                    // border cleared.
                    if (userText.IsEnabled)
                    {
                        if (userText.Text == string.Empty)
                        {
                            userText.BorderTemplate = templateError;
                            hasErrors = true;
                        }
                        else
                        {
                            userText.ClearValue(BaseEdit.BorderTemplateProperty);
                        }
                    }
                    else
                    {
                        userText.ClearValue(BaseEdit.BorderTemplateProperty);
                    }

                    saveButton.IsEnabled = !hasErrors;
                }
                else
                {
                    // Existing entries with unsaved changes: each field whose saved flag is false
                    // gets the not-saved border, or the error border when a required text is empty
                    // or the name is taken.
                    if (!(selectedDS.IsSaved))
                    {
                        if (!(selectedDS.IsNameSaved))
                        {
                            // For example, renaming an entry to an empty string gives the error
                            // border, while a new unique name gives the not-saved border.
                            dataSourceNameText.BorderTemplate =
                                (dataSourceNameText.Text != string.Empty
                                 && !Storage.Config.IsExistDataSource(dataSourceNameText.Text))
                                    ? templateNotSaved
                                    : templateError;
                        }
                        else
                        {
                            dataSourceNameText.ClearValue(BaseEdit.BorderTemplateProperty);
                        }

                        if (!(selectedDS.IsPublishSaved))
                        {
                            dsPublishCheck.BorderTemplate = templateNotSaved;
                        }
                        else
                        {
                            dsPublishCheck.ClearValue(BaseEdit.BorderTemplateProperty);
                        }

                        if (!(selectedDS.IsOverwriteSaved))
                        {
                            dsOverwriteCheck.BorderTemplate = templateNotSaved;
                        }
                        else
                        {
                            dsOverwriteCheck.ClearValue(BaseEdit.BorderTemplateProperty);
                        }

                        if (!(selectedDS.IsWindowsCreditalsSaved))
                        {
                            dsWindowsCreditalsCheck.BorderTemplate = templateNotSaved;
                        }
                        else
                        {
                            dsWindowsCreditalsCheck.ClearValue(BaseEdit.BorderTemplateProperty);
                        }

                        if (!(selectedDS.IsSqlServerNameSaved))
                        {
                            sqlServerNameText.BorderTemplate =
                                sqlServerNameText.Text != string.Empty ? templateNotSaved : templateError;
                        }
                        else
                        {
                            sqlServerNameText.ClearValue(BaseEdit.BorderTemplateProperty);
                        }

                        if (!(selectedDS.IsDBSaved))
                        {
                            dbText.BorderTemplate = dbText.Text != string.Empty ? templateNotSaved : templateError;
                        }
                        else
                        {
                            dbText.ClearValue(BaseEdit.BorderTemplateProperty);
                        }

                        if (!(selectedDS.IsCredentialRetrievalSaved))
                        {
                            credentialRetrievalComboBox.BorderTemplate = templateNotSaved;
                        }
                        else
                        {
                            credentialRetrievalComboBox.ClearValue(BaseEdit.BorderTemplateProperty);
                        }

                        if (userText.IsEnabled)
                        {
                            if (!(selectedDS.IsUserSaved))
                            {
                                userText.BorderTemplate = (userText.Text != string.Empty) ? templateNotSaved : templateError;
                            }
                            else
                            {
                                userText.ClearValue(BaseEdit.BorderTemplateProperty);
                            }
                        }
                        else
                        {
                            userText.ClearValue(BaseEdit.BorderTemplateProperty);
                        }

                        // The password box never gets the error border; it is only marked
                        // not-saved while enabled.
                        if (passwordText.IsEnabled)
                        {
                            if (!(selectedDS.IsPasswordSaved))
                            {
                                passwordText.BorderTemplate = templateNotSaved;
                            }
                            else
                            {
                                passwordText.ClearValue(BaseEdit.BorderTemplateProperty);
                            }
                        }
                        else
                        {
                            passwordText.ClearValue(BaseEdit.BorderTemplateProperty);
                        }

                        // Saving is enabled unless one of the five text editors shows the error
                        // border.
                        saveButton.IsEnabled = dataSourceNameText.BorderTemplate != templateError &&
                                               sqlServerNameText.BorderTemplate != templateError &&
                                               dbText.BorderTemplate != templateError &&
                                               userText.BorderTemplate != templateError &&
                                               passwordText.BorderTemplate != templateError;
                    }
                    else
                    {
                        // An entry with nothing unsaved shows plain borders and cannot be saved
                        // again.
                        dataSourceNameText.ClearValue(BaseEdit.BorderTemplateProperty);
                        dsPublishCheck.ClearValue(BaseEdit.BorderTemplateProperty);
                        dsOverwriteCheck.ClearValue(BaseEdit.BorderTemplateProperty);
                        dsWindowsCreditalsCheck.ClearValue(BaseEdit.BorderTemplateProperty);
                        sqlServerNameText.ClearValue(BaseEdit.BorderTemplateProperty);
                        dbText.ClearValue(BaseEdit.BorderTemplateProperty);
                        credentialRetrievalComboBox.ClearValue(BaseEdit.BorderTemplateProperty);
                        userText.ClearValue(BaseEdit.BorderTemplateProperty);
                        passwordText.ClearValue(BaseEdit.BorderTemplateProperty);

                        saveButton.IsEnabled = false;
                    }
                }
            }
            else
            {
                // With no selection there is nothing to save.
                saveButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Reloads the panel only when the focused row is another entry, compared by name; when
        /// either side is null the load always runs.
        /// </summary>
        private void gridDataSource_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            var newDS = (DataSource) gridDataSource.GetFocusedRow();

            if ((selectedDS != null) && (newDS != null))
            {
                if (selectedDS.Name != newDS.Name)
                {
                    focusedRowChanged();
                }
            }
            else
            {
                focusedRowChanged();
            }
        }

        /// <summary>
        /// Gives immediate feedback on a key press: new entries drop their border and existing ones
        /// show the not-saved border until field_editValueChanged recomputes it.
        /// </summary>
        private void field_KeyDown(object sender, KeyEventArgs e)
        {
            if (selectedDS.IsNew)
            {
                ((BaseEdit)sender).ClearValue(BaseEdit.BorderTemplateProperty);
            }
            else
            {
                ((BaseEdit) sender).BorderTemplate = templateNotSaved;
            }
        }

        /// <summary>
        /// Ends user edit mode, so later value changes made from code are not recorded as edits.
        /// </summary>
        private void field_LostFocus(object sender, RoutedEventArgs e)
        {
            editMod = false;
        }
    }
}
