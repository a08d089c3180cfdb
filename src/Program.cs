using System;
using System.Windows.Forms;

namespace brameTro
{
    static class Program
    {
        /// <summary>
        /// The calling application starts the program as brameTro.exe &lt;database&gt; &lt;report number&gt;;
        /// with no arguments it lists the county reports.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string cDBNAME = args.Length > 0 ? args[0] : "";
            int nReportNumber = args.Length > 1 ? int.Parse(args[1]) : 0;
            Application.Run(new Form1(cDBNAME, nReportNumber));
        }
    }
}
