// Stand-in for the report viewer control, which can't be had here: only the members that brameTro
// calls. In remote mode it asks the report server for the report by URL access and shows the text
// that comes back; a failed request shows its error message instead.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public enum ProcessingMode { Local, Remote }

    public class ReportServerCredentials
    {
        public ICredentials NetworkCredentials { get; set; }
    }

    public class ReportParameter
    {
        public string Name { get; set; }
        public StringCollection Values { get; } = new StringCollection();
    }

    public class ServerReport
    {
        readonly List<ReportParameter> parameters = new List<ReportParameter>();

        public string BearerToken { get; set; }
        public string ReportPath { get; set; }
        public Uri ReportServerUrl { get; set; }
        public ReportServerCredentials ReportServerCredentials { get; } = new ReportServerCredentials();

        /// <summary>Keeps each parameter's values by name; a later call for the same name replaces them.</summary>
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter p in parameters)
            {
                this.parameters.RemoveAll(kept => kept.Name == p.Name);
                this.parameters.Add(p);
            }
        }

        internal string Render()
        {
            var url = new StringBuilder(ReportServerUrl + "?" + Uri.EscapeDataString(ReportPath) + "&rs:Command=Render&rs:Format=CSV");
            foreach (ReportParameter p in parameters)
                foreach (string value in p.Values)
                    url.Append("&" + Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(value));
            using (var client = new WebClient { Credentials = ReportServerCredentials.NetworkCredentials, Encoding = Encoding.UTF8 })
                return client.DownloadString(url.ToString());
        }
    }

    public class ReportViewer : UserControl
    {
        readonly TextBox page = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };

        public ReportViewer()
        {
            Controls.Add(page);
        }

        public ProcessingMode ProcessingMode { get; set; }
        public ServerReport ServerReport { get; } = new ServerReport();

        public void RefreshReport()
        {
            try
            {
                page.Text = ServerReport.Render();
            }
            catch (Exception ex)
            {
                page.Text = ex.Message;
            }
        }
    }
}
