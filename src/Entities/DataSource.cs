/*
 * Holds one data source's publish options, connection string and credentials, with a saved flag
 * per field. Database and SQLServer are views over ConnectionString. Each getter parses it through
 * Util, and each setter rebuilds it from both parts, so the string keeps only those two keys.
 * Setting IsSaved to true marks every field saved and clears IsNew, and save writes the config
 * through Util before doing so.
 */
using System;
using ReportDeployer.Utilites;

namespace ReportDeployer.Entities
{
  public class DataSource : Entity
  {
    public bool Publish { set; get; }
    public bool Overwrite { set; get; }
    public string ConnectionString { set; get; }
    public string CredentialRetrieval { set; get; }
    public Credentials Credentials { set; get; }

    public bool IsNameSaved { set; get; }
    public bool IsPublishSaved { set; get; }
    public bool IsOverwriteSaved { set; get; }
    public bool IsWindowsCreditalsSaved { set; get; }
    public bool IsSqlServerNameSaved { set; get; }
    public bool IsDBSaved { set; get; }
    public bool IsCredentialRetrievalSaved { set; get; }
    public bool IsUserSaved { set; get; }
    public bool IsPasswordSaved { set; get; }
    
  
    private bool _IsSaved;
    

    public DataSource()
    {
      this.Credentials = new Credentials();
      ConnectionString = string.Empty;
      IsSaved = false;
      IsNew = true;
    }

    public String Database
    {
      set
      {
        // Keeps the current server and swaps the catalog: with server A, setting Database to C
        // gives "Data Source=A;Initial Catalog=C". Any other keys in the old string are dropped.
        ConnectionString = String.Format("Data Source={0};Initial Catalog={1}", SQLServer, value);
      }
      get
      {
        return Util.getDatabaseFromConnectionString(ConnectionString);
      }
    }

    public String SQLServer
    {
      set
      {
        ConnectionString = String.Format("Data Source={0};Initial Catalog={1}", value, Database);
      }
      get
      {
        return Util.getServerFromConnectionString(ConnectionString);
      }
    }

    public bool IsSaved
    {
      set
      {
        _IsSaved = value;
        // False only clears _IsSaved; the per-field flags and IsNew keep their values.
        if (value == true)
        {
          IsNameSaved = true;
          IsPublishSaved = true;
          IsOverwriteSaved = true;
          IsWindowsCreditalsSaved = true;
          IsSqlServerNameSaved = true;
          IsDBSaved = true;
          IsCredentialRetrievalSaved = true;
          IsUserSaved = true;
          IsPasswordSaved = true;

          IsNew = false;
        }
      }
      get
      {
        return _IsSaved;
      }
    }

    public override void save()
    {
      Util.saveConfig();
      IsSaved = true;
    }
  }


}
