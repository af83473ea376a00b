using System.IO;
using LibreHardwareMonitor.Hardware;

namespace KelvinPro;

internal sealed class FanCtl
{
    public ISensor Sensor = null!;
    public TrackBar Bar = null!;
    public Label Pct = null!;
}

internal partial class MainForm : Form
{
    private const string Version = "1.0.0";

    private NavTabs _tabs = null!;
    private NotifyIcon? _tray;
    private SessionStats _stats;
    private Button _logBtn = null!;
    private Label _logLabel = null!;
    private StreamWriter? _logWriter;
    private bool _logging;
    private Label _storageText = null!, _networkText = null!, _sysText = null!;
    private bool _sysStaticLoaded;
    private string _sysOs = "", _sysBoard = "";
    private DateTime? _sysInstall, _winLastShutdown;
    private volatile bool _winReady;
    private CheckBox _manualFans = null!;
    private Panel _fanList = null!;
    private bool _fanBuilt;
    private string _llFolder = "";
    private bool _llAutostart, _llRecording;
    private string? _llCloudName;
    private double[] _llSum = null!, _llMin = null!, _llMax = null!;
    private long[] _llCnt = null!;
    private Label _llReport = null!, _llStatus = null!;
    private Button _llAnalyze = null!, _llToggle = null!;
    private TextBox _llPathBox = null!;
    private FlowLayoutPanel _llQuick = null!;
    private CheckBox _llAuto = null!;
    private bool _nbBusy;
    private Button _nbRun = null!;
    private Label _nbStatus = null!, _nbDetails = null!, _nbDownVal = null!, _nbUpVal = null!, _nbPingVal = null!;

    private void BuildUi()
    {
        _tabs = new NavTabs { Dock = DockStyle.Fill };
        _tabs.Detach = _ => DetachCurrentTab();
        foreach (var page in new[] { BuildSystemTab(), BuildFansTab(), BuildStorageTab(), BuildNetworkTab(), BuildRaceBenchTab(),
                                     BuildNetBenchTab(), BuildBottleneckTab(), BuildLongLogTab(), Build3DViewTab() })
        {
            // The build order is each page's home position when a detached page comes back.
            page.Tag = _tabs.TabCount;
            _tabs.TabPages.Add(page);
        }
        var strip = new Panel { Dock = DockStyle.Bottom, Height = 40, BackColor = Theme.Card2 };
        strip.Controls.Add(BuildToolbar());
        Controls.Add(_tabs);
        Controls.Add(strip);
        if (_tray == null) SetupTray();
    }

    /// <summary>Builds every control again (after a language change), on the same tab.</summary>
    private void RebuildUi()
    {
        foreach (var w in new List<Form>(_detached.Values)) w.Close();
        int sel = _tabs.SelectedIndex;
        SuspendLayout();
        var old = new List<Control>();
        foreach (Control c in Controls) old.Add(c);
        Controls.Clear();
        foreach (var c in old) c.Dispose();
        _fanBuilt = false;
        BuildUi();
        _tabs.SelectedIndex = Math.Min(Math.Max(sel, 0), _tabs.TabCount - 1);
        // The toolbar and the bottleneck tab are built idle; a running log or check is shown again.
        if (_logging) { _logBtn.Text = Loc.T("● Log to CSV: On"); _logBtn.ForeColor = Theme.Gpu; _logLabel.Text = Loc.F("log.to", ((FileStream)_logWriter!.BaseStream).Name); }
        if (_bnActive) { _bnStart.Text = Loc.T("■  Stop"); _bnStart.ForeColor = Theme.Hot; _bnGame.Enabled = _bnDur.Enabled = _bnDetect.Enabled = false; }
        ResumeLayout();
        Tick(null, null);
    }

    /// <summary>The selected page moves into its own window; closing that window puts it back in its place.</summary>
    private void DetachCurrentTab()
    {
        var page = _tabs.SelectedTab;
        if (page == null) return;
        var win = new Form
        {
            Text = "KelvinPRO — " + page.Text, Icon = Icon, BackColor = Theme.Bg, ForeColor = Theme.Text, Font = Font,
            ClientSize = new Size(900, 600), StartPosition = FormStartPosition.Manual, Location = Cursor.Position,
        };
        // A neighbour is selected first: Mono leaves the page area blank when the selected page goes.
        int at = _tabs.SelectedIndex;
        if (_tabs.TabCount > 1) _tabs.SelectedIndex = at + 1 < _tabs.TabCount ? at + 1 : at - 1;
        _tabs.TabPages.Remove(page);
        // A TabPage only lives in a TabControl, so its content moves into the window and back.
        while (page.Controls.Count > 0) win.Controls.Add(page.Controls[0]);
        _detached[page] = win;
        win.FormClosed += (_, _) =>
        {
            _detached.Remove(page);
            if (IsDisposed) return;
            while (win.Controls.Count > 0) page.Controls.Add(win.Controls[0]);
            int home = 0;
            while (home < _tabs.TabCount && (int)_tabs.TabPages[home].Tag < (int)page.Tag) home++;
            var shown = _tabs.SelectedTab;
            _tabs.TabPages.Insert(home, page);
            // Mono shows and hides pages by index, which the insert shifts: the page shown meanwhile is
            // hidden and the returned one selected afresh.
            shown?.Hide();
            _tabs.SelectedIndex = -1;
            _tabs.SelectedTab = page;
        };
        win.Show(this);
    }

