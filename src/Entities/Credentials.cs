namespace ReportDeployer.Entities
{
    /// <summary>
    /// A user's login to a report server or a data source; with WindowsCredentials set, the
    /// current Windows user is used and the other fields are not.
    /// </summary>
    public class Credentials
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Domen { get; set; }
        public bool WindowsCredentials { get; set; }
    }
}
