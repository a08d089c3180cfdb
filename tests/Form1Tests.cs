using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using brameTro;
using Xunit;

// The form keeps static state and reads its config from the working directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Form1Tests
{
    static readonly string folder = Path.Combine(Path.GetTempPath(), "brameTro.Tests." + Process.GetCurrentProcess().Id);

    static T Field<T>(Form1 form, string name) =>
        (T)typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

    /// <summary>Raises the button's Click event, which the designer wires to the form's handler.</summary>
    static void Click(Form1 form, string button) =>
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Field<Button>(form, button), new object[] { EventArgs.Empty });

    /// <summary>Writes .\brameTro.config in a fresh working directory.</summary>
    static void Config(string dbLocation, string reportServer)
    {
        Directory.CreateDirectory(folder);
        Environment.CurrentDirectory = folder;
        File.WriteAllLines("brameTro.config", new[] { "[brameTro]", "SERVER=sqlhost", "REPORTUSER=reports",
            "DBLOCATION=" + dbLocation, "REPORTSVR=" + reportServer, "RSDBLOCATION=ReportServer" });
    }

    [Fact]
    public void WebBrowserOpensThePortalAddress()
    {
        Config("Server=127.0.0.1,1;Database=APPRAISAL", Path.Combine(folder, "ReportServer"));
        string portal = Path.Combine(folder, "Reports");
        File.WriteAllText(portal, "#!/bin/sh\ntouch \"$0.started\"\n");
        Process.Start("chmod", "+x " + portal).WaitForExit();
        File.Delete(portal + ".started");

        Click(new Form1("", 0), "pb_web");

        for (int i = 0; i < 50 && !File.Exists(portal + ".started"); i++)
            Thread.Sleep(100);
        Assert.True(File.Exists(portal + ".started"));
    }
}
