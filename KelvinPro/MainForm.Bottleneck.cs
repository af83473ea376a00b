/*
 * Runs a timed check on one chosen running program. The check samples GPU load, per-core CPU load,
 * RAM use and that process's CPU time. Each sample is classified as RAM-bound, balanced,
 * GPU-bound, CPU-bound or neither maxed, and a text verdict is written when the run ends.
 * BuildBottleneckTab builds the controls and starts a background AutoDetectGame that preselects
 * the busiest window. ToggleBottleneck resets every _bn sum, counter and baseline and sets
 * _bnActive; only then does BottleneckTick, which is called from outside with the hardware
 * objects, add one sample per call. Each tick can end the run through FinishBottleneck, which
 * restores the controls and shows BnVerdictText.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using LibreHardwareMonitor.Hardware;

namespace KelvinPro;

internal partial class MainForm : Form
{
    /// <summary>
    /// A core at or above 92% counts as pinned, the GPU counts as high at or above 97%, and RAM at
    /// or above 95% makes a sample RAM-bound; these thresholds are compared with &gt;= in
    /// BottleneckTick.
    /// </summary>
    private const float BN_CORE_PINNED = 92f, BN_GPU_HIGH = 97f, BN_RAM_HIGH = 95f;
    private ComboBox _bnGame = null!, _bnDur = null!;
    private Button _bnDetect = null!, _bnStart = null!;
    private Label _bnStatus = null!, _bnVerdict = null!;
    private Label _bnGpuHdr = null!, _bnCpuHdr = null!;
    private Sparkline _bnGpuSpark = null!, _bnCpuSpark = null!;
    private Panel _bnGraphs = null!;

    /// <summary>
    /// While true, BottleneckTick accumulates samples and AutoDetectGame leaves the game selection
    /// alone.
    /// </summary>
    private bool _bnActive;
    private DateTime _bnStartTime;
    private int _bnDurSec;
    private Process? _bnProc;
    /// <summary>
    /// The process CPU time and UTC time of the previous reading form the baseline for the next
    /// per-tick CPU delta.
    /// </summary>
    private TimeSpan _bnPrevCpu;
    private DateTime _bnPrevAt;
    private int _bnCoreCount;
    private int _bnSamples;
    /// <summary>
    /// Running totals that BnVerdictText divides by _bnSamples to get averages.
    /// </summary>
    private double _bnGpuSum, _bnCpuTotalSum, _bnMaxCoreSum, _bnCoresPinnedSum, _bnRamSum;
    private double _bnProcPeak, _bnRamPeak;
    /// <summary>
    /// Exactly one of these five counters is incremented per sample, so together they always add up
    /// to _bnSamples.
    /// </summary>
    private int _bnCpuBound, _bnGpuBound, _bnRamBound, _bnBalanced, _bnNeither;

    private TabPage BuildBottleneckTab()
    {
        var tab = new TabPage(Loc.T("Bottleneck")) { BackColor = Theme.Bg, Padding = new Padding(10) };
        var outer = new Panel { Dock = DockStyle.Fill, BackColor = Theme.Card2, Padding = new Padding(12, 10, 12, 10) };
        tab.Controls.Add(outer);
        // Docked controls are laid out last-added first, so the button row (added last) ends up
        // topmost, then the status line, then the graphs, and this result panel fills what is
        // left.
        var result = new Panel { Dock = DockStyle.Fill, BackColor = Theme.Card2, AutoScroll = true };
        _bnVerdict = new Label { AutoSize = true, UseMnemonic = false, Font = new Font("Consolas", 9.5f), ForeColor = Theme.Text, Text = BnIntroText() };
        result.Controls.Add(_bnVerdict);
        outer.Controls.Add(result);

        _bnGraphs = new Panel { Dock = DockStyle.Top, Height = 170, BackColor = Theme.Card2 };
        _bnGpuHdr = MkHdr(Loc.T("GPU load  (%)"), Theme.Gpu);
        _bnCpuHdr = MkHdr(Loc.T("Busiest CPU core  (%)"), Theme.Cpu);
        _bnGpuSpark = new Sparkline(600) { LineColor = Theme.Gpu, YUnit = "%", XSpanLabel = "" };
        // Both graphs show percentages, so the Y axis is pinned at 100 instead of following the
        // data.
        _bnGpuSpark.SetFixedMax(100);
        _bnCpuSpark = new Sparkline(600) { LineColor = Theme.Cpu, YUnit = "%", XSpanLabel = "" };
        _bnCpuSpark.SetFixedMax(100);
        _bnGraphs.Controls.Add(_bnGpuHdr);
        _bnGraphs.Controls.Add(_bnGpuSpark);
        _bnGraphs.Controls.Add(_bnCpuHdr);
        _bnGraphs.Controls.Add(_bnCpuSpark);
        // Re-splits the panel into two halves whenever its size changes.
        _bnGraphs.Resize += (_, _) => LayoutBnGraphs();
        outer.Controls.Add(_bnGraphs);

        _bnStatus = new Label { Dock = DockStyle.Top, Height = 30, TextAlign = ContentAlignment.MiddleLeft,
            Font = new Font("Segoe UI", 9.5f, FontStyle.Bold), ForeColor = Theme.Sub,
            Text = Loc.T("Idle — pick your game, then press Start.") };
        outer.Controls.Add(_bnStatus);

        var row = new Panel { Dock = DockStyle.Top, Height = 40, BackColor = Theme.Card2 };
        var gameLbl = MkLbl(Loc.T("Game:")); gameLbl.Location = new Point(0, 11); row.Controls.Add(gameLbl);
        _bnGame = MkCombo(); _bnGame.Location = new Point(52, 8); _bnGame.Width = 260; row.Controls.Add(_bnGame);
        _bnDetect = MakeButton(Loc.T("Detect"), 0); _bnDetect.Width = 78; _bnDetect.Location = new Point(320, 7);
        // The list refresh runs on the UI thread; auto-detect goes to the thread pool because it
        // sleeps for 700 ms, and it posts its pick back through BnInvoke.
        _bnDetect.Click += (_, _) => { RefreshProcessList(); _ = System.Threading.Tasks.Task.Run(AutoDetectGame); };
        row.Controls.Add(_bnDetect);
        var forLbl = MkLbl(Loc.T("for")); forLbl.Location = new Point(408, 11); row.Controls.Add(forLbl);
        _bnDur = MkCombo(); _bnDur.Location = new Point(446, 8); _bnDur.Width = 82;
        _bnDur.Items.AddRange(new object[] { Loc.T("1 min"), Loc.T("3 min"), Loc.T("5 min"), Loc.T("10 min") });
        // Index 2 is "5 min", the same 300 seconds DurSeconds falls back to.
        _bnDur.SelectedIndex = 2;
        row.Controls.Add(_bnDur);
        _bnStart = MakeButton(Loc.T("▶  Start bottleneck check"), 0); _bnStart.AutoSize = true; _bnStart.Width = 200;
        _bnStart.Location = new Point(540, 7); _bnStart.ForeColor = Theme.Gpu;
        _bnStart.Click += (_, _) => ToggleBottleneck();
        row.Controls.Add(_bnStart);
        outer.Controls.Add(row);

        // The list is filled and a busiest-window guess is started as soon as the tab is built, so
        // it usually has a selection before the user presses anything.
        RefreshProcessList();
        _ = System.Threading.Tasks.Task.Run(AutoDetectGame);
        return tab;
    }

    // Put the two live graphs side by side, labels above.
    private void LayoutBnGraphs()
    {
        if (_bnGraphs == null) return;
        int w = _bnGraphs.ClientSize.Width, h = _bnGraphs.ClientSize.Height;
        // An 18-pixel gap separates the halves: a width of 618 gives half 300, so the CPU graph
        // starts at x 318. Each graph sits 20 pixels down, under an 18-pixel header, and is h - 22
        // tall (148 for the 170-pixel panel).
        int half = (w - 18) / 2;
        _bnGpuHdr.SetBounds(0, 0, half, 18);
        _bnGpuSpark.SetBounds(0, 20, half, h - 22);
        _bnCpuHdr.SetBounds(half + 18, 0, half, 18);
        _bnCpuSpark.SetBounds(half + 18, 20, half, h - 22);
    }

    private static Label MkLbl(string t) => new Label { AutoSize = true, Text = t, ForeColor = Theme.Sub,
        Font = new Font("Segoe UI", 9f), BackColor = Color.Transparent };

    private static Label MkHdr(string t, Color c) => new Label { AutoSize = false, Text = t, ForeColor = c,
        Font = new Font("Segoe UI", 8.5f, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft };

    private static ComboBox MkCombo() => new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, FlatStyle = FlatStyle.Flat,
        BackColor = Theme.Card, ForeColor = Theme.Text, Font = new Font("Segoe UI", 9f) };

    // Real "running windows" only: has a visible window, a title, and is not this app itself.
    private static bool IsCandidate(Process p)
    {
        // Any exception while reading process properties (for example a process that has exited)
        // makes it a non-candidate rather than failing the scan.
        try
        {
            if (p.MainWindowHandle == IntPtr.Zero) return false;
            if (string.IsNullOrEmpty(p.MainWindowTitle)) return false;
            // Excludes this app by process name, case-insensitively.
            if (p.ProcessName.Equals("KelvinPro", StringComparison.OrdinalIgnoreCase)) return false;
            return true;
        }
        catch { return false; }
    }

    // Fill the list only with what's visibly running — sorted, no duplicates.
    private void RefreshProcessList()
    {
        if (_bnGame == null) return;
        // The current choice is remembered so a refresh does not throw away the user's selection
        // if that program is still running.
        var keep = _bnGame.SelectedItem as string;
        // The case-insensitive sorted set collapses several processes with the same name into one
        // entry.
        var names = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var p in Process.GetProcesses()) if (IsCandidate(p)) names.Add(p.ProcessName);
        _bnGame.Items.Clear();
        foreach (var n in names) _bnGame.Items.Add(n);
        // After Items.Clear nothing is selected, so when the old choice is gone the first name in
        // sorted order is picked.
        if (keep != null && _bnGame.Items.Contains(keep)) _bnGame.SelectedItem = keep;
        else if (_bnGame.Items.Count > 0 && _bnGame.SelectedIndex < 0) _bnGame.SelectedIndex = 0;
    }

    // Sample every visible process's CPU time twice and pick the busiest one as the game.
    private void AutoDetectGame()
    {
        try
        {
            // Takes two CPU-time readings 700 ms apart; the candidate whose TotalProcessorTime
            // grew the most is taken as the game.
            var cands = new List<Process>();
            foreach (var p in Process.GetProcesses()) if (IsCandidate(p)) cands.Add(p);
            var first = new Dictionary<int, TimeSpan>();
            // A process whose first reading throws has no entry and is skipped in the second pass.
            foreach (var p in cands) { try { first[p.Id] = p.TotalProcessorTime; } catch { } }
            Thread.Sleep(700);
            string? best = null;
            // Starting below zero lets a process with zero CPU growth still win when it is the
            // only readable one.
            double bestMs = -1;
            foreach (var p in cands)
            {
                try
                {
                    if (!first.ContainsKey(p.Id)) continue;
                    p.Refresh();
                    double d = (p.TotalProcessorTime - first[p.Id]).TotalMilliseconds;
                    if (d > bestMs) { bestMs = d; best = p.ProcessName; }
                }
                catch { }
            }
            if (best == null) return;
            // The selection is changed on the UI thread, and not at all while a check is running.
            // The name is added if the list was refreshed without it in the meantime.
            BnInvoke(() =>
            {
                if (_bnActive) return;
                if (!_bnGame.Items.Contains(best)) _bnGame.Items.Add(best);
                _bnGame.SelectedItem = best;
            });
        }
        catch { }
    }

    /// <summary>
    /// Posts asynchronously and only once the window handle exists; calls made before that, or that
    /// throw, are silently dropped.
    /// </summary>
    private void BnInvoke(Action a) { try { if (IsHandleCreated) BeginInvoke(a); } catch { } }

    /// <summary>
    /// Reads the leading number before the first space of the chosen text, so "10 min" gives 10 and
    /// returns 600. Text that does not start with a number and a space falls back to 300 seconds.
    /// </summary>
    private int DurSeconds()
    {
        var s = _bnDur.SelectedItem as string;
        if (!string.IsNullOrEmpty(s))
        {
            int sp = s.IndexOf(' ');
            if (sp > 0 && int.TryParse(s.Substring(0, sp), out int m)) return m * 60;
        }
        return 300;
    }

    private void ToggleBottleneck()
    {
        // The same button stops a running check, and that path counts as stopped by the user.
        if (_bnActive) { FinishBottleneck(stoppedByUser: true); return; }
        var name = _bnGame.SelectedItem as string;
        if (string.IsNullOrEmpty(name)) { _bnStatus.Text = Loc.T("Pick a game first — press Detect if the list is empty."); return; }
        _bnProc = null;
        // With several processes of that name only the first is watched. If none is found, _bnProc
        // stays null, so the game's own CPU share is not measured and the run can only end by time
        // or by the user.
        try { var ps = Process.GetProcessesByName(name); if (ps.Length > 0) _bnProc = ps[0]; } catch { }
        _bnProcName = name;
        _bnDurSec = DurSeconds();
        _bnCoreCount = Environment.ProcessorCount;
        _bnSamples = 0;
        // Every accumulator is cleared here because BnVerdictText averages over whatever these
        // hold.
        _bnGpuSum = _bnCpuTotalSum = _bnMaxCoreSum = _bnCoresPinnedSum = _bnRamSum = 0;
        _bnProcPeak = _bnRamPeak = 0;
        _bnCpuBound = _bnGpuBound = _bnRamBound = _bnBalanced = _bnNeither = 0;
        _bnPrevAt = DateTime.UtcNow;
        // Sets the baseline for the first CPU delta; without it the first tick would count all CPU
        // time the process used since it started.
        try { _bnPrevCpu = _bnProc != null ? _bnProc.TotalProcessorTime : TimeSpan.Zero; }
        catch { _bnPrevCpu = TimeSpan.Zero; }
        if (_bnGpuSpark != null) _bnGpuSpark.Clear();
        if (_bnCpuSpark != null) _bnCpuSpark.Clear();
        _bnStartTime = DateTime.UtcNow;
        _bnActive = true;
        _bnStart.Text = Loc.T("■  Stop"); _bnStart.ForeColor = Theme.Hot;
        // Game, duration and detect stay disabled for the whole run so the settings cannot change
        // mid-check.
        _bnGame.Enabled = _bnDur.Enabled = _bnDetect.Enabled = false;
        _bnVerdict.Text = Loc.F("bn.analysing", name);
    }

    private void BottleneckTick(IHardware? cpu, IHardware? gpu, IHardware? mem)
    {
        if (!_bnActive) return;
        bool exited = false;
        if (_bnProc != null)
        {
            // Any failure to refresh or query the process is treated as the game having exited.
            try { _bnProc.Refresh(); exited = _bnProc.HasExited; }
            catch { exited = true; }
        }

        // SensorVal turns a missing sensor or value into 0, so a missing GPU reading counts as 0%
        // load.
        float gpuLoad = SensorVal(SensorHub.Sensor(gpu, SensorType.Load, "GPU Core"));
        float cpuTotal = SensorVal(SensorHub.Sensor(cpu, SensorType.Load, "CPU Total"));
        float maxCore = 0; int pinned = 0;
        if (cpu != null)
        {
            var cores = new List<ISensor>();
            SensorHub.Collect(cpu, SensorType.Load, cores);
            foreach (var c in cores)
            {
                if (!c.Value.HasValue) continue;
                // Only load sensors named "CPU Core #…" count; maxCore ends as the busiest core
                // and pinned as the number of cores at or above 92%.
                if (!c.Name.StartsWith("CPU Core #", StringComparison.OrdinalIgnoreCase)) continue;
                float v = c.Value.Value;
                if (v > maxCore) maxCore = v;
                if (v >= BN_CORE_PINNED) pinned++;
            }
        }

        float ramPct = 0;
        if (mem != null)
        {
            var used = SensorHub.Sensor(mem, SensorType.Data, "Memory Used");
            var avail = SensorHub.Sensor(mem, SensorType.Data, "Memory Available");
            if (used != null && used.Value.HasValue && avail != null && avail.Value.HasValue)
            {
                // RAM percent is used / (used + available) × 100. For example, 15 used and 1
                // available give 93.75%, which is just under the RAM-bound threshold. A zero total
                // leaves it at 0.
                float tot = used.Value.Value + avail.Value.Value;
                if (tot > 0) ramPct = used.Value.Value / tot * 100f;
            }
        }

        // NaN marks "not measured this tick" (no process, exited, zero elapsed time or a read
        // failure), and such ticks never update the peak.
        double procPct = double.NaN;
        if (_bnProc != null && !exited)
        {
            try
            {
                var now = DateTime.UtcNow; var cur = _bnProc.TotalProcessorTime;
                double d = (now - _bnPrevAt).TotalMilliseconds;
                if (d > 0)
                {
                    // The CPU time delta is divided by wall time times core count. For example,
                    // 4000 ms of CPU over 1000 ms on 8 cores gives 4000 / 8000 × 100 = 50%. The
                    // result is clamped to 0–100.
                    procPct = (cur - _bnPrevCpu).TotalMilliseconds / (d * _bnCoreCount) * 100.0;
                    if (procPct < 0) procPct = 0;
                    if (procPct > 100) procPct = 100;
                }
                // The baseline moves forward on every successful read, so each tick measures only
                // the time since the previous one.
                _bnPrevCpu = cur; _bnPrevAt = now;
            }
            catch { }
        }

        bool ramBound = ramPct >= BN_RAM_HIGH;
        bool gpuHigh = gpuLoad >= BN_GPU_HIGH;
        bool cpuHigh = maxCore >= BN_CORE_PINNED;
        string cls;
        // The checks run in order: RAM first, then both high (balanced), then GPU only, then CPU
        // only. GPU 98%, busiest core 95% and RAM 80% give balanced, while RAM at 96% makes the
        // sample RAM-bound whatever the others show.
        if (ramBound) { _bnRamBound++; cls = Loc.T("RAM-bound"); }
        else if (gpuHigh && cpuHigh) { _bnBalanced++; cls = Loc.T("balanced"); }
        else if (gpuHigh) { _bnGpuBound++; cls = Loc.T("GPU-bound"); }
        else if (cpuHigh) { _bnCpuBound++; cls = Loc.T("CPU-bound"); }
        else { _bnNeither++; cls = Loc.T("neither maxed"); }

        _bnSamples++;
        _bnGpuSum += gpuLoad; _bnCpuTotalSum += cpuTotal; _bnMaxCoreSum += maxCore;
        _bnCoresPinnedSum += pinned; _bnRamSum += ramPct;
        if (!double.IsNaN(procPct) && procPct > _bnProcPeak) _bnProcPeak = procPct;
        if (ramPct > _bnRamPeak) _bnRamPeak = ramPct;

        if (_bnGpuSpark != null) _bnGpuSpark.Push(gpuLoad);
        if (_bnCpuSpark != null) _bnCpuSpark.Push(maxCore);

        // Time left comes from the wall clock since start, not from the sample count, and is
        // clamped at 0 before being shown as minutes and seconds.
        int elapsed = (int)(DateTime.UtcNow - _bnStartTime).TotalSeconds;
        int left = Math.Max(0, _bnDurSec - elapsed);
        _bnStatus.Text = Loc.F("bn.status", _bnProcName, left / 60, left % 60, gpuLoad, maxCore, pinned, ramPct, cls);

        // An exited game is reported ahead of a finished timer, and its note is passed on to the
        // status line and the verdict.
        if (exited) FinishBottleneck(stoppedByUser: false, note: Loc.T("The game closed before the check finished."));
        else if (elapsed >= _bnDurSec) FinishBottleneck(stoppedByUser: false);
    }

    private void FinishBottleneck(bool stoppedByUser, string? note = null)
    {
        _bnActive = false;
        _bnStart.Text = Loc.T("▶  Start bottleneck check"); _bnStart.ForeColor = Theme.Gpu;
        _bnGame.Enabled = _bnDur.Enabled = _bnDetect.Enabled = true;
        // The note, or the generic done text, is shown only when at least one sample was
        // collected.
        _bnStatus.Text = _bnSamples == 0 ? Loc.T("Stopped — no samples collected.")
                       : (note ?? Loc.T("Done — result below."));
        _bnVerdict.Text = BnVerdictText(stoppedByUser, note);
    }

    private static float SensorVal(ISensor? s) => (s != null && s.Value.HasValue) ? s.Value.Value : 0f;

    private string BnIntroText() => Loc.T("bn.intro");

    private string BnVerdictText(bool stoppedByUser, string? note)
    {
        var ci = System.Globalization.CultureInfo.InvariantCulture;
        if (_bnSamples == 0)
            return Loc.T("No data was collected — the check ran too briefly. Try again and let it run.");

        double gpu = _bnGpuSum / _bnSamples, cpuTotal = _bnCpuTotalSum / _bnSamples;
        double maxCore = _bnMaxCoreSum / _bnSamples, pinned = _bnCoresPinnedSum / _bnSamples;
        double ram = _bnRamSum / _bnSamples;
        int total = _bnSamples;
        // Each share is rounded to a whole percent of all samples: 1 of 3 shows as "33%".
        Func<int, string> pct = c => (100.0 * c / total).ToString("0", ci) + "%";

        int classified = _bnCpuBound + _bnGpuBound + _bnRamBound + _bnBalanced;
        bool ramHeadline = false;
        string title, rec;
        // "Neither" wins when no sample was classified or more than 60% were neither. With 100
        // samples and 61 neither, the headline is neither even if all 39 others were GPU-bound.
        if (classified == 0 || _bnNeither > total * 0.6)
        {
            title = Loc.T("NEITHER MAXED OUT");
            rec = Loc.T("bn.rec.neither");
        }
        else if (_bnRamBound >= _bnGpuBound && _bnRamBound >= _bnCpuBound && _bnRamBound >= _bnBalanced && _bnRamBound > 0)
        {
            title = Loc.T("RAM IS THE BOTTLENECK"); ramHeadline = true;
            rec = Loc.T("bn.rec.ram");
        }
        else if (_bnGpuBound >= _bnCpuBound && _bnGpuBound >= _bnBalanced)
        {
            title = Loc.T("GPU IS THE BOTTLENECK");
            rec = Loc.T("bn.rec.gpu");
        }
        else if (_bnCpuBound >= _bnBalanced)
        {
            title = Loc.T("CPU IS THE BOTTLENECK");
            rec = Loc.T("bn.rec.cpu");
        }
        else
        {
            title = Loc.T("WELL BALANCED");
            rec = Loc.T("bn.rec.balanced");
        }

        var sb = new System.Text.StringBuilder();
        sb.AppendLine("▍ " + Loc.T("RESULT"));
        sb.AppendLine();
        sb.AppendLine("   >>  " + title);
        sb.AppendLine();
        Kv2(sb, Loc.T("Game"), _bnProcName);
        // The duration comes from the sample count and treats each sample as one second.
        Kv2(sb, Loc.T("Duration"), (stoppedByUser ? Loc.T("stopped early — ") : "") + MmSs(_bnSamples));
        Kv2(sb, Loc.T("Samples (1/sec)"), _bnSamples.ToString(ci));
        sb.AppendLine();
        sb.AppendLine("▍ " + Loc.T("AVERAGES"));
        Kv2(sb, Loc.T("GPU load"), gpu.ToString("0", ci) + " %");
        Kv2(sb, Loc.T("CPU total (misleading)"), cpuTotal.ToString("0", ci) + " %");
        Kv2(sb, Loc.T("Busiest single core"), maxCore.ToString("0", ci) + " %");
        Kv2(sb, Loc.T("Cores pinned (avg)"), pinned.ToString("0.0", ci) + Loc.F("bn.of", _bnCoreCount));
        Kv2(sb, Loc.T("RAM used"), ram.ToString("0", ci) + Loc.F("bn.peak", _bnRamPeak.ToString("0", ci)));
        // The peak game CPU row is left out when it stayed at 0, which includes runs where no
        // process could be measured.
        if (_bnProcPeak > 0) Kv2(sb, Loc.T("Peak game CPU"), _bnProcPeak.ToString("0", ci) + " %");
        sb.AppendLine();
        sb.AppendLine("▍ " + Loc.T("TIME BREAKDOWN"));
        Kv2(sb, Loc.T("GPU-bound"), pct(_bnGpuBound));
        Kv2(sb, Loc.T("CPU-bound"), pct(_bnCpuBound));
        Kv2(sb, Loc.T("RAM-bound"), pct(_bnRamBound));
        Kv2(sb, Loc.T("Balanced (both maxed)"), pct(_bnBalanced));
        Kv2(sb, Loc.T("Neither (capped/menus)"), pct(_bnNeither));
        sb.AppendLine();
        sb.AppendLine("▍ " + Loc.T("WHAT IT MEANS"));
        foreach (var line in WrapText(rec, 66)) sb.AppendLine("   " + line);
        // When RAM-bound samples exist but another category took the headline, a separate RAM
        // heads-up is still added.
        if (_bnRamBound > 0 && !ramHeadline)
        {
            sb.AppendLine();
            foreach (var line in WrapText(Loc.F("bn.headsup", pct(_bnRamBound), _bnRamPeak.ToString("0", ci)), 66))
                sb.AppendLine("   " + line);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Pads the key to 24 columns so the values line up under each other.
    /// </summary>
    private static void Kv2(System.Text.StringBuilder sb, string key, string val) =>
        sb.AppendLine("   " + key.PadRight(24) + val);

    private static string MmSs(int seconds) => Loc.F("bn.min", seconds / 60, seconds % 60);

    /// <summary>
    /// Greedy wrap on single spaces: a word starts a new line when adding a space and the word
    /// would exceed width. A word longer than width is kept whole on its own line, and empty text
    /// yields no lines.
    /// </summary>
    private static List<string> WrapText(string text, int width)
    {
        var lines = new List<string>();
        var cur = new System.Text.StringBuilder();
        foreach (var word in text.Split(' '))
        {
            if (cur.Length > 0 && cur.Length + 1 + word.Length > width) { lines.Add(cur.ToString()); cur.Length = 0; }
            if (cur.Length > 0) cur.Append(' ');
            cur.Append(word);
        }
        if (cur.Length > 0) lines.Add(cur.ToString());
        return lines;
    }

    /// <summary>
    /// Sets the current language and rebuilds the UI so every Loc text is fetched again.
    /// </summary>
    internal void TestSwitchLang(Lang l)
    {
        Loc.Current = l;
        RebuildUi();
    }
}
