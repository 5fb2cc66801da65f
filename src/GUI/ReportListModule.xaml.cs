/*
 * Lists report list files in a DevExpress grid and edits the selected one in a side panel, keeping
 * both in step with the shared Storage.Config store. A selection change runs through
 * gridReportList_SelectedItemChanged and focusedRowChanged, which switch only when
 * Util.checkIsNewEntity(this) passes and then load the panel with fillRightPanel. Edits arrive in
 * field_editValueChanged, which writes each value into selectedRLF, the config and the grid cell,
 * clears that field's saved flag and repaints borders with changeFieldsTemplate. The editMod flag
 * is set when a field gets focus and cleared on selection change or add, so values the code itself
 * assigns are not recorded as user edits. Adding, duplicating and deleting update Storage.Config
 * and then ask mainWindow to refresh its list views.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Grid;
using ReportDeployer.Entities;
using ReportDeployer.Utilites;
using DevExpress.Xpf.Core;

namespace ReportDeployer.GUI
{
    /// <summary>
    /// Interaction logic for ReportListModule.xaml
    /// </summary>
    public partial class ReportListModule : UserControl, IEntitiesModule<Entity>
    {
        /// <summary>
        /// Host window, used to refresh the report list views and switch the ribbon buttons on or
        /// off; assigned in the constructor after the combo boxes are filled, which do not use it.
        /// </summary>
        IMainWindow mainWindow;

        /// <summary>
        /// True after any field handler for GotFocus runs and false after a selection change or
        /// add; field_editValueChanged ignores every change while it is false, so fillRightPanel's
        /// own EditValue assignments are not written back.
        /// </summary>
        private bool editMod;
        /// <summary>
        /// Report list shown in the panel; null when nothing is selected and set to null right
        /// after a delete.
        /// </summary>
        private ReportsListFile selectedRLF;
        /// <summary>
        /// Name, data source, report server and source folder editors, handed out through
        /// getValidateControls; targetFolderText is not among them.
        /// </summary>
        private DevExpress.Xpf.Editors.BaseEdit[] ValidateControls;
        /// <summary>
        /// Border templates from the control's resources: the not-saved one marks changed fields,
        /// the error one marks empty required fields.
        /// </summary>
        ControlTemplate templateNotSaved;
        ControlTemplate templateError;

        public ReportListModule(IMainWindow mainWindow)
        {
            // Must run first, because the named editors, the resources and the combo boxes used
            // below come from the XAML.
            InitializeComponent();

            // FindResource throws if a key is not found, so both template keys must exist in the
            // XAML resources.
            templateNotSaved = (ControlTemplate)FindResource("notSavedTemplate");
            templateError = (ControlTemplate)FindResource("errorTemplate");

            updateDataSourceComboBox();
            updateReportServerComboBox();

            this.mainWindow = mainWindow;
            
            // With no report lists stored there is nothing to select, so the ribbon buttons are
            // switched off and the panel is cleared and hidden.
            if (Storage.Config.ReportListsCount == 0)
            {
                mainWindow.changeStatusRibbonButtonsRL(false);
                disableRightPanel();
            }

            ValidateControls = new DevExpress.Xpf.Editors.BaseEdit[] { reportListNameText, dataSourceComboBox, reportServerComboBox, sourceFolderText};

        }

        /// <summary>
        /// Returns the same array on every call.
        /// </summary>
        public DevExpress.Xpf.Editors.BaseEdit[] getValidateControls()
        {
            return ValidateControls;
        }

        /// <summary>
        /// May return null when no report list is selected.
        /// </summary>
        public Entity selectedEntity()
        {
            return selectedRLF;
        }

        /// <summary>
        /// Only servers with IsSaved set are offered; the list is cleared first so repeated calls
        /// do not add duplicates.
        /// </summary>
        public void updateReportServerComboBox()
        {
            reportServerComboBox.Items.Clear();
            foreach (var item in Storage.Config.GetReportServers())
            {
                if (item.IsSaved)
                    reportServerComboBox.Items.Add(item.Name);
            }
        }

        /// <summary>
        /// Same rule as the server list: cleared first, then only data sources with IsSaved set are
        /// added.
        /// </summary>
        public void updateDataSourceComboBox()
        {
            dataSourceComboBox.Items.Clear();
            foreach (var item in Storage.Config.GetDataSources())
            {
                if (item.IsSaved)
                    dataSourceComboBox.Items.Add(item.Name);
            }
        }

        /// <summary>
        /// Does nothing when rlf or any of the checked editors is null; otherwise enables the
        /// fields, copies rlf's values in, loads its reports, rebuilds the tree, repaints borders
        /// and shows the panel.
        /// </summary>
        private void fillRightPanel(ReportsListFile rlf)
        {
            if (rlf != null && reportListNameText != null && dataSourceComboBox != null
                && reportServerComboBox != null && targetFolderText != null)
            {
                propertiesPanel.MinWidth = 300;
                reportListNameText.IsEnabled = true;
                dataSourceComboBox.IsEnabled = true;
                reportServerComboBox.IsEnabled = true;
                sourceFolderText.IsEnabled = true;
                targetFolderText.IsEnabled = true;
                sourceFolderButton.IsEnabled = true;
                reportListNameText.EditValue = rlf.Name;
                dataSourceComboBox.EditValue = rlf.DataSourceName;
                reportServerComboBox.EditValue = rlf.ReportServerName;
                sourceFolderText.EditValue = rlf.SourceFolder;
                targetFolderText.EditValue = rlf.TargetFolder;
                // Reports are loaded from the source folder into rlf before the tree is rebuilt,
                // because the tree is built from rlf.ParentReportGroup.
                Util.loadReportsFromFolder(rlf.SourceFolder, null, rlf);
                fillRightPanelReportListsTree(rlf);
                // changeFieldsTemplate reads selectedRLF, not rlf, so the borders follow whichever
                // list is currently selected.
                changeFieldsTemplate();
                propertiesPanel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Rebuilds the report tree from scratch: every existing node is removed, then the group
        /// hierarchy of rlf is added from the root.
        /// </summary>
        private void fillRightPanelReportListsTree(ReportsListFile rlf)
        {
            // ToList takes a copy of the node collection so nodes can be deleted without changing
            // the collection being enumerated.
            foreach (TreeListNode item in treeListViewReports.Nodes.ToList())
            {
                treeListViewReports.DeleteNode(item);
            }
            Util.addNode(treeListViewReports, null, rlf.ParentReportGroup);
        }

        private void OnSourceFolderButtonClick(object sender, RoutedEventArgs e)
        {
            // The dialog opens at the current source folder; a null result means no folder was
            // chosen and the field is left as it is.
            string selectedPath = Util.getFolderDialog(selectedRLF.SourceFolder);
            if (selectedPath != null)
            {
                // The assignment passes through field_editValueChanged like a typed value, so it
                // is applied only while editMod is true.
                sourceFolderText.EditValue = selectedPath;
            }
        }

        /// <summary>
        /// Blanks every field, empties the tree, disables the editors, clears the border templates
        /// and hides the panel.
        /// </summary>
        private void disableRightPanel()
        {
            reportListNameText.EditValue = "";
            dataSourceComboBox.EditValue = "";
            reportServerComboBox.EditValue = "";
            sourceFolderText.EditValue = "";
            targetFolderText.EditValue = "";

            foreach (TreeListNode item in treeListViewReports.Nodes.ToList())
            {
                treeListViewReports.DeleteNode(item);
            }

            reportListNameText.IsEnabled = false;
            dataSourceComboBox.IsEnabled = false;
            reportServerComboBox.IsEnabled = false;
            sourceFolderText.IsEnabled = false;
            targetFolderText.IsEnabled = false;
            sourceFolderButton.IsEnabled = false;

            setDefaultTemplateToFields();

            propertiesPanel.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Copies the selected list under a free name: for "Sales" it tries "Sales1", then
        /// "Sales2", "Sales3" and so on until IsExistReportsListFile returns false.
        /// </summary>
        public void duplicate()
        {
            if (selectedRLF != null && Util.checkIsNewEntity(this))
            {
                string newName = selectedRLF.Name + "1";
                int i = 1;
                while (Storage.Config.IsExistReportsListFile(newName))
                {
                    i++;
                    newName = selectedRLF.Name + i;
                }
                ReportsListFile newRLF = new ReportsListFile(newName, selectedRLF);
                Storage.Config.AddReportsListFile(newRLF);
                mainWindow.updateReportsListFilesView();
                // Moving to the last row changes the grid selection, so the usual selection
                // handling fills the panel.
                tableViewReportList.MoveLastRow();
            }
        }

        /// <summary>
        /// Needs at least one data source and one report server; otherwise it shows the matching
        /// error and adds nothing.
        /// </summary>
        public void add()
        {
            if (Storage.Config.GetDataSources().Count > 0)
            {
                if (Storage.Config.GetReportServers().Count > 0)
                {
                    if (Util.checkIsNewEntity(this))
                    {
                        editMod = false;
                        // Name search: "New Report List", then "New Report List 1", "New Report
                        // List 2", and so on, until the name is free.
                        string newName = "New Report List";
                        int i = 0;
                        while (Storage.Config.IsExistReportsListFile(newName))
                        {
                            i++;
                            newName = "New Report List " + i;
                        }
                        // Defaults to the first data source and first report server in the config
                        // lists, whether or not those entries are saved.
                        ReportsListFile newRLF = new ReportsListFile(newName)
                        {
                            dataSource = Storage.Config.GetDataSources()[0],
                            reportServer = Storage.Config.GetReportServers()[0],
                        };
                        // editMod is false here, so filling the panel records no edits; the list
                        // is then stored, the view refreshed and the new row selected.
                        fillRightPanel(newRLF);
                        Storage.Config.AddReportsListFile(newRLF);
                        mainWindow.updateReportsListFilesView();
                        gridReportList.SelectedItem = newRLF;
                        // Focusing the name field sets editMod through the focus handler, so the
                        // user's typing is recorded from then on.
                        reportListNameText.Focus();
                    }
                }
                else
                    DXMessageBox.Show(Window.GetWindow(this), "Reporting server information is missing. At least one reporting server record is required before you can create a report list.", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                DXMessageBox.Show(Window.GetWindow(this), "Data source information is missing. At least one data source record is required before you can create a report list.", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// With showMessage false the confirmation is skipped and the delete goes ahead.
        /// </summary>
        public void delete(bool showMessage = true)
        {
            if (selectedRLF != null)
            {
                MessageBoxResult messageBoxResult = MessageBoxResult.Yes;
                if (showMessage)
                    messageBoxResult = DXMessageBox.Show(string.Format("Are you sure you want to delete the report list '{0}'?", selectedRLF.Name), "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    Storage.Config.DeleteReportsListFile(selectedRLF.Name);
                    // selectedRLF is cleared before disableRightPanel blanks the fields, so
                    // field_editValueChanged finds no list and does not write the blank values
                    // back.
                    selectedRLF = null;
                    mainWindow.updateReportsListFilesView();
                    if (gridReportList.View.DataControl.VisibleRowCount == 0)
                    {
                        disableRightPanel();
                        mainWindow.changeStatusRibbonButtonsRL(false);
                    }
                    // The config is saved at once, so a delete is persisted without pressing Save.
                    Util.saveConfig();
                }
            }
        }

        /// <summary>
        /// Applies a user edit to selectedRLF: updates the entity and the grid cell for the edited
        /// field, clears that field's saved flag, then marks the list unsaved, enables Save and
        /// repaints borders.
        /// </summary>
        private void field_editValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            bool isEmpty = false;
            if (editMod)
            {
                DevExpress.Xpf.Editors.BaseEdit editor = sender as DevExpress.Xpf.Editors.BaseEdit;
                if (selectedRLF != null)
                {
                    // Only a null value counts as empty; an empty string is applied like any other
                    // value.
                    if (e.NewValue == null)
                    {
                        isEmpty = true;
                        editor.Focus();
                    }
                    switch (editor.Name)
                    {
                        case "reportListNameText":
                            // A name already in use asks whether to replace that list; answering
                            // No disables Save, refocuses the field and returns before any flag
                            // changes.
                            if (Storage.Config.IsExistReportsListFile((string)e.NewValue))
                            {
                                MessageBoxResult answer = DXMessageBox.Show("A report list with this name already exists. Do you want to replace it?", "Duplicate report list name found", MessageBoxButton.YesNo,
                                                                            MessageBoxImage.Question, MessageBoxResult.No);
                                if (answer == MessageBoxResult.No)
                                {
                                    saveButton.IsEnabled = false;
                                    editor.Focus();
                                    return;
                                }
                                else
                                {
                                    // Removes the grid row whose name column equals the new name;
                                    // only the grid row is deleted at this point.
                                    tableViewReportList.DeleteRow(gridReportList.FindRowByValue(reportListName, e.NewValue));
                                }
                            }
                            if (!isEmpty)
                            {
                                // The rename is made in the config under the old name, then the
                                // focused grid cell shows the new name.
                                Storage.Config.ChangeReportListName(selectedRLF.Name, (string) e.NewValue);
                                gridReportList.SetCellValue(tableViewReportList.FocusedRowHandle, reportListName, e.NewValue);
                            }
                            selectedRLF.IsNameSaved = false;
                            break;
                        case "dataSourceComboBox":
                            // The data source is looked up by the combo box text, so it must match
                            // a stored data source name.
                            selectedRLF.dataSource = Storage.Config.GetDataSource(dataSourceComboBox.Text);
                            gridReportList.SetCellValue(tableViewReportList.FocusedRowHandle, dataSource, dataSourceComboBox.EditValue);
                            selectedRLF.IsDataSourceSaved = false;
                            break;
                        case "reportServerComboBox":
                            // The report server is looked up by the combo box text in the same
                            // way.
                            selectedRLF.reportServer = Storage.Config.GetReportServer(reportServerComboBox.Text);
                            gridReportList.SetCellValue(tableViewReportList.FocusedRowHandle, reportServer, reportServerComboBox.EditValue);
                            selectedRLF.IsReportServerSaved = false;
                            break;
                        case "sourceFolderText":
                            if (!isEmpty)
                            {
                                selectedRLF.SourceFolder = (string)e.NewValue;
                                gridReportList.SetCellValue(tableViewReportList.FocusedRowHandle, svnFolder, e.NewValue);
                                // A new source folder reloads the reports and rebuilds the tree so
                                // the panel shows that folder's content.
                                Util.loadReportsFromFolder(selectedRLF.SourceFolder, null, selectedRLF);
                                this.fillRightPanelReportListsTree(selectedRLF);
                            }
                            selectedRLF.IsSourceFolderSaved = false;
                            break;
                        case "targetFolderText":
                            // Reads the target folder from the editor itself rather than from the
                            // event arguments.
                            selectedRLF.TargetFolder = (string)targetFolderText.EditValue;
                            gridReportList.SetCellValue(tableViewReportList.FocusedRowHandle, targetFolder, targetFolderText.EditValue);
                            selectedRLF.IsTargetFolderSaved = false;
                            break;
                        default:
                            break;
                    }
                    selectedRLF.IsSaved = false;
                    saveButton.IsEnabled = true;
                    changeFieldsTemplate();
                }
            }
        }

        /// <summary>
        /// Any field getting focus marks following value changes as user edits.
        /// </summary>
        private void field_gotFocus(object sender, RoutedEventArgs e)
        {
            editMod = true;
        }


        /// <summary>
        /// Asks for report server credentials, prefilled from the user config when stored for this
        /// server, then lets the user pick a target folder from the server's folder list;
        /// cancelling the credentials dialog does nothing.
        /// </summary>
        private void targetFolderButton_Click(object sender, RoutedEventArgs e)
        {
            if (selectedRLF != null)
            {
                RSCredentialsDialog credentialsDialog;
                Credentials credentials = Storage.UserConfig.getCredentials(selectedRLF.ReportServerName);
                if (credentials != null)
                    credentialsDialog = new RSCredentialsDialog(credentials);
                else
                    credentialsDialog = new RSCredentialsDialog();
                credentialsDialog.Owner = Window.GetWindow(Parent);
                credentialsDialog.ShowDialog();
                if (credentialsDialog.DialogResult.GetValueOrDefault() == true)
                {
                    // Credentials are stored or removed in the user config according to the
                    // dialog's choice, and the user config is saved either way.
                    if (credentialsDialog.isNeedSaveCredentials())
                        Storage.UserConfig.addCreditals(selectedRLF.reportServer.Name, credentialsDialog.getCredentials());
                    else
                        Storage.UserConfig.deleteCreditals(selectedRLF.ReportServerName);
                    Util.saveUserConfig();
                    // The credentials go onto the server object before the folder list is
                    // requested with it.
                    selectedRLF.reportServer.Credentials = credentialsDialog.getCredentials();
                    List<string> listRSItems = Util.getRSFoldersList(selectedRLF.reportServer);
                    // A null folder list means the structure could not be read, and an error
                    // message is shown instead of the browse dialog.
                    if (listRSItems != null)
                    {
                        BrowseRSDialogBox browseRSDialogBox = new BrowseRSDialogBox(listRSItems);
                        browseRSDialogBox.Owner = Window.GetWindow(this.Parent);
                        browseRSDialogBox.ShowDialog();
                        if (browseRSDialogBox.DialogResult.GetValueOrDefault() == true)
                        {
                            targetFolderText.EditValue = browseRSDialogBox.getSelectedPath();
                        }
                    }
                    else
                    {
                        DXMessageBox.Show("Could not get directory structure from the reporting server.", "Error", 
                                          MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
            }
        }

        /// <summary>
        /// Closing is allowed only when Util.checkIsNewEntity(this) returns true.
        /// </summary>
        public bool isCanClose()
        {
            return Util.checkIsNewEntity(this);
        }

        /// <summary>
        /// The row menu handlers act only when the menu was opened on a row, and then operate on
        /// selectedRLF.
        /// </summary>
        private void duplicateRowItem_click(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            GridCellMenuInfo info = tableViewReportList.GridMenu.MenuInfo as GridCellMenuInfo;
            if (info != null && info.Row != null)
                duplicate();
        }

        private void deleteRowItem_click(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            GridCellMenuInfo info = tableViewReportList.GridMenu.MenuInfo as GridCellMenuInfo;
            if (info != null && info.Row != null)
                delete();
        }

        private void deployRowItem_click(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            GridCellMenuInfo info = tableViewReportList.GridMenu.MenuInfo as GridCellMenuInfo;
            // Deploy is run on the host window, which must be a MainWindow for this cast to
            // succeed.
            if (info != null && info.Row != null)
                ((MainWindow)mainWindow).deploy();
        }

        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            save();
        }

        /// <summary>
        /// Returns whatever Util.saveSelectedEntity reports for this module.
        /// </summary>
        public bool save()
        {
            return Util.saveSelectedEntity(this);
        }
        /// <summary>
        /// Sets borders and the Save button from selectedRLF's flags: a new list marks only an
        /// empty name or source folder as an error and always enables Save; an unsaved existing
        /// list marks each changed field, using the error template for an empty name or source
        /// folder; a saved list or no selection clears all borders and disables Save.
        /// </summary>
        public void changeFieldsTemplate()
        {
            if (selectedRLF != null)
            {
                if (selectedRLF.IsNew)
                {
                    if (reportListNameText.Text == string.Empty)
                        reportListNameText.BorderTemplate = templateError;
                    else
                        reportListNameText.ClearValue(DevExpress.Xpf.Editors.BaseEdit.BorderTemplateProperty);
                    if (sourceFolderText.Text == string.Empty)
                        sourceFolderText.BorderTemplate = templateError;
                    else
                        sourceFolderText.ClearValue(DevExpress.Xpf.Editors.BaseEdit.BorderTemplateProperty);
                    saveButton.IsEnabled = true;
                }
                else
                {
                    if (!selectedRLF.IsSaved)
                    {
                        if (!selectedRLF.IsNameSaved)
                            if (reportListNameText.Text == string.Empty)
                                reportListNameText.BorderTemplate = templateError;
                            else
                                reportListNameText.BorderTemplate = templateNotSaved;
                        else
                            reportListNameText.ClearValue(DevExpress.Xpf.Editors.BaseEdit.BorderTemplateProperty);
                        if (!selectedRLF.IsDataSourceSaved)
                            dataSourceComboBox.BorderTemplate = templateNotSaved;
                        else
                            dataSourceComboBox.ClearValue(DevExpress.Xpf.Editors.BaseEdit.BorderTemplateProperty);
                        if (!selectedRLF.IsReportServerSaved)
                            reportServerComboBox.BorderTemplate = templateNotSaved;
                        else
                            reportServerComboBox.ClearValue(DevExpress.Xpf.Editors.BaseEdit.BorderTemplateProperty);
                        if (!selectedRLF.IsSourceFolderSaved)
                            if (sourceFolderText.Text == string.Empty)
                                sourceFolderText.BorderTemplate = templateError;
                            else
                                sourceFolderText.BorderTemplate = templateNotSaved;
                        else
                            sourceFolderText.ClearValue(DevExpress.Xpf.Editors.BaseEdit.BorderTemplateProperty);
                        if (!selectedRLF.IsTargetFolderSaved)
                            targetFolderText.BorderTemplate = templateNotSaved;
                        else
                            targetFolderText.ClearValue(DevExpress.Xpf.Editors.BaseEdit.BorderTemplateProperty);
                        saveButton.IsEnabled = true;
                    }
                    else
                    {
                        setDefaultTemplateToFields();
                        saveButton.IsEnabled = false;
                    }
                }
            }
            else
            {
                setDefaultTemplateToFields();
                saveButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Clearing the property returns each editor to its style's default border.
        /// </summary>
        private void setDefaultTemplateToFields()
        {
            reportListNameText.ClearValue(DevExpress.Xpf.Editors.BaseEdit.BorderTemplateProperty);
            dataSourceComboBox.ClearValue(DevExpress.Xpf.Editors.BaseEdit.BorderTemplateProperty);
            reportServerComboBox.ClearValue(DevExpress.Xpf.Editors.BaseEdit.BorderTemplateProperty);
            sourceFolderText.ClearValue(DevExpress.Xpf.Editors.BaseEdit.BorderTemplateProperty);
            targetFolderText.ClearValue(DevExpress.Xpf.Editors.BaseEdit.BorderTemplateProperty);
        }

        /// <summary>
        /// Selections are compared by name, so re-focusing the same list does not reload the panel;
        /// if either side is null the change is always processed.
        /// </summary>
        private void gridReportList_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // Reset so that values filled into the panel for the new selection are not taken as
            // edits.
            editMod = false;
            ReportsListFile rlf = (ReportsListFile) gridReportList.GetFocusedRow();
            if (selectedRLF != null && rlf != null)
            {
                if (selectedRLF.Name != rlf.Name)
                {
                    focusedRowChanged();
                }
            }
            else
                focusedRowChanged();
        }

        /// <summary>
        /// Switches to the focused row only when Util.checkIsNewEntity(this) passes; otherwise the
        /// grid is put back on selectedRLF.
        /// </summary>
        private void focusedRowChanged()
        {
            if (Util.checkIsNewEntity(this))
            {
                selectedRLF = (ReportsListFile)gridReportList.GetFocusedRow();
                fillRightPanel(selectedRLF);
                mainWindow.changeStatusRibbonButtonsRL(true);
            }
            else
            {
                // The handler is detached while the selection is restored so the restore does not
                // run this method again.
                gridReportList.SelectedItemChanged -= gridReportList_SelectedItemChanged;
                gridReportList.SelectedItem = selectedRLF;
                gridReportList.SelectedItemChanged += gridReportList_SelectedItemChanged;
            }
        }

        /// <summary>
        /// Marks the field as soon as a key is pressed, before the value is committed: a new list
        /// clears the border, an existing one gets the not-saved border; selectedRLF is read
        /// without a null check.
        /// </summary>
        private void field_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (selectedRLF.IsNew)
                ((DevExpress.Xpf.Editors.BaseEdit)sender).ClearValue(DevExpress.Xpf.Editors.BaseEdit.BorderTemplateProperty);
            else
                ((DevExpress.Xpf.Editors.BaseEdit)sender).BorderTemplate = templateNotSaved;
        }

        /// <summary>
        /// Reloads the reports from the current source folder and rebuilds the tree without
        /// changing any saved flag.
        /// </summary>
        private void ReloadSourceFolderButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (selectedRLF != null)
            {
                Util.loadReportsFromFolder(selectedRLF.SourceFolder, null, selectedRLF);
                this.fillRightPanelReportListsTree(selectedRLF);
            }
        }
    }
}
