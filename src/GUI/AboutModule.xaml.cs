using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace ReportDeployer.GUI
{
    /// <summary>
    /// Interaction logic for AboutModule.xaml
    /// </summary>
    public partial class AboutModule : Popup
    {
        public AboutModule()
        {
            InitializeComponent();

            var assembly = Assembly.GetEntryAssembly();
            textBoxVersion.Text = "v." +
                                  assembly.GetName().Version;

            object[] attributes = assembly.GetCustomAttributes(
                typeof(AssemblyCopyrightAttribute), false);
            if (attributes.Length > 0)
            {
                var copyright = (AssemblyCopyrightAttribute)attributes[0];
                textBoxCopyright.Text = copyright.Copyright;
            }
        }

        private void Hyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            var hyperlink = sender as Hyperlink;
            if (hyperlink != null)
            {
                // Process.Start hands the link's URI to the shell, which opens it with the default
                // handler.
                Process.Start(hyperlink.NavigateUri.ToString());
            }
        }
    }
}
