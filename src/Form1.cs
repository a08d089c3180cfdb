/*
 * Shows server-side reports in a report viewer, in one of two modes picked by the report number
 * passed to the constructor. With a positive number, the constructor hides the list and buttons
 * and enlarges the viewer. Form1_Load then looks up one row by that number in a table of the named
 * database and turns it into a report path and up to ten named parameters before rendering. With
 * zero or less, Form1_Load fills the list with report names from the report server's catalog
 * database, and the Preview button renders the selected one. Each handler rereads a local config
 * file by fixed line positions for server addresses and connection strings. The constructor must
 * run before Form1_Load because it stores the database name and number in static fields that
 * Form1_Load reads.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using System.Net;
using System.IO;
using System.Data.SqlClient;

namespace brameTro
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Static, so every Form1 instance shares these two values and each constructor call
        /// overwrites what an earlier instance stored. cDB names the database holding the report
        /// lookup table and is also sent to the report as the ReportDB parameter.
        /// </summary>
        static string cDB = "";
        /// <summary>
        /// A value above zero selects single-report mode; zero or below selects browse mode, with
        /// the list and Preview button.
        /// </summary>
        static int nRECID = 0;


        public Form1(String cDBNAME,int nReportNumber)
        {
            Cursor = Cursors.WaitCursor;
            InitializeComponent();
            cDB = cDBNAME;
            nRECID = nReportNumber;
            // In single-report mode the viewer takes over the client area. With 12 px margins on
            // the 1011x560 client this gives 1011-24 = 987 wide and 560-24 = 536 high, replacing
            // the designer's 740x509 at (259,39).
            if (nReportNumber > 0)
            {
                listView1.Hide();
                button1.Hide();
                pb_web.Hide();
                this.reportViewer3.Location = new System.Drawing.Point(12, 12);
                this.reportViewer3.Width = 987;
                this.reportViewer3.Height = 536;
            }
            Cursor = Cursors.Arrow;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
        }

        /// <summary>
        /// Runs once on form load, and its branch depends on nRECID as stored by the constructor.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            if ( nRECID>0) 
            {
                Cursor = Cursors.WaitCursor;
                string cWINGAPSERVER="";
                string cGCSDBLOCATION = "";
                string cRSERVER="";
                // The config is read by line position, not by key. Index 1 minus its first 7
                // characters gives the value sent as ReportSvr, index 3 minus 11 characters the
                // SQL connection string, and index 4 minus 10 characters the report server URL. If
                // the file is absent, all three stay empty.
                if (System.IO.File.Exists(@".\brameTro.config"))
                {
                    var lines = System.IO.File.ReadAllLines(@".\brameTro.config");
                    cWINGAPSERVER = lines[1].Substring(7);
                    cGCSDBLOCATION = lines[3].Substring(11);
                    cRSERVER = lines[4].Substring(10);
                }
                System.Diagnostics.Debug.WriteLine(cRSERVER);
                SqlConnection spdconnection1 = new SqlConnection();
                // The same connection string serves two purposes: it reaches the lookup table, and
                // further down its last five characters choose the report folder.
                spdconnection1.ConnectionString = cGCSDBLOCATION;
                spdconnection1.Open();
                String cRNAME = "";
                String cPARM1 = "";
                String cFIELD1 = "";
                String cVALUE1 = "";
                String cFIELD2 = "";
                String cVALUE2 = "";
                String cFIELD3 = "";
                String cVALUE3 = "";
                String cFIELD4 = "";
                String cVALUE4 = "";
                String cFIELD5 = "";
                String cVALUE5 = "";
                String cFIELD6 = "";
                String cVALUE6 = "";
                String cFIELD7 = "";
                String cVALUE7 = "";
                String cFIELD8 = "";
                String cVALUE8 = "";
                String cFIELD9 = "";
                String cVALUE9 = "";
                String cFIELD10 = "";
                String cVALUE10 = "";
               
                // The database name is wrapped in brackets with any ']' doubled, so a name like
                // a]b becomes [a]]b]. RECID is an int, so it is formatted directly.
                String cSQL = "SELECT * FROM [" + cDB.Replace("]", "]]") + "].dbo.RALVORIA_SSRS WHERE RECID=" + nRECID.ToString();
                SqlCommand spdcommand1 = new SqlCommand(cSQL, spdconnection1);
                SqlDataReader reader = spdcommand1.ExecuteReader();
                try
                {
                    // Columns are read by position, not name: 2 is the report name, 3 goes into
                    // cPARM1, and 4 is skipped. Columns 5 through 24 are ten field/value pairs
                    // (5/6, 7/8 … 23/24). If several rows match, the last one read wins; if none
                    // match, every string stays empty.
                    while (reader.Read())
                    {
                        cRNAME = reader[2].ToString().Trim();
                        cPARM1 = reader[3].ToString().Trim();
                        cFIELD1 = reader[5].ToString().Trim();
                        cVALUE1 = reader[6].ToString().Trim();
                        cFIELD2 = reader[7].ToString().Trim();
                        cVALUE2 = reader[8].ToString().Trim();
                        cFIELD3 = reader[9].ToString().Trim();
                        cVALUE3 = reader[10].ToString().Trim();
                        cFIELD4 = reader[11].ToString().Trim();
                        cVALUE4 = reader[12].ToString().Trim();
                        cFIELD5 = reader[13].ToString().Trim();
                        cVALUE5 = reader[14].ToString().Trim();
                        cFIELD6 = reader[15].ToString().Trim();
                        cVALUE6 = reader[16].ToString().Trim();
                        cFIELD7 = reader[17].ToString().Trim();
                        cVALUE7 = reader[18].ToString().Trim();
                        cFIELD8 = reader[19].ToString().Trim();
                        cVALUE8 = reader[20].ToString().Trim();
                        cFIELD9 = reader[21].ToString().Trim();
                        cVALUE9 = reader[22].ToString().Trim();
                        cFIELD10 = reader[23].ToString().Trim();
                        cVALUE10 = reader[24].ToString().Trim();
                    }
                }
                finally
                {
                    // The finally block closes the reader and the connection even when a column
                    // read throws, for example when the row has fewer than 25 columns.
                    reader.Close();
                    spdconnection1.Close();
                }


                this.reportViewer3.ProcessingMode = Microsoft.Reporting.WinForms.ProcessingMode.Remote;
                Microsoft.Reporting.WinForms.ServerReport serverReport = this.reportViewer3.ServerReport;
                // Authenticates to the report server as the current Windows user.
                ICredentials irsc = CredentialCache.DefaultCredentials;
                ReportServerCredentials rsc = serverReport.ReportServerCredentials;
                rsc.NetworkCredentials = irsc;
                serverReport.ReportServerUrl = new Uri(cRSERVER);
                // The folder is chosen by suffix. A connection string ending exactly in GATCS
                // (case-sensitive) gives /GatcsReports/<name> and retitles the window; anything
                // else gives /WingapReports/<name>. With no matching row, cRNAME is empty and the
                // path ends at the folder.
                if (cGCSDBLOCATION.Substring(cGCSDBLOCATION.Length-5, 5) == "GATCS")
                {
                    serverReport.ReportPath = "/GatcsReports/" + cRNAME;
                    this.Text = "GATCS Reports";
                }
                else
                {
                    serverReport.ReportPath = "/WingapReports/" + cRNAME;
                }

                // ReportSvr and ReportDB are always sent; they carry the config's server value and
                // the database name given to the constructor.
                Microsoft.Reporting.WinForms.ReportParameter rpReportSvr = new Microsoft.Reporting.WinForms.ReportParameter();
                rpReportSvr.Name = "ReportSvr";
                rpReportSvr.Values.Add(cWINGAPSERVER);
                Microsoft.Reporting.WinForms.ReportParameter rpReportDB = new Microsoft.Reporting.WinForms.ReportParameter();
                rpReportDB.Name = "ReportDB";
                rpReportDB.Values.Add(cDB);
                Microsoft.Reporting.WinForms.ReportParameter rp1 = new Microsoft.Reporting.WinForms.ReportParameter();
                Microsoft.Reporting.WinForms.ReportParameter rp2 = new Microsoft.Reporting.WinForms.ReportParameter();
                Microsoft.Reporting.WinForms.ReportParameter rp3 = new Microsoft.Reporting.WinForms.ReportParameter();
                Microsoft.Reporting.WinForms.ReportParameter rp4 = new Microsoft.Reporting.WinForms.ReportParameter();
                Microsoft.Reporting.WinForms.ReportParameter rp5 = new Microsoft.Reporting.WinForms.ReportParameter();
                Microsoft.Reporting.WinForms.ReportParameter rp6 = new Microsoft.Reporting.WinForms.ReportParameter();
                Microsoft.Reporting.WinForms.ReportParameter rp7 = new Microsoft.Reporting.WinForms.ReportParameter();
                Microsoft.Reporting.WinForms.ReportParameter rp8 = new Microsoft.Reporting.WinForms.ReportParameter();
                Microsoft.Reporting.WinForms.ReportParameter rp9 = new Microsoft.Reporting.WinForms.ReportParameter();
                Microsoft.Reporting.WinForms.ReportParameter rp10 = new Microsoft.Reporting.WinForms.ReportParameter();
                // A pair is used only when its field name is non-empty. The value may still be
                // empty, in which case the parameter gets one empty-string value. Unused rp
                // objects stay unnamed and are never sent.
                if (cFIELD1.Length > 0)
                {
                    rp1.Name = cFIELD1;
                    rp1.Values.Add(cVALUE1);
                }
                if (cFIELD2.Length > 0)
                {
                    rp2.Name = cFIELD2;
                    rp2.Values.Add(cVALUE2);
                }
                if (cFIELD3.Length > 0)
                {
                    rp3.Name = cFIELD3;
                    rp3.Values.Add(cVALUE3);
                }
                if (cFIELD4.Length > 0)
                {
                    rp4.Name = cFIELD4;
                    rp4.Values.Add(cVALUE4);
                }
                if (cFIELD5.Length > 0)
                {
                    rp5.Name = cFIELD5;
                    rp5.Values.Add(cVALUE5);
                }
                if (cFIELD6.Length > 0)
                {
                    rp6.Name = cFIELD6;
                    rp6.Values.Add(cVALUE6);
                }
                if (cFIELD7.Length > 0)
                {
                    rp7.Name = cFIELD7;
                    rp7.Values.Add(cVALUE7);
                }
                if (cFIELD8.Length > 0)
                {
                    rp8.Name = cFIELD8;
                    rp8.Values.Add(cVALUE8);
                }
                if (cFIELD9.Length > 0)
                {
                    rp9.Name = cFIELD9;
                    rp9.Values.Add(cVALUE9);
                }
                if (cFIELD10.Length > 0)
                {
                    rp10.Name = cFIELD10;
                    rp10.Values.Add(cVALUE10);
                }
                // Parameters go to the server one per SetParameters call, in fixed order:
                // ReportSvr, ReportDB, then pairs 1 to 10, skipping unnamed ones.
                reportViewer3.ServerReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter[] { rpReportSvr});
                reportViewer3.ServerReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter[] { rpReportDB});
                if (cFIELD1.Length > 0)
                {
                    reportViewer3.ServerReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter[] { rp1 });
                }
                if (cFIELD2.Length > 0)
                {
                    reportViewer3.ServerReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter[] { rp2 });
                }
                if (cFIELD3.Length > 0)
                {
                    reportViewer3.ServerReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter[] { rp3 });
                }
                if (cFIELD4.Length > 0)
                {
                    reportViewer3.ServerReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter[] { rp4 });
                }
                if (cFIELD5.Length > 0)
                {
                    reportViewer3.ServerReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter[] { rp5 });
                }
                if (cFIELD6.Length > 0)
                {
                    reportViewer3.ServerReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter[] { rp6 });
                }
                if (cFIELD7.Length > 0)
                {
                    reportViewer3.ServerReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter[] { rp7 });
                }
                if (cFIELD8.Length > 0)
                {
                    reportViewer3.ServerReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter[] { rp8 });
                }
                if (cFIELD9.Length > 0)
                {
                    reportViewer3.ServerReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter[] { rp9 });
                }
                if (cFIELD10.Length > 0)
                {
                    reportViewer3.ServerReport.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter[] { rp10 });
                }
                // The cursor returns to the arrow before RefreshReport, which renders the report
                // with the path and parameters set above.
                Cursor = Cursors.Arrow;
                reportViewer3.RefreshReport();
            }
            else
            {
                // Browse mode reads one more config line: index 5 minus its first 13 characters is
                // the name of the report server's catalog database.
                string cGCSDBLOCATION = "";
                string cWINGAPSERVER = "";
                string cRSERVER = "";
                string cRSDBLOCATION = "";

                if (System.IO.File.Exists(@".\brameTro.config"))
                {
                    var lines = System.IO.File.ReadAllLines(@".\brameTro.config");
                    cWINGAPSERVER = lines[1].Substring(7);
                    cGCSDBLOCATION = lines[3].Substring(11);
                    cRSERVER = lines[4].Substring(10);
                    cRSDBLOCATION = lines[5].Substring(13);
                }
                System.Diagnostics.Debug.WriteLine(cRSERVER);
                // In this branch the suffix only changes the window title; the list below does not
                // depend on it.
                if (cGCSDBLOCATION.Substring(cGCSDBLOCATION.Length - 5, 5) == "GATCS")
                {
                    this.Text = "GATCS Reports";
                }
                SqlConnection spdconnection = new SqlConnection();
                spdconnection.ConnectionString = cGCSDBLOCATION;
                spdconnection.Open();
                // Selects the names of CATALOG rows with TYPE 2 whose PATH starts with
                // /COUNTYREPORTS, sorted by name. The catalog database name is bracket-quoted with
                // ']' doubled, as in the lookup query.
                String cSQL = "SELECT NAME FROM [" + cRSDBLOCATION.Replace("]", "]]") + "]";
                cSQL += ".dbo.CATALOG WHERE TYPE=2 AND PATH LIKE '/COUNTYREPORTS%' ORDER BY NAME ";

                SqlDataAdapter adapter = new SqlDataAdapter(cSQL, spdconnection);
                DataTable dt = new DataTable();
                // Fill runs the query on the already open connection; the connection is closed
                // afterwards while the filled table stays in memory.
                adapter.Fill(dt);
                spdconnection.Close();
                // Each NAME becomes one list item, in sorted order, and Preview later builds the
                // report path from the item's text.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    ListViewItem nvLi = new ListViewItem();
                    nvLi.Text = dr["NAME"].ToString();
                    listView1.Items.Add(nvLi);
                }
            }
        }

        /// <summary>
        /// Preview points the viewer at the configured report server and renders the report for the
        /// selected list entry.
        /// </summary>
        private void button1_Click_1(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            string cUSER = "";
            string cWINGAPSERVER = "";
            string cRSERVER = "";
            if (System.IO.File.Exists(@".\brameTro.config"))
            {
                var lines = System.IO.File.ReadAllLines(@".\brameTro.config");
                cWINGAPSERVER = lines[1].Substring(7);
                cUSER = lines[2].Substring(11);
                cRSERVER = lines[4].Substring(10);
            }
            this.reportViewer3.ProcessingMode = Microsoft.Reporting.WinForms.ProcessingMode.Remote;
            Microsoft.Reporting.WinForms.ServerReport serverReport = this.reportViewer3.ServerReport;
            ICredentials irsc = CredentialCache.DefaultCredentials;
            ReportServerCredentials rsc = serverReport.ReportServerCredentials;
            rsc.NetworkCredentials = irsc;
            MessageBox.Show(cRSERVER);
            serverReport.ReportServerUrl = new Uri(cRSERVER);
            // The server URL is applied before this check. With nothing selected, the viewer keeps
            // its previous report path and nothing is rendered; otherwise only the first selected
            // item is used.
            if (listView1.SelectedItems.Count == 0)
            {
                Cursor = Cursors.Arrow;
                return;
            }
            ListViewItem item = listView1.SelectedItems[0];
            // The path is /CountyReports/ plus the item text, so an item named Sales gives
            // /CountyReports/Sales.
            serverReport.ReportPath = "/CountyReports/" + item.Text;
            Cursor = Cursors.Arrow;
            reportViewer3.RefreshReport();
        }

        private void reportViewer3_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the report server's web portal. Every case-sensitive occurrence of ReportServer in
        /// the configured URL becomes Reports, so …/ReportServer turns into …/Reports. The result
        /// is handed to Process.Start, which opens it with the shell's default handler.
        /// </summary>
        private void pb_web_Click(object sender, EventArgs e)
        {
            string cRSERVER = "";
            if (System.IO.File.Exists(@".\brameTro.config"))
            {
                var lines = System.IO.File.ReadAllLines(@".\brameTro.config");
                cRSERVER = lines[4].Substring(10);
            }

            cRSERVER = cRSERVER.Replace("ReportServer", "Reports");
            System.Diagnostics.Process.Start(cRSERVER);
        }
    }
}
