/*
 * Drives Form1 end to end against two local servers that static fields start once: a TDS listener
 * backed by SQLite, loaded with a report catalog and one RALVORIA_SSRS row, and an HTTP listener
 * that echoes each render request as text. Each test first writes brameTro.config into a
 * per-process temp folder and makes that folder the working directory. It then builds a form,
 * reads its private controls through reflection and raises button clicks directly. The assertions
 * check the county list, the window title, the report path and the parameters that reach the
 * report server.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using brameTro;
using Microsoft.Reporting.WinForms;
using Xunit;

// The form keeps static state and reads its config from the working directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Form1Tests
{
    /// <summary>
    /// The process id in the folder name keeps concurrent test processes from overwriting each
    /// other's config file.
    /// </summary>
    static readonly string folder = Path.Combine(Path.GetTempPath(), "brameTro.Tests." + Process.GetCurrentProcess().Id);

    // Report 7 fills pair slots 1, 3 and 10 and leaves slot 2's name empty beside a value.
    static readonly string data = "ATTACH ':memory:' AS APPRAISAL; ATTACH ':memory:' AS ReportServer;"
        + "CREATE TABLE ReportServer.CATALOG (PATH, NAME, TYPE); INSERT INTO ReportServer.CATALOG VALUES"
        + " ('/CountyReports', 'CountyReports', 1), ('/CountyReports/Tax Digest', 'Tax Digest', 2),"
        + " ('/CountyReports/Logo', 'Logo', 3), ('/CountyReports/Appeals', 'Appeals', 2), ('/Other/Sales', 'Sales', 2);"
        + "CREATE TABLE APPRAISAL.RALVORIA_SSRS (RECID" + string.Concat(Enumerable.Range(1, 24).Select(i => ", c" + i)) + ");"
        + "INSERT INTO APPRAISAL.RALVORIA_SSRS VALUES (7, 'Sales', 'sales_list', '', '', 'FROM', '2026-01-01', '', 'unnamed',"
        + " 'TO', '2026-06-30'" + string.Concat(Enumerable.Repeat(", ''", 12)) + ", 'SORT', 'PRICE');";

    /// <summary>
    /// Port 0 lets the OS pick a free port, which is read back from the returned listener. The user
    /// ID and password are arbitrary values.
    /// </summary>
    static readonly string database = "Server=127.0.0.1," + ((IPEndPoint)SqlServer.Program.Start(0, data).LocalEndpoint).Port + ";User ID=t;Password=t";
    static readonly string reportServer = StartReportServer();

    /// <summary>
    /// Finds a free port by letting a TcpListener bind port 0 and then releasing it, and reuses
    /// that address as the HTTP prefix. The echo server answers under any path below the prefix, so
    /// the appended ReportServer path still reaches it.
    /// </summary>
    static string StartReportServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        ReportServer.Program.Start(address);
        return address + "ReportServer";
    }

    /// <summary>
    /// GetField returns null for an unknown name, so a misspelled field fails here with a
    /// NullReferenceException rather than a clearer message.
    /// </summary>
    static T Field<T>(Form1 form, string name) =>
        (T)typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

    /// <summary>Raises the button's Click event, which the designer wires to the form's handler.</summary>
    static void Click(Form1 form, string button) =>
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Field<Button>(form, button), new object[] { EventArgs.Empty });

    /// <summary>Clicks Preview and closes the message box that shows the server address.</summary>
    static void Preview(Form1 form)
    {
        // The timer ticks every 100 ms while the click handler runs. Each tick closes every open
        // form other than the one under test.
        using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
        {
            timer.Tick += (s, e) => { foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList()) box.Close(); };
            timer.Start();
            Click(form, "button1");
        }
    }

    /// <summary>Writes .\brameTro.config in a fresh working directory.</summary>
    static void Config(string dbLocation, string reportServer)
    {
        Directory.CreateDirectory(folder);
        // The form reads brameTro.config from the current directory, so every test must call this
        // before constructing a Form1.
        Environment.CurrentDirectory = folder;
        File.WriteAllLines("brameTro.config", new[] { "[brameTro]", "SERVER=sqlhost", "REPORTUSER=reports",
            "DBLOCATION=" + dbLocation, "REPORTSVR=" + reportServer, "RSDBLOCATION=ReportServer" });
    }

    [Fact]
    public void CountyListHoldsTheCountyReportsInNameOrder()
    {
        // Only catalog rows of type 2 under /CountyReports are expected, in name order. The folder
        // row (type 1), Logo (type 3) and /Other/Sales are left out.
        Config(database, reportServer);
        using (var form = new Form1("", 0))
        {
            form.Show();
            Assert.Equal(new[] { "Appeals", "Tax Digest" }, Field<ListView>(form, "listView1").Items.Cast<ListViewItem>().Select(item => item.Text));
            Assert.Equal("WinGAP Reporting", form.Text);
        }
        // Adding Database=GATCS to DBLOCATION is expected to change the title from "WinGAP
        // Reporting" to "GATCS Reports".
        Config(database + ";Database=GATCS", reportServer);
        using (var form = new Form1("", 0))
        {
            form.Show();
            Assert.Equal("GATCS Reports", form.Text);
        }
    }

    [Fact]
    public void PreviewShowsTheSelectedCountyReport()
    {
        Config(database, reportServer);
        using (var form = new Form1("", 0))
        {
            form.Show();
            ReportViewer viewer = Field<ReportViewer>(form, "reportViewer3");
            // With nothing selected in the list, Preview is expected to fall back to
            // wingapreports/prc_general.rdl.
            Preview(form);
            Assert.Equal("wingapreports/prc_general.rdl", viewer.ServerReport.ReportPath);

            // Item 1 in name order is Tax Digest.
            Field<ListView>(form, "listView1").Items[1].Selected = true;
            Preview(form);
            Assert.Equal(new Uri(reportServer), viewer.ServerReport.ReportServerUrl);
            Assert.Equal("/CountyReports/Tax Digest", viewer.ServerReport.ReportPath);
            // The echoed text is only the path, because a county report sends no parameters.
            Assert.Equal("/CountyReports/Tax Digest", viewer.Controls[0].Text);
        }
    }

    [Fact]
    public void SingleReportShowsItsRowWithItsNamedParameters()
    {
        Config(database, reportServer);
        // Row 7 gives c2 = sales_list as the report name, under /WingapReports. ReportSvr comes
        // from SERVER=sqlhost and ReportDB from the database argument. Only the named pairs FROM,
        // TO and SORT follow them.
        using (var form = new Form1("APPRAISAL", 7))
        {
            ReportViewer viewer = Field<ReportViewer>(form, "reportViewer3");
            // The bounds are checked before Show, so they must be set when the form is
            // constructed.
            Assert.Equal(new Rectangle(12, 12, 987, 536), viewer.Bounds);
            form.Show();
            Assert.False(Field<ListView>(form, "listView1").Visible || Field<Button>(form, "button1").Visible || Field<Button>(form, "pb_web").Visible);
            Assert.Equal("/WingapReports/sales_list", viewer.ServerReport.ReportPath);
            Assert.Equal(string.Join("\r\n", "/WingapReports/sales_list", "ReportSvr=sqlhost", "ReportDB=APPRAISAL",
                "FROM=2026-01-01", "TO=2026-06-30", "SORT=PRICE"), viewer.Controls[0].Text);
        }
        Config(database + ";Database=GATCS", reportServer);
        using (var form = new Form1("APPRAISAL", 7))
        {
            form.Show();
            Assert.Equal("/GatcsReports/sales_list", Field<ReportViewer>(form, "reportViewer3").ServerReport.ReportPath);
            Assert.Equal("GATCS Reports", form.Text);
        }
    }

    [Fact]
    public void WebBrowserOpensThePortalAddress()
    {
        // REPORTSVR is a local path here, so the expected portal address folder/Reports is an
        // executable script that Form1 can launch.
        Config(database, Path.Combine(folder, "ReportServer"));
        string portal = Path.Combine(folder, "Reports");
        File.WriteAllText(portal, "#!/bin/sh\ntouch \"$0.started\"\n");
        // The script path needs chmod and sh, so this test runs only on a Unix-like system.
        Process.Start("chmod", "+x " + portal).WaitForExit();
        // Removing a marker left by an earlier run means that a marker found later can only come
        // from this click.
        File.Delete(portal + ".started");

        Click(new Form1("", 0), "pb_web");

        // Polls for up to 50 × 100 ms = 5 s, because the script is started in a separate process.
        for (int i = 0; i < 50 && !File.Exists(portal + ".started"); i++)
            Thread.Sleep(100);
        Assert.True(File.Exists(portal + ".started"));
    }
}
