/*
 * Holds one report's name and file path with a checked flag; Util.addNode copies the flag into the
 * tree node's check box, and Util.deploy sends a report only while the flag is true.
 */
namespace ReportDeployer.Entities
{
    using Entities;

    public class Report
    {
        private string _Name { get; set; }

        private string _ReportPath { get; set; }

        // False for not checked and True for checked.
        private bool _Checked { get; set; }        

        public string Name
        {
            get { return this._Name; }
        }

        public string ReportPath
        {
            get { return this._ReportPath; }
        }
        
        public Report(string name, string reportPath) 
        {
            this._Name = name;
            this._ReportPath = reportPath;
            
            // All points are marked during creation.
            this._Checked = true; 
        }

        public bool Checked 
        {
            get { return this._Checked; }

            // Changing the flag here is what adds the report to the next deploy or drops it.
            set { this._Checked = value; }
        }
    }
}