    /// <summary>Handle of the topmost visible control of this app's open forms under a screen point.</summary>
    private static IntPtr WindowFromPoint(Point screen)
    {
        for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
        {
            Control c = Application.OpenForms[i];
            if (!c.Visible || !c.Bounds.Contains(screen)) continue;
            Control? child;
            while ((child = c.GetChildAtPoint(c.PointToClient(screen), GetChildAtPointSkip.Invisible)) != null) c = child;
            return c.Handle;
        }
        return IntPtr.Zero;
    }

    private void Tick(object? sender, EventArgs? e)
    {
        _hub.Update();
        var cpu = _hub.FindCpu();
        var gpu = _hub.FindGpu();
        var mem = _hub.FindMemory();
        _cpuTempOk = SensorHub.Max(cpu, SensorType.Temperature) != null;
        UpdateSystem(cpu!, gpu!);
        UpdateFans();
        UpdateStorage();
        UpdateNetwork();
        UpdateTray(cpu!, gpu!);
        float sysPower = SensorVal(SensorHub.Sensor(cpu, SensorType.Power, "Package"))
                       + SensorVal(SensorHub.Sensor(gpu, SensorType.Power, "GPU Package"));
        LogRow(cpu!, gpu!, mem!, sysPower);
        LongLogTick(cpu, gpu, mem);
        BottleneckTick(cpu, gpu, mem);
    }

    /// <summary>Mean of the CPU's per-core clocks, 0 without any.</summary>
    private double CpuLiveMhz()
    {
        var cpu = _hub.FindCpu();
        if (cpu == null) return 0;
        var clocks = new List<ISensor>();
        SensorHub.Collect(cpu, SensorType.Clock, clocks);
        double sum = 0; int n = 0;
        foreach (var s in clocks)
            if (s.Name.StartsWith("Core #", StringComparison.Ordinal) && s.Value is float v) { sum += v; n++; }
        return n > 0 ? sum / n : 0;
    }

    /// <summary>The fan sensor with the highest reading.</summary>
    private ISensor? TopFan()
    {
        var fans = new List<ISensor>();
        foreach (var hw in _hub.Hardware) SensorHub.Collect(hw, SensorType.Fan, fans);
        ISensor? top = null;
        foreach (var f in fans) if (f.Value.HasValue && (top == null || f.Value.Value > top.Value!.Value)) top = f;
        return top;
    }

    /// <summary>A tile in cell (col, 0): title, big value (returned) and unit.</summary>
    private Label MkStat(TableLayoutPanel grid, int col, string title, string unit, Color c)
    {
        var tile = new Panel { Dock = DockStyle.Fill, BackColor = Theme.Card, Margin = new Padding(6) };
        var val = new Label { Dock = DockStyle.Fill, Text = "—", ForeColor = c, TextAlign = ContentAlignment.MiddleCenter,
                              Font = new Font("Segoe UI", 24f, FontStyle.Bold) };
        tile.Controls.Add(val);
        tile.Controls.Add(new Label { Dock = DockStyle.Top, Height = 24, Text = title, ForeColor = Theme.Sub,
                                      TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Segoe UI", 8.5f, FontStyle.Bold) });
        tile.Controls.Add(new Label { Dock = DockStyle.Bottom, Height = 22, Text = unit, ForeColor = Theme.Sub,
                                      TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Segoe UI", 8.5f) });
        grid.Controls.Add(tile, col, 0);
        return val;
    }

    /// <summary>The benches post to the UI thread the way the bottleneck check does.</summary>
    private void RbInvoke(Action a) => BnInvoke(a);

    /// <summary>Shows the long-log analysis when the window opens and history exists.</summary>
    private void StartSummaryLoad()
    {
        var folder = _llFolder;
        if (string.IsNullOrEmpty(folder)) return;
        HealthLog.HistoryStats(folder, out int files, out _, out _, out _);
        if (files == 0) return;
        _ = System.Threading.Tasks.Task.Run(() =>
        {
            try { var text = HealthLog.Analyze(folder); RbInvoke(() => _llReport.Text = text); } catch { }
        });
    }

    /// <summary>Configured RAM speed from WMI, "" where WMI has none.</summary>
    private static string ReadRamSpeed()
    {
        foreach (var mo in SysInfo.Wmi("SELECT ConfiguredClockSpeed FROM Win32_PhysicalMemory"))
        {
            try { int mts = Convert.ToInt32(mo["ConfiguredClockSpeed"]); if (mts > 0) return mts + " MT/s"; }
            catch { }
        }
        return "";
    }
}
