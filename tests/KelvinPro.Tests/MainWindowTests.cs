/*
 * Drives the main window end to end. It checks the tab list and the navigation probe, and checks
 * that detaching a tab and closing its window puts the page back in place. It checks that the CSV
 * log writes a header and one row per tick, including across a language switch. It also checks
 * that the bottleneck check refuses to start without a game and names the GPU when the fake hwmon
 * reports it fully busy. Private methods such as Tick and ToggleLogging are reached by reflection
 * through Call.
 */
using System.IO;
using System.Reflection;

namespace KelvinPro.Tests;

public class MainWindowTests
{
    /// <summary>
    /// Invokes a private instance method by name; a name that does not exist makes the
    /// null-forgiving lookup throw.
    /// </summary>
    static object? Call(object o, string name, params object?[] args) =>
        o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(o, args);

    [Fact]
    public void Window_opens_with_every_tab_and_each_nav_tab_takes_a_click()
    {
        using var f = TestKit.OpenForm();
        var tabs = TestKit.Get<TabControl>(f, "_tabs");
        var titles = tabs.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray();
        Assert.Equal(new[] { "System Statistics", "Fans", "Storage", "Network", "Race Bench", "Speed Test",
                             "Bottleneck", "Long Time Logging", "3D View" }, titles);
        var report = f.TestNavProbe();
        // The probe report must hold one "  OK  " line for each of the nine tabs.
        Assert.Equal(9, report.Split('\n').Count(l => l.TrimEnd().Contains("  OK  ")));
        Assert.DoesNotContain("DEAD", report);
    }

    [Fact]
    public void Detached_tab_returns_to_its_place_when_its_window_closes()
    {
        using var f = TestKit.OpenForm();
        var tabs = TestKit.Get<TabControl>(f, "_tabs");
        tabs.SelectedIndex = 2;
        var page = tabs.SelectedTab;
        Call(f, "DetachCurrentTab");
        var shown = tabs.SelectedTab;
        // Detaching drops the page from the tab control, 9 → 8.
        Assert.Equal(8, tabs.TabCount);
        var win = Application.OpenForms.Cast<Form>().Single(w => w.Text.EndsWith(page.Text));
        Assert.NotEmpty(win.Controls.Cast<Control>());
        win.Close();
        Application.DoEvents();
        // After the window closes, the page must come back at its old index 2, not at the end.
        Assert.Same(page, tabs.TabPages[2]);
        Assert.NotEmpty(page.Controls.Cast<Control>());
        Assert.True(page.Visible);
        Assert.False(shown.Visible);
    }

    [Fact]
    public void Csv_log_writes_its_header_and_a_row_per_tick()
    {
        using var f = TestKit.OpenForm();
        Call(f, "ToggleLogging");
        // The file path is read while logging is on, because the second ToggleLogging leaves the
        // writer closed.
        var path = TestKit.Get<StreamWriter>(f, "_logWriter").BaseStream is FileStream fs ? fs.Name : "";
        // Switching language rebuilds the window while the log runs, and the German button text
        // shows logging stayed on.
        try { f.TestSwitchLang(Lang.De); Assert.Equal("● CSV-Log: An", TestKit.Get<Button>(f, "_logBtn").Text); }
        finally { Loc.Current = Lang.En; }
        Call(f, "Tick", null, null);
        Call(f, "Tick", null, null);
        Call(f, "ToggleLogging");
        var lines = File.ReadAllLines(path);
        File.Delete(path);
        Assert.StartsWith("Time,CPU Temp (C)", lines[0]);
        Assert.Equal(4, lines.Length); // the rebuild ticks once
        // Each data row must have 11 fields.
        Assert.All(lines.Skip(1), l => Assert.Equal(11, l.Split(',').Length));
    }

    [Fact]
    public void Bottleneck_check_names_a_fully_loaded_gpu_and_asks_for_a_game_first()
    {
        // The fake hwmon reports the GPU at 100 % busy, so the verdict has to name it.
        using var f = TestKit.OpenForm(TestKit.Hwmon(gpuBusy: 100));
        var game = TestKit.Get<ComboBox>(f, "_bnGame");
        var status = TestKit.Get<Label>(f, "_bnStatus");
        // An empty game list makes the first toggle stop at its prompt instead of starting.
        game.Items.Clear();
        Call(f, "ToggleBottleneck");
        Assert.Contains("Pick a game first", status.Text);

        game.Items.Add("testgame");
        game.SelectedIndex = 0;
        Call(f, "ToggleBottleneck");
        // Five ticks, 300 ms apart, give the check samples to judge from.
        for (int i = 0; i < 5; i++) { Thread.Sleep(300); Call(f, "Tick", null, null); }
        Call(f, "ToggleBottleneck");
        Assert.Contains("GPU IS THE BOTTLENECK", TestKit.Get<Label>(f, "_bnVerdict").Text);
        Assert.Equal("Done — result below.", status.Text);
    }
}
