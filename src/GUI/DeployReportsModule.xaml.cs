/*
 * Lets the user pick a reports list, shows its server, source folder and report tree, and runs the
 * deploy off the UI thread. setReportsListFile fills the fields and stores the list that
 * startDeploy later reads. startDeploy asks for report server credentials, stores or forgets them,
 * then runs Util.deploy on an AbortableBackgroundWorker kept in bw. Deploy messages come back
 * through DeployLogger to log, which marshals them onto the UI thread, and stopDeploy aborts the
 * worker thread.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using ReportDeployer.Entities;
using ReportDeployer.Utilites;
using DevExpress.Xpf;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;
using RSBuild;
using System.Threading;
using System.Windows.Threading;

namespace ReportDeployer.GUI
{
  /// <summary>
  /// Логика взаимодействия для DeployReportsModule.xaml
  /// </summary>
  public partial class DeployReportsModule : UserControl, IEntitiesModule<Entity>
  {

    private ReportsListFile reportsListFile;
    private MainWindow mainWindow;


    public DeployReportsModule(IMainWindow mainWindow)
    {
      InitializeComponent();

      // The concrete MainWindow is needed to reach its start and stop deploy buttons; any other
      // IMainWindow makes this cast throw.
      this.mainWindow = (MainWindow)mainWindow;

      this.folderToSaveReportsText.EditValue = Storage.UserConfig.DefaultBackupFolder;
      // The backup folder can only be edited while saveOldReportsCheck is ticked, and that box
      // starts unticked.
      this.folderToSaveReportsText.IsEnabled = false;
      this.saveOldReportsCheck.IsChecked = false;
      this.saveReportSubscriptionsCheck.IsChecked = true;
      this.clearTargetFolderCheck.IsChecked = false;
    }

    // Реализация IEntitiesModule
    public DevExpress.Xpf.Editors.BaseEdit[] getValidateControls()
    {
      return null;
    }

    public Entity selectedEntity()
    {
      return null;
    }

    public void setReportsListFile(ReportDeployer.Entities.ReportsListFile reportsListFile)
    {
      this.reportsListFile = reportsListFile;
      this.reportListComboBox.EditValue = reportsListFile.Name;
      this.reportServerText.EditValue = reportsListFile.reportServer.Name;
      this.sourceFolderText.EditValue = reportsListFile.SourceFolder;

      this.fillReportListsTree(reportsListFile);

      // While a deploy runs, the start and stop buttons stay as startDeploy set them.
      if (bw == null || !bw.IsBusy)
      {
        this.mainWindow.startDeployButton.IsVisible = true;
        this.mainWindow.startDeployButton.IsEnabled = true;

        this.mainWindow.stopDeployButton.IsVisible = false;
      }
    }

    public void fillReportListComboBox()
    {
      this.reportListComboBox.Items.Clear();

      foreach (ReportsListFile rlf in Storage.Config.GetReportsListFiles())
      {
        this.reportListComboBox.Items.Add(rlf.Name);
      }

    }

    private void fillReportListsTree(ReportsListFile reportsListFile)
    {
      // ToList takes a snapshot, so nodes can be deleted without changing the collection being
      // enumerated.
      foreach (TreeListNode n in this.treeListViewReports.Nodes.ToList())
      {
        this.treeListViewReports.DeleteNode(n);
      }

      Entities.ReportGroup rg = reportsListFile.ParentReportGroup;
      Util.addNode(this.treeListViewReports, null, rg);
    }

    public void startDeploy()
    {
      // Option values and the backup folder are read here, on the UI thread, and captured by the
      // worker lambda, because WPF controls may not be touched from the worker thread.
      Boolean clearTargetFolderFlag = this.clearTargetFolderCheck.IsChecked.Value;
      Boolean saveOldReports = this.saveOldReportsCheck.IsChecked.Value; 
      Boolean saveReportSubscriptions  = this.saveReportSubscriptionsCheck.IsChecked.Value;

      Credentials credentials = Storage.UserConfig.getCredentials(reportsListFile.ReportServerName);

      RSCredentialsDialog rsConnectDialog;

      if (credentials != null)
      {
        rsConnectDialog = new RSCredentialsDialog(credentials);
      }
      else
      {
        rsConnectDialog = new RSCredentialsDialog();
      }

      rsConnectDialog.Owner = Window.GetWindow(Parent);
      // ShowDialog blocks until the dialog closes. Only a DialogResult of true continues, so
      // cancelling changes neither the stored credentials nor the output.
      rsConnectDialog.ShowDialog();

      if (rsConnectDialog.DialogResult == true)
      {
        this.outputBox.Text = "";

        // Either stores the entered credentials for this server or removes any stored ones, then
        // writes the user config so the choice persists.
        if(rsConnectDialog.isNeedSaveCredentials())
        {
          Storage.UserConfig.addCreditals(this.reportsListFile.reportServer.Name, rsConnectDialog.getCredentials());
        }
        else
        {
          Storage.UserConfig.deleteCreditals(reportsListFile.ReportServerName);
        }

        Util.saveUserConfig();

        // Util.deploy receives these credentials through the reports list's report server.
        this.reportsListFile.reportServer.Credentials = rsConnectDialog.getCredentials();      
        this.mainWindow.startDeployButton.IsVisible = false;
        this.mainWindow.stopDeployButton.IsVisible = true;

        string folderToSaveReports = this.folderToSaveReportsText.DisplayText;

        // A new worker is made for each deploy; setReportsListFile and stopDeploy check it to know
        // whether a deploy is running.
        bw = new AbortableBackgroundWorker();
        bw.WorkerSupportsCancellation = true;
        
        bw.DoWork += (sender, args) =>
        {

          Util.deploy(this.reportsListFile, clearTargetFolderFlag, saveOldReports, saveReportSubscriptions, folderToSaveReports);

        };

        // Raised on the UI thread, so it can reset the buttons, both after normal completion and
        // after an abort.
        bw.RunWorkerCompleted += (sender, args) =>
        {
          this.mainWindow.startDeployButton.IsVisible = true;
          this.mainWindow.stopDeployButton.IsVisible = false;
        }; 

        // Registered before the worker starts, so the deploy's messages reach this module's output
        // box.
        Logger.setDeployLogger(new DeployLogger(this));

        bw.RunWorkerAsync();
      }
    }

    public void stopDeploy()
    {
      if(bw != null && bw.IsBusy)
      {
        // The buttons are reset here at once instead of waiting for RunWorkerCompleted.
        bw.Abort();
        
        this.mainWindow.startDeployButton.IsVisible = true;
        this.mainWindow.stopDeployButton.IsVisible = false;
      }
    }


    public void log(string message)
    {
      // Called from the worker thread. Invoke runs the append on the UI thread and blocks until it
      // is done. Each message follows a newline, so after clearing, logging "A" gives "\nA".
      this.Dispatcher.Invoke(new Action(() =>
      {
         this.outputBox.Text = String.Format("{0}\n{1}", this.outputBox.Text, message);  
      }));
    }

    private void folderToSaveReportsButton_click(object sender, RoutedEventArgs e)
    {

      // A null result, as from a cancelled dialog, keeps the current folder.
      string folder = Util.getFolderDialog(this.folderToSaveReportsText.EditValue.ToString());
      if (folder != null)
      {
        this.folderToSaveReportsText.EditValue = folder;
      }
    }

    private void saveOldReportsCheck_changed(object sender, EditValueChangedEventArgs e)
    {
      this.folderToSaveReportsText.IsEnabled = (bool)this.saveOldReportsCheck.IsChecked;
    }


    private void outputBox_textChaged(object sender, TextChangedEventArgs e)
    {
      this.outputBox.CaretIndex = this.outputBox.Text.Length;
    }




    public bool isCanClose()
    {
      return true;
    }

    /// <summary>
    /// Remembers the thread running DoWork so that Abort can raise ThreadAbortException there.
    /// OnDoWork catches it, marks the run cancelled and calls ResetAbort, so the thread ends
    /// normally and RunWorkerCompleted still fires.
    /// </summary>
    public class AbortableBackgroundWorker : BackgroundWorker
    {
      private Thread workerThread;

      protected override void OnDoWork(DoWorkEventArgs e)
      {
        workerThread = Thread.CurrentThread;
        try
        {
          base.OnDoWork(e);
        }
        catch (ThreadAbortException)
        {
          e.Cancel = true; //We must set Cancel property to true!
          Thread.ResetAbort(); //Prevents ThreadAbortException propagation
        }
      }


      public void Abort()
      {
        // Does nothing before DoWork has started or after an earlier abort, because the reference
        // is cleared.
        if (workerThread != null)
        {
          workerThread.Abort();
          workerThread = null;
        }
      }
    }

    public void add()
    {
    }

    public void duplicate()
    {

    }

    public void delete(bool showMessage = true)
    {

    }

    public bool save()
    {
      return true;
    }

    public void changeFieldsTemplate()
    {

    }

    private void reportListComboBox_changed(object sender, EditValueChangedEventArgs e)
    {
      ReportsListFile reportsListFile = Storage.Config.GetReportsListFile((string)e.NewValue);
      if (reportsListFile != null)
      {
        this.setReportsListFile(reportsListFile);
      }
    }


    private void ReloadSourceFolderButton_OnClick(object sender, RoutedEventArgs e)
    {
      ReportsListFile reportsListFile = Storage.Config.GetReportsListFile((string)this.reportListComboBox.EditValue);
      if (reportsListFile != null)
      {
        // Rescans the source folder into the list, then refreshes the fields and the tree.
        Util.loadReportsFromFolder(reportsListFile.SourceFolder, null, reportsListFile);
        this.setReportsListFile(reportsListFile);
      }
    }

    private AbortableBackgroundWorker bw;
  }
}
