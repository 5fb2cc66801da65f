/*
 * Holds a report server's connection settings and credentials, with a flag per setting that
 * records whether it has been saved, and turns them into an RSBuild.ReportServerInfo. A new
 * instance starts new and unsaved; save persists the configuration and then marks every setting
 * saved.
 */
namespace ReportDeployer.Entities
{
    public class ReportServer : Entity
    {
        private bool _IsSaved { get; set; }

        public string Protocol { get; set; }
        public string Host { get; set; }
        public string Path { get; set; }
        public string DataSourceTarget { get; set; }
        public int Timeout { get; set; }
        public Credentials Credentials { get; set; }

        public bool IsNameSaved { get; set; }
        public bool IsProtocolSaved { get; set; }
        public bool IsHostSaved { get; set; }
        public bool IsPathSaved { get; set; }
        public bool IsDataSourceTargetSaved { get; set; }
        public bool IsTimeoutSaved { get; set; }

        public ReportServer()
        {
            Credentials = new Credentials();

            _IsSaved = false; 
            IsNew = true;
        }


        public RSBuild.ReportServerInfo GetReportServerInfo()
        {
            string userName = null,
                    password = null;

            if (!Credentials.WindowsCredentials)
            {
                userName = string.Format("{0}\\{1}", Credentials.Domen, Credentials.UserName);
                password = Credentials.Password;
            }

            // Timeout goes in as text, so 30 becomes "30".
            return new RSBuild.ReportServerInfo(Name, Protocol, Host, Path, Timeout.ToString(), userName, password);
        }

        public bool IsSaved 
        {
            get { return _IsSaved; }
            set
            {
                _IsSaved = value;
                // Setting true raises every per-setting flag and clears IsNew; setting false
                // lowers only the overall flag.
                if (value)
                {
                    IsNameSaved = true;
                    IsProtocolSaved = true;
                    IsHostSaved = true;
                    IsPathSaved = true;
                    IsDataSourceTargetSaved = true;
                    IsTimeoutSaved = true;
                    IsNew = false;

                }
            }
        }
        public override void save()
        {
            Util.saveConfig();
            // This runs only after saveConfig returns, so an exception there leaves the flags as
            // they were.
            IsSaved = true;
        }
    }
}
