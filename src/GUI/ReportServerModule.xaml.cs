/*
 * Edits the configured report servers: a grid lists them and a properties panel shows the focused
 * one, where its name, protocol, host, path, data source target and timeout can be changed.
 * Choosing a row copies that server's values into the fields. Each change made in a focused field
 * is written straight into the ReportServer object and its grid cell, and it clears that field's
 * saved flag. The field borders are then redrawn, and they also decide whether Save is enabled.
 * Renames go to Storage.Config at once, while saving the whole entity is left to
 * Util.saveSelectedEntity. Adding a server, moving to another row and closing go ahead only when
 * Util.checkIsNewEntity(this) returns true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using ReportDeployer.Entities;
using ReportDeployer.Utilites;
using BaseEdit = DevExpress.Xpf.Editors.BaseEdit;
using EditValueChangedEventArgs = DevExpress.Xpf.Editors.EditValueChangedEventArgs;
using SelectedItemChangedEventArgs = DevExpress.Xpf.Grid.SelectedItemChangedEventArgs;

namespace ReportDeployer.GUI
{
    /// <summary>
    /// Interaction logic for ReportServerModule.xaml
    /// </summary>
    public partial class ReportServerModule : UserControl, IEntitiesModule<Entity>
    {
        /// <summary>
        /// Set by field_gotFocus and cleared by field_LostFocus; field_editValueChanged reads it.
        /// </summary>
        private bool editMod;
        private readonly IMainWindow mainWindow;
        /// <summary>
        /// The server shown in the panel, and the object that every edit writes into; it is null
        /// before a row is loaded and after a delete. isNameTaken compares it by reference with
        /// what Storage.Config returns.
        /// </summary>
        private ReportServer selectedRS;

        /// <summary>
        /// The fields handed out by getValidateControls; protocolComboBox and dataSourceTargetText
        /// are not among them.
        /// </summary>
        private readonly BaseEdit[] ValidateControls;

        /// <summary>
        /// changeFieldsTemplate enables Save by comparing each field's BorderTemplate with
        /// templateError by reference, so the same instances must be assigned every time.
        /// </summary>
        private readonly ControlTemplate templateNotSaved;
        private readonly ControlTemplate templateError;

        public ReportServerModule(IMainWindow mainWindow)
        {
            InitializeComponent();

            // FindResource runs after InitializeComponent, which loads the XAML resources, and it
            // throws when a key is missing.
            templateNotSaved = (ControlTemplate) FindResource("notSavedTemplate");
            templateError = (ControlTemplate) FindResource("errorTemplate");

            fillRightPanels();

            // Assigned before the check below, which calls the main window.
            this.mainWindow = mainWindow;

            // With no report servers configured, the report server ribbon buttons start disabled
            // and the properties panel starts hidden.
            if (Storage.Config.ReportServersCount == 0)
            {
                mainWindow.changeStatusRibbonButtonsRS(false);
                disableRightPanel();
            }

            ValidateControls = new BaseEdit[] {reportServerNameText, hostText, pathText, timeoutText};
        }

        public BaseEdit[] getValidateControls()
        {
            return ValidateControls;
        }

        public Entity selectedEntity()
        {
            return selectedRS;
        }

        private void fillRightPanels()
        {
            // The count check keeps a second call from adding "http" and "https" twice.
            if (protocolComboBox.Items.Count == 0)
            {
                protocolComboBox.Items.Add("http");
                protocolComboBox.Items.Add("https");
            }
        }

        /// <summary>
        /// A name is taken when another report server holds it; the selected server's own name is
        /// free for it.
        /// </summary>
        private bool isNameTaken(string name)
        {
            ReportServer reportServer = Storage.Config.GetReportServer(name);
            return reportServer != null && reportServer != selectedRS;
        }

        private void focusedRowChanged()
        {
            if (Util.checkIsNewEntity(this))
            {
                // GetFocusedRow gives null when no row is focused; the panel is then left as it
                // was.
                selectedRS = (ReportServer) gridReportServer.GetFocusedRow();

                if (selectedRS != null)
                {
                    reportServerNameText.EditValue = selectedRS.Name;
                    protocolComboBox.EditValue = selectedRS.Protocol;
                    hostText.EditValue = selectedRS.Host;
                    pathText.EditValue = selectedRS.Path;
                    dataSourceTargetText.EditValue = selectedRS.DataSourceTarget;
                    // The timeout is shown as text because isTimeoutValid parses timeoutText.Text.
                    timeoutText.EditValue = selectedRS.Timeout.ToString();

                    propertiesPanel.Visibility = Visibility.Visible;

                    mainWindow.changeStatusRibbonButtonsRS(true);

                    // The fields are enabled and filled before changeFieldsTemplate runs, because
                    // it checks their Text values.
                    changeControlsStatus(true);
                    changeFieldsTemplate();
                }
            }
            else
            {
                // The current entity cannot be left yet, so the grid selection goes back to it.
                gridReportServer.SelectedItemChanged -= gridReportServer_SelectedItemChanged;
                // The handler is taken off while SelectedItem is set back, so this reset does not
                // call focusedRowChanged again.
                gridReportServer.SelectedItem = selectedRS;
                gridReportServer.SelectedItemChanged += gridReportServer_SelectedItemChanged;
            }
        }

        private void disableRightPanel()
        {
            // Empty strings are used, not null.
            reportServerNameText.EditValue = "";
            protocolComboBox.EditValue = "";
            hostText.EditValue = "";
            pathText.EditValue = "";
            dataSourceTargetText.EditValue = "";
            timeoutText.EditValue = "";

            changeControlsStatus(false);
            // This runs after selectedRS has been cleared or before it is set, so
            // changeFieldsTemplate only disables Save here.
            changeFieldsTemplate();

            propertiesPanel.Visibility = Visibility.Collapsed;
        }

        private void changeControlsStatus(bool status)
        {
            reportServerNameText.IsEnabled = status;
            protocolComboBox.IsEnabled = status;
            hostText.IsEnabled = status;
            pathText.IsEnabled = status;
            dataSourceTargetText.IsEnabled = status;
            timeoutText.IsEnabled = status;
        }

        public void add()
        {
            if (Util.checkIsNewEntity(this))
            {
                // Names run "New Report Server", then "New Report Server 1", "New Report Server 2",
                // … until one is free.
                var name = "New Report Server";
                // For example, if "New Report Server" and "New Report Server 1" already exist, the
                // loop runs twice and ends at "New Report Server 2".
                var i = 0;

                while (Storage.Config.IsExistReportServer(name))
                {
                    i++;
                    name = "New Report Server " + i;
                }

                // The configuration writes these fields as attributes, so none of them is left null.
                var rs = new ReportServer
                             {
                                 Name = name,
                                 Protocol = "http",
                                 Host = string.Empty,
                                 Path = string.Empty,
                                 DataSourceTarget = string.Empty
                             };

                // The server is added to Storage.Config without writing the configuration, whereas
                // delete calls Util.saveConfig.
                Storage.Config.AddReportServer(rs);

                // The views are refreshed first so that the new object is in the grid before it is
                // selected.
                mainWindow.updateReportServersView();

                // Setting SelectedItem raises SelectedItemChanged, which loads the new server into
                // the panel through focusedRowChanged.
                gridReportServer.SelectedItem = rs;

                // The fields are enabled again here even if the panel was disabled because the
                // list had been empty.
                changeControlsStatus(true);
                // Focusing the name field fires field_gotFocus, which sets editMod, so the typed
                // name counts as an edit.
                reportServerNameText.Focus();
            }
        }

        /// <summary>
        /// The ribbon's report server page offers no Duplicate.
        /// </summary>
        public void duplicate()
        {
        }

        public void delete(bool showMessage = true)
        {
            if (selectedRS != null)
            {
                // The answer starts as Yes, so delete(false) removes the server without asking.
                var messageResult = MessageBoxResult.Yes;

                if (showMessage)
                {
                    messageResult = DXMessageBox.Show("Are you sure you want to delete this report server record?",
                                                      "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question);
                }

                if (messageResult == MessageBoxResult.Yes)
                {
                    // The server is removed by its current name and the configuration is written
                    // straight away.
                    Storage.Config.DeleteReportServer(selectedRS.Name);
                    Util.saveConfig();

                    ((ReportListModule)UserControlModules.ReportListModule).updateReportServerComboBox();
                    mainWindow.updateReportsListFilesView();

                    // selectedRS is cleared before the views are refreshed. If the refresh raises
                    // SelectedItemChanged, the handler then takes its null branch and loads
                    // whichever row is focused.
                    selectedRS = null;

                    mainWindow.updateReportServersView();

                    // Once the last server is gone, the module returns to the state the
                    // constructor sets up for an empty configuration.
                    if (gridReportServer.VisibleRowCount == 0)
                    {
                        disableRightPanel();
                        mainWindow.changeStatusRibbonButtonsRS(false);
                    }
                }
            }
        }

        private void field_editValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var isNull = false;

            // editMod is only true while a field has keyboard focus, so values loaded by code are
            // not taken as edits.
            if (editMod)
            {
                var textBox = sender as BaseEdit;

                if (selectedRS != null)
                {
                    // Any change, even to null, marks the whole entity as unsaved.
                    selectedRS.IsSaved = false;

                    // On a null value the field is focused again and the model keeps its old
                    // value, but the field's saved flag is still cleared below.
                    if (e.NewValue == null)
                    {
                        isNull = true;
                        textBox.Focus();
                    }

                    switch (textBox.Name)
                    {
                        case "reportServerNameText":
                            // A name that another server holds disables Save and keeps the focus
                            // on the field; the name reaches Storage.Config only when it is free
                            // (see below).
                            if (isNameTaken((string) e.NewValue))
                            {
                                saveButton.IsEnabled = false;
                                textBox.Focus();
                            }

                            selectedRS.IsNameSaved = false;

                            break;

                        case "protocolComboBox":
                            if (!isNull)
                            {
                                selectedRS.Protocol = (e.NewValue).ToString();
                                // Writing into the focused row's cell updates the grid without
                                // reloading it.
                                gridReportServer.SetCellValue(tableViewReportServer.FocusedRowHandle, rsProtocol, selectedRS.Protocol);
                            }

                            selectedRS.IsProtocolSaved = false;

                            break;

                        case "hostText":
                            if (!isNull)
                            {
                                selectedRS.Host = (e.NewValue).ToString();
                                gridReportServer.SetCellValue(tableViewReportServer.FocusedRowHandle, rsHost, selectedRS.Host);
                            }

                            selectedRS.IsHostSaved = false;

                            break;

                        case "pathText":
                            if (!isNull)
                            {
                                selectedRS.Path = (e.NewValue).ToString();
                                gridReportServer.SetCellValue(tableViewReportServer.FocusedRowHandle, rsPath, selectedRS.Path);
                            }

                            selectedRS.IsPathSaved = false;

                            break;

                        case "dataSourceTargetText":
                            if (!isNull)
                            {
                                selectedRS.DataSourceTarget = (e.NewValue).ToString();
                                gridReportServer.SetCellValue(tableViewReportServer.FocusedRowHandle, rsDataSourceTarget, selectedRS.DataSourceTarget);
                            }

                            selectedRS.IsDataSourceTargetSaved = false;

                            break;

                        case "timeoutText":
                            // A value that is not a whole number is left off the server and marked
                            // as an error.
                            int timeout;
                            // For example, "30" stores 30, while "3a" leaves Timeout unchanged;
                            // the flag is still cleared, so isTimeoutValid marks the field as an
                            // error.
                            if (!isNull && int.TryParse((e.NewValue).ToString(), out timeout))
                            {
                                selectedRS.Timeout = timeout;
                                gridReportServer.SetCellValue(tableViewReportServer.FocusedRowHandle, rsTimeout, selectedRS.Timeout);
                            }

                            selectedRS.IsTimeoutSaved = false;

                            break;
                    }

                    // The borders are redrawn after the flag changes and before the rename, so
                    // Save reflects this edit.
                    changeFieldsTemplate();

                    // selectedRS.Name is not assigned here. The rename goes through
                    // Storage.Config, keyed by the current name, and the grid's name cell is
                    // updated last. A name equal to the server's own name counts as free.
                    if ((textBox.Name == "reportServerNameText") && (!isNull) && (!isNameTaken((string) e.NewValue)))
                    {
                        Storage.Config.ChangeReporServerName(selectedRS.Name, (e.NewValue).ToString());

                        ((ReportListModule)UserControlModules.ReportListModule).updateReportServerComboBox();
                        mainWindow.updateReportsListFilesView();

                        gridReportServer.SetCellValue(tableViewReportServer.FocusedRowHandle, rsName, e.NewValue);
                    }
                }
            }
        }

        private void field_gotFocus(object sender, RoutedEventArgs e)
        {
            // Edits count from the moment a field gets focus.
            editMod = true;
        }

        public bool isCanClose()
        {
            // The module may close only when Util.checkIsNewEntity allows it.
            return Util.checkIsNewEntity(this);
        }

        private void deleteRowItem_click(object sender, ItemClickEventArgs e)
        {
            // MenuInfo is a GridCellMenuInfo only when the menu was opened on a cell. That row
            // only decides whether delete runs, and delete acts on selectedRS.
            var cellInfo = tableViewReportServer.GridMenu.MenuInfo as GridCellMenuInfo;

            if ((cellInfo != null) && (cellInfo.Row != null))
            {
                delete();
            }
        }

        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            save();
        }

        public bool save()
        {
            // The other modules are refreshed only when Util.saveSelectedEntity reports success.
            var isSave = Util.saveSelectedEntity(this);

            if (isSave)
            {
                ((ReportListModule)UserControlModules.ReportListModule).updateReportServerComboBox();
                mainWindow.updateReportsListFilesView();
            }

            return isSave;
        }

        private bool isTimeoutValid()
        {
            int timeout;
            // The check uses Text, not EditValue. " 15" parses, while "", "1.5" and a number
            // beyond int's range fail.
            return int.TryParse(timeoutText.Text, out timeout);
        }

        /// <summary>
        /// New entities are validated in full: the name must be non-empty and free, the host and
        /// path non-empty and the timeout a whole number. Saved entities mark only the fields whose
        /// per-field saved flag is false, as not saved or, when invalid, as an error.
        /// </summary>
        public void changeFieldsTemplate()
        {
            if (selectedRS != null)
            {
                if (selectedRS.IsNew)
                {
                    // A new entity passes a saved flag of false and no template, so its valid
                    // fields get the default border and its invalid fields get the error border.
                    // Protocol and data source target are not checked.
                    setFieldTemplate(reportServerNameText, false,
                                     reportServerNameText.Text != string.Empty && !isNameTaken(reportServerNameText.Text), null);
                    setFieldTemplate(hostText, false, hostText.Text != string.Empty, null);
                    setFieldTemplate(pathText, false, pathText.Text != string.Empty, null);
                    setFieldTemplate(timeoutText, false, isTimeoutValid(), null);
                }
                else
                {
                    setFieldTemplate(reportServerNameText, selectedRS.IsNameSaved,
                                     reportServerNameText.Text != string.Empty && !isNameTaken(reportServerNameText.Text), templateNotSaved);
                    // Protocol and data source target always count as valid, so they can show only
                    // the not-saved border.
                    setFieldTemplate(protocolComboBox, selectedRS.IsProtocolSaved, true, templateNotSaved);
                    setFieldTemplate(hostText, selectedRS.IsHostSaved, hostText.Text != string.Empty, templateNotSaved);
                    setFieldTemplate(pathText, selectedRS.IsPathSaved, pathText.Text != string.Empty, templateNotSaved);
                    setFieldTemplate(dataSourceTargetText, selectedRS.IsDataSourceTargetSaved, true, templateNotSaved);
                    setFieldTemplate(timeoutText, selectedRS.IsTimeoutSaved, isTimeoutValid(), templateNotSaved);
                }

                // Save is allowed only for unsaved changes with no field showing the error template.
                saveButton.IsEnabled = !selectedRS.IsSaved &&
                                       reportServerNameText.BorderTemplate != templateError &&
                                       hostText.BorderTemplate != templateError &&
                                       pathText.BorderTemplate != templateError &&
                                       timeoutText.BorderTemplate != templateError;
            }
            else
            {
                // With no server selected there is nothing to save.
                saveButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// A saved field gets the default border; an unsaved one the error border when its value is
        /// invalid, else the given template (none for a new entity).
        /// </summary>
        private void setFieldTemplate(BaseEdit field, bool isSaved, bool isValid, ControlTemplate template)
        {
            // For example, an unsaved, invalid field gets the error border whatever template is
            // passed in. A saved field gets the default border even if its value is invalid.
            if (!isSaved && !isValid)
            {
                field.BorderTemplate = templateError;
            }
            else if (!isSaved && template != null)
            {
                field.BorderTemplate = template;
            }
            else
            {
                // ClearValue removes the local value, so the border falls back to the style's
                // value instead of null.
                field.ClearValue(BaseEdit.BorderTemplateProperty);
            }
        }

        private void gridReportServer_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            var newRS = (ReportServer) gridReportServer.GetFocusedRow();

            // Entries are compared by Name, so the form is only reloaded when a different entry is
            // focused, or when either side is null.
            if ((selectedRS != null) && (newRS != null))
            {
                if (selectedRS.Name != newRS.Name)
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
        /// A keystroke marks the field at once, before the value commits.
        /// </summary>
        private void field_KeyDown(object sender, KeyEventArgs e)
        {
            // New entities keep the default border, just as changeFieldsTemplate passes no
            // template for them.
            if (selectedRS.IsNew)
            {
                ((BaseEdit)sender).ClearValue(BaseEdit.BorderTemplateProperty);
            }
            else
            {
                ((BaseEdit) sender).BorderTemplate = templateNotSaved;
            }
        }

        private void field_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus ends edit mode, so later values set by code are not taken as edits.
            editMod = false;
        }
    }
}
