/*
 * Static home of the program's file paths and of the shared Config and UserConfig objects. User
 * files live under a .reportDeployer.Net folder in the user's application data, the same folder
 * DeployLogger writes its log to. Schemas are found in Resources beside the executable. Config and
 * UserConfig are created on first read.
 */
using System;
using System.Windows.Forms;
using ReportDeployer.Entities;
using System.Windows.Controls;

namespace ReportDeployer.Utilites
{
  public class Storage
  {
    public Storage()
    {}

    private static string _SettingsRootFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\.reportDeployer.Net\";

    private static string _XMLConfigFilePath = @"Resources\config.xml";
    public static string XMLConfigFilePath
    {
      get
      {
        // The config file sits under the settings root, giving
        // ...\.reportDeployer.Net\Resources\config.xml, not a path beside the executable.
        return _SettingsRootFolder + _XMLConfigFilePath;
      }        
    }

    /// <summary>
    /// Static initializers run in textual order, so _SettingsRootFolder must stay declared above.
    /// Otherwise it would still be null here, and the path would be just "UserConfig.xml".
    /// </summary>
    private static string _XMLUserConfigFilePath = _SettingsRootFolder + @"UserConfig.xml";
    public static string XMLUserConfigFilePath
    {
      get
      {
        return _XMLUserConfigFilePath;
      } 
    }

    private static string _XSDConfigFilePath = @"Resources\config.xsd"; 
    public static string XSDConfigFilePath
    {
      get
      {
        // Application.StartupPath is the executable's folder without a trailing backslash, hence
        // the added one.
        return Application.StartupPath + @"\"+  _XSDConfigFilePath;
      }      
    }

    private static string _XSDReportsListPath = @"Resources\ReporsList.xsd";
    public static string XSDReportsListPath
    {
      get
      { 
        return Application.StartupPath + @"\" + _XSDReportsListPath;
      } 
    }

    private static string _XSDUserConfigFilePath = @"Resources\UserConfig.xsd";
    public static string XSDUserConfigFilePath
    {
      get
      {
        return Application.StartupPath + @"\" + _XSDUserConfigFilePath;
      }
    }

    private static string _PDFHelpFilePath = @"Resources\rdhelp.pdf";
    public static string PDFHelpFilePath
    {
      get
      {
        return _PDFHelpFilePath;
      }
    }

    public static UserConfig UserConfig
    {
      get
      {
        if (_UserConfig == null)
        {
          _UserConfig = new UserConfig();
        }
        return _UserConfig;
      }
      set
      {
        // Assigning null makes the next read create a fresh UserConfig.
        _UserConfig = value;
      }
    }

    private static Config _Config;
    public static Config Config
    {
      get
      {
        if (_Config == null)
        {
          _Config = new Config();
        }
        return _Config;
      }
      set
      {
        _Config = value;
      }
    }

    private static UserConfig _UserConfig;
  }
}
