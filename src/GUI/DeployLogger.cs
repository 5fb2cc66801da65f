/*
 * Sends each deploy message both to a DeployReportsModule's output box and, with a timestamp, to
 * log.txt in the user's application data folder.
 */
using System;
using System.IO;
using System.Windows.Threading;

namespace ReportDeployer.GUI
{
  public class DeployLogger : RSBuild.IGUILogger
  {
    DeployReportsModule module;

    public DeployLogger(DeployReportsModule module)
    {
      this.module = module;
    }

    public void log(string message)
    {
      module.log(message);
      Log(message);
    }

    private static readonly string logFileDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\.reportDeployer.Net";
    private static readonly string logFilePath = logFileDirectory + @"\log.txt";

    public static void Log(string message)
    {
      if (!Directory.Exists(logFileDirectory))
      {
        Directory.CreateDirectory(logFileDirectory);
      }

      // AppendText creates the file if it is absent, and the finally block closes it even when
      // writing fails.
      StreamWriter w = File.AppendText(logFilePath);
      try
      {
        w.WriteLine("{0}: {1}", DateTime.Now, message);
      }
      finally
      {
        w.Close();
      }

    }
  }
}
