/*
 * Records hardware health sensors over long periods and provides the tab that controls this
 * recording, plus a few test and fill helpers for the form. About once a second, LongLogTick takes
 * one reading from every channel via SampleHealth and folds it into per-channel sum, count, min
 * and max arrays. It calls FlushLongLog once a wall-clock window reaches 60 seconds. The tab lets
 * the user pick a destination folder by Browse or by detected-provider buttons, start or stop
 * recording, and set autostart; SetDestination and ToggleRecording save their state through
 * HealthLog settings. TestNavProbe and TestRecordOnce exercise tab clicking and a short recording,
 * while FillNetResults and FillDemoResults run benchmarks and fill result panels.
 */
using System.Text.Json;
using LibreHardwareMonitor.Hardware;

namespace KelvinPro;

internal partial class MainForm : Form
{
    /// <summary>
    /// Reports the tab control's geometry, then clicks each tab one at a time and checks whether
    /// the click selects it. Each tab row records which window lies under the tab's centre and
    /// whether a synthetic click there selected that tab. The text report is returned.
    /// </summary>
    internal string TestNavProbe()
    {
        var sb = new System.Text.StringBuilder();
        sb.AppendLine($"nav handle = {_tabs.Handle}   navHeight={_tabs.Height}  tabs={_tabs.TabCount}");
        sb.AppendLine($"ItemSize={_tabs.ItemSize}  Multiline={_tabs.Multiline}  RowCount={_tabs.RowCount}  DisplayRect={_tabs.DisplayRectangle}");
        // Reading the last tab rectangle and the selected page assumes at least one tab and a
        // current selection; with no tabs or no selection the index here becomes -1.
        sb.AppendLine($"baseTabRect[0]={_tabs.GetTabRect(0)}  baseTabRect[last]={_tabs.GetTabRect(_tabs.TabCount - 1)}");
        sb.AppendLine($"selected page bounds={_tabs.TabPages[_tabs.SelectedIndex].Bounds}");
        // order tabs by index
        var order = new System.Collections.Generic.List<KeyValuePair<int, Rectangle>>(_tabs.ItemRects);
        // Sorting by key lists tabs in index order, whatever order ItemRects enumerates in.
        order.Sort((a, b) => a.Key.CompareTo(b.Key));
        foreach (var r in order)
        {
            // Integer division gives the centre, so a rectangle at Left 0 with Width 81 yields x =
            // 40.
            var mid = new Point(r.Value.Left + r.Value.Width / 2, r.Value.Top + r.Value.Height / 2);
            // WindowFromPoint expects screen coordinates, so the client point is converted first;
            // the handle it returns is the window a real click at that spot would reach.
            var hw = WindowFromPoint(_tabs.PointToScreen(mid));
            var ctrl = Control.FromHandle(hw);
            // NAV means the tab control itself is on top, and NATIVE means a window that is not a
            // WinForms control. Otherwise the covering control's type, text and bounds are shown,
            // which exposes an overlapping control.
            var hit = hw == _tabs.Handle ? "NAV" : ctrl == null ? $"NATIVE({hw})" : $"{ctrl.GetType().Name}[{ctrl.Text}] b={ctrl.Bounds}";
            // The selection is reset to another tab (0, or 1 for tab 0) before every simulated click.
            // Without it, a click on a dead tab would leave the previous selection in place and could be reported as OK.
            _tabs.SelectedIndex = r.Key == 0 ? 1 : 0; // reset so every tab is clickable in turn
            // lParam packs client coordinates with Y in the high 16 bits and X in the low 16 bits,
            // so (x=40, y=12) becomes 0x000C0028.
            var msg = Message.Create(_tabs.Handle, NavTabs.WM_LBUTTONDOWN, IntPtr.Zero, (IntPtr)((mid.Y << 16) | (mid.X & 0xFFFF)));
            // The message goes straight into the control's window procedure and skips the OS hit
            // test. The click column therefore tests the control's own click handling, while the
            // hitTest column tests what lies on top.
            _tabs.TestWndProc(ref msg);
            // Pumping pending messages lets any work queued by the selection change finish before
            // SelectedIndex is read back.
            System.Windows.Forms.Application.DoEvents();
            sb.AppendLine($"idx {r.Key,2}  y={r.Value.Top,3}-{r.Value.Bottom,3}  hitTest={hit,-12}  clickSelected={_tabs.SelectedIndex}" +
                          (_tabs.SelectedIndex == r.Key ? "  OK" : "  ** DEAD **") + "  " + _tabs.TabPages[r.Key].Text);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Points the long log at dir and forces recording on for three back-to-back hardware updates
    /// and ticks. A forced flush then writes the data, and recording is switched off again. The
    /// returned path is built here from the local date, for example kelvin-health-2000-01-31.csv.
    /// </summary>
    internal string TestRecordOnce(string dir)
    {
        _llFolder = dir;
        Directory.CreateDirectory(dir);
        EnsureLlBuffers();
        var cpu = _hub.FindCpu();
        var gpu = _hub.FindGpu();
        var mem = _hub.FindMemory();
        // LongLogTick returns immediately unless this flag is set.
        _llRecording = true;
        for (int i = 0; i < 3; i++)
        {
            _hub.Update();
            LongLogTick(cpu, gpu, mem);
        }
        // The three ticks span far less than 60 seconds, so LongLogTick never flushes on its own;
        // only force writes the partial window.
        FlushLongLog(force: true);
        _llRecording = false;
        return System.IO.Path.Combine(dir, "kelvin-health-" + DateTime.Now.ToString("yyyy-MM-dd") + ".csv");
    }

    // --------------------------------------------------------- LONG-TIME LOGGING
    /// <summary>Allocate the 1-minute aggregation buffers.</summary>
    private void EnsureLlBuffers()
    {
        // Buffers are allocated only once, with one slot per entry of HealthLog.Raw, so index k
        // here is channel k in SampleHealth. Later calls keep the accumulated data.
        if (_llSum == null)
        {
            var n = HealthLog.Raw.Length;
            _llSum = new double[n]; _llCnt = new long[n]; _llMin = new double[n]; _llMax = new double[n];
        }
    }

    private void LoadLongLogState()
    {
        // Restores the saved folder and autostart flag. Autostart arms recording only when a
        // folder is set and can be created; if creating it throws, recording stays off without any
        // message.
        var (folder, auto) = HealthLog.LoadSettings();
        _llFolder    = folder;
        _llAutostart = auto;
        // The cloud provider name is looked up only for a non-empty folder and is null otherwise.
        _llCloudName = string.IsNullOrEmpty(_llFolder) ? null : HealthLog.CloudNameFor(_llFolder);
        EnsureLlBuffers();
        if (_llAutostart && !string.IsNullOrEmpty(_llFolder))
        {
            try { Directory.CreateDirectory(_llFolder); _llRecording = true; }
            catch { _llRecording = false; }
        }
    }

    // ---------------------------------------------------------------- LONG-TIME LOGGING TAB
    private TabPage BuildLongLogTab()
    {
        // Builds the logging tab: a warning bar, the settings rows, an Analyze row and a scrolling
        // note panel that fills the space left over.
        var tab = new TabPage(Loc.T("Long Time Logging")) { BackColor = Theme.Bg, Padding = new Padding(10) };
        var card = new Panel { Dock = DockStyle.Fill, BackColor = Theme.Card2, Padding = new Padding(14, 12, 14, 12) };
        tab.Controls.Add(card);

        // --- explanatory note (fills the rest, scrolls if the window is short) ---
        var notePanel = new Panel { Dock = DockStyle.Fill, BackColor = Theme.Card2, AutoScroll = true };
        _llReport = new Label { AutoSize = true, UseMnemonic = false, Font = new System.Drawing.Font("Consolas", 9.5f),
                                ForeColor = Theme.Text, Text = LlIntroText() };
        notePanel.Controls.Add(_llReport);
        // Docked controls are laid out in reverse order of adding, so the Fill note is added first
        // to receive whatever space remains. The warning bar, added last, ends up at the very top,
        // with the settings below it and then the Analyze row.
        card.Controls.Add(notePanel);

        // --- controls, docked to the top ---
        // Analyze row (below the settings) — left, wider button
        var actionBar = new TableLayoutPanel { Dock = DockStyle.Top, Height = 48, BackColor = Theme.Card2,
                                               ColumnCount = 2, RowCount = 1 };
        // The first column sizes to the button, and the second takes all remaining width for the
        // note.
        actionBar.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        actionBar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        actionBar.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));

        _llAnalyze = MakeButton(Loc.T("Analyze history for warning signs"), 0);
        _llAnalyze.AutoSize = true;
        _llAnalyze.Height = 30;
        _llAnalyze.Anchor = AnchorStyles.Left;
        _llAnalyze.Margin = new Padding(0, 0, 14, 0);
        _llAnalyze.Font = new System.Drawing.Font("Segoe UI", 9.5f, FontStyle.Bold);
        _llAnalyze.ForeColor = Theme.Ram;
        _llAnalyze.Click += (_, __) => RunHealthAnalysis();
        var actionNote = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                                     Font = new System.Drawing.Font("Segoe UI", 9f), ForeColor = Theme.Sub,
                                     Text = Loc.T("Compares your last 2 days against your long-term baseline.") };
        actionBar.Controls.Add(_llAnalyze, 0, 0);
        actionBar.Controls.Add(actionNote, 1, 0);
        card.Controls.Add(actionBar);

        var settings = new FlowLayoutPanel {
            Dock = DockStyle.Top, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink,
            FlowDirection = FlowDirection.TopDown, WrapContents = false, BackColor = Theme.Card2,
            Padding = new Padding(0, 0, 0, 8)
        };

        // 2nd row — cloud folder destination
        var r1 = LlRow();
        r1.Controls.Add(LlCaption(Loc.T("Cloud folder:")));
        _llPathBox = new TextBox { ReadOnly = true, Width = 420, BackColor = Theme.Card, ForeColor = Theme.Text,
                                   BorderStyle = BorderStyle.FixedSingle, Font = new System.Drawing.Font("Segoe UI", 9f),
                                   Text = string.IsNullOrEmpty(_llFolder) ? Loc.T("(not set — choose a cloud folder)") : _llFolder,
                                   Margin = new Padding(0, 2, 10, 0) };
        r1.Controls.Add(_llPathBox);
        var browse = MakeButton(Loc.T("Browse…"));
        browse.AutoSize = true;
        browse.Margin = new Padding(0, 1, 0, 0);
        browse.Click += (_, __) => BrowseForCloudFolder();
        r1.Controls.Add(browse);
        settings.Controls.Add(r1);

        // 3rd row — quick picks for detected cloud providers
        _llQuick = LlRow();
        _llQuick.Controls.Add(LlCaption(Loc.T("Detected:")));
        BuildQuickPicks();
        settings.Controls.Add(_llQuick);

        // 4th row — start recording + auto-start
        var r3 = LlRow();
        // The toggle stays disabled until a destination folder exists, and its colour shows
        // whether recording is on.
        _llToggle = MakeButton(RecBtnText());
        _llToggle.AutoSize = true;
        _llToggle.Width = 160;
        _llToggle.Font = new System.Drawing.Font("Segoe UI", 9.5f, FontStyle.Bold);
        _llToggle.ForeColor = _llRecording ? Theme.Gpu : Theme.Text;
        _llToggle.Enabled = !string.IsNullOrEmpty(_llFolder);
        _llToggle.Margin = new Padding(0, 0, 18, 0);
        _llToggle.Click += (_, __) => ToggleRecording();
        r3.Controls.Add(_llToggle);

        _llAuto = new CheckBox {
            Text = Loc.T("Start recording automatically when Kelvin opens"),
            ForeColor = Theme.Text, Font = new System.Drawing.Font("Segoe UI", 9f),
            AutoSize = true, Checked = _llAutostart, Margin = new Padding(0, 4, 0, 0)
        };
        // Each change is saved at once. This also fires when ToggleRecording ticks the box while
        // starting a recording.
        _llAuto.CheckedChanged += (_, __) => { _llAutostart = _llAuto.Checked; SaveLlSettings(); };
        r3.Controls.Add(_llAuto);
        settings.Controls.Add(r3);

        _llStatus = new Label { AutoSize = true, Font = new System.Drawing.Font("Segoe UI", 9f), ForeColor = Theme.Sub,
                                Margin = new Padding(2, 6, 0, 0) };
        settings.Controls.Add(_llStatus);
        card.Controls.Add(settings);

        // 1st row — alpha bar (docked to the very top, above everything else)
        var alpha = new Label {
            Dock = DockStyle.Top, Height = 30, BackColor = System.Drawing.Color.FromArgb(46, 40, 28),
            ForeColor = Theme.Warn, Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Bold),
            TextAlign = System.Drawing.ContentAlignment.MiddleLeft, Padding = new Padding(12, 0, 0, 0),
            UseMnemonic = false,
            Text = Loc.T("ll.alpha")
        };
        card.Controls.Add(alpha);

        // Fills the status line for the current folder and recording state before the tab is
        // shown.
        RefreshLlStatus();
        return tab;
    }

    /// <summary>A left-flowing settings sub-row (children pack to the left, not stretched to the right).</summary>
    private FlowLayoutPanel LlRow() => new() {
        FlowDirection = FlowDirection.LeftToRight, WrapContents = true, AutoSize = true,
        AutoSizeMode = AutoSizeMode.GrowAndShrink, BackColor = Theme.Card2, Margin = new Padding(0, 3, 0, 3)
    };

    /// <summary>
    /// The 96-pixel minimum width lines up the controls that follow each caption across the rows.
    /// </summary>
    private Label LlCaption(string t) => new() {
        Text = t, AutoSize = true, ForeColor = Theme.Sub, Font = new System.Drawing.Font("Segoe UI", 9f),
        Margin = new Padding(0, 6, 10, 0), MinimumSize = new System.Drawing.Size(96, 0)
    };

    /// <summary>Rebuild the one-click buttons for each detected cloud provider (keeps the "Detected:" label).</summary>
    private void BuildQuickPicks()
    {
        while (_llQuick.Controls.Count > 1) _llQuick.Controls.RemoveAt(1);
        // Every control after index 0 is removed first, so the Detected: caption stays and
        // repeated calls don't pile up buttons. With no providers found, a hint label replaces the
        // buttons.
        var choices = HealthLog.DetectCloudFolders();
        if (choices.Count == 0)
        {
            _llQuick.Controls.Add(new Label {
                Text = Loc.T("no cloud folder found — install OneDrive/Google Drive/Dropbox, or use Browse"),
                AutoSize = true, ForeColor = Theme.Sub, Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Italic),
                Margin = new Padding(0, 6, 0, 0)
            });
            return;
        }
        foreach (var (label, path) in choices)
        {
            var b = MakeButton("＋ " + label);
            b.AutoSize = true;
            b.Margin = new Padding(0, 0, 8, 0);
            // Each button captures its own path and targets a Kelvin Health Log subfolder. It
            // passes false because a detected provider folder needs no local-folder prompt.
            b.Click += (_, __) => SetDestination(System.IO.Path.Combine(path, "Kelvin Health Log"), false);
            _llQuick.Controls.Add(b);
        }
    }

    private string RecBtnText() => _llRecording ? Loc.T("● Recording — click to stop") : Loc.T("● Start recording");

    private void BrowseForCloudFolder()
    {
        using var fd = new FolderBrowserDialog {
            Description = Loc.T("Choose a folder inside your cloud storage (OneDrive, Google Drive, Dropbox…)"),
        };
        // The current folder is preselected when possible. If setting it throws, the dialog simply
        // opens at its default location.
        if (!string.IsNullOrEmpty(_llFolder)) { try { fd.SelectedPath = _llFolder; } catch { } }
        if (fd.ShowDialog(this) == DialogResult.OK) SetDestination(fd.SelectedPath, true);
    }

    /// <summary>
    /// Applies a new destination, saves it and refreshes the status. An empty path is ignored. A
    /// path with no cloud name that came from Browse asks for confirmation first, and any answer
    /// but Yes leaves everything unchanged.
    /// </summary>
    private void SetDestination(string path, bool warnIfLocal)
    {
        if (string.IsNullOrEmpty(path)) return;
        var cloud = HealthLog.CloudNameFor(path);
        if (cloud == null && warnIfLocal &&
            MessageBox.Show(this, Loc.T("ll.localwarn"),
                Loc.T("Local folder?"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
        _llFolder = path;
        _llCloudName = cloud;
        // A failure to create the folder is ignored, and the path is still stored and saved.
        try { Directory.CreateDirectory(_llFolder); } catch { }
        // The null checks let this run when the tab's controls have not been built.
        if (_llPathBox != null) _llPathBox.Text = _llFolder;
        if (_llToggle != null) _llToggle.Enabled = true;
        SaveLlSettings();
        RefreshLlStatus();
    }

    private void ToggleRecording()
    {
        if (_llRecording)
        {
            // The flag is cleared before the forced flush, so the partial minute is written and no
            // further tick adds to it.
            _llRecording = false;
            FlushLongLog(force: true);                 // close out any partial minute
        }
        else
        {
            if (string.IsNullOrEmpty(_llFolder)) return;
            try { Directory.CreateDirectory(_llFolder); } catch { }
            EnsureLlBuffers();
            // Only sums and counts are cleared. Min and max need no reset because LongLogTick
            // overwrites both when a channel's count is 0.
            Array.Clear(_llSum, 0, _llSum.Length); Array.Clear(_llCnt, 0, _llCnt.Length);
            // MinValue makes the next tick start a fresh window at the current time.
            _llWindowStart = DateTime.MinValue;
            _llRecording = true;
            // Starting a recording also turns on autostart, and the checkbox handler saves that
            // setting.
            if (_llAuto != null && !_llAuto.Checked) _llAuto.Checked = true;
        }
        if (_llToggle != null) { _llToggle.Text = RecBtnText(); _llToggle.ForeColor = _llRecording ? Theme.Gpu : Theme.Text; }
        SaveLlSettings();
        RefreshLlStatus();
    }

    private void SaveLlSettings() => HealthLog.SaveSettings(_llFolder, _llAutostart);

    /// <summary>Called from Tick (~1s). Folds the sample into the current 1-minute window; when the window
    /// reaches 60s it is flushed to cloud disk.</summary>
    private void LongLogTick(IHardware? cpu, IHardware? gpu, IHardware? mem)
    {
        // Does nothing unless recording. Unavailable channels are skipped, so their counts stay
        // unchanged.
        if (!_llRecording) return;
        EnsureLlBuffers();
        var vals = SampleHealth(cpu, gpu, mem);
        if (_llWindowStart == DateTime.MinValue) _llWindowStart = DateTime.Now;
        for (int k = 0; k < vals.Length; k++)
        {
            if (vals[k] is not double v) continue;
            // Example: readings 60, 62 and 58 on one channel give min 58, max 62, sum 180 and
            // count 3 for the window.
            if (_llCnt[k] == 0) { _llMin[k] = v; _llMax[k] = v; }
            else { if (v < _llMin[k]) _llMin[k] = v; if (v > _llMax[k]) _llMax[k] = v; }
            _llSum[k] += v; _llCnt[k]++;
        }
        // Window length is measured by wall clock, so a flush happens on the first tick at or past
        // 60 seconds, however many samples arrived.
        if ((DateTime.Now - _llWindowStart).TotalSeconds >= 60)
            FlushLongLog(force: false);
    }

    /// <summary>Every health channel for one long-log sample. null = unavailable.</summary>
    private double?[] SampleHealth(IHardware? cpu, IHardware? gpu, IHardware? mem)
    {
        // Each index is a fixed channel: 0–4 CPU, 5–11 GPU, 12 RAM percent, 13 motherboard, 14 fan
        // and 15 storage. This fills indices up to 15, so it relies on HealthLog.Raw having at
        // least 16 entries.
        var v = new double?[HealthLog.Raw.Length];
        // Where a named sensor is missing, the value falls back to the highest or first sensor of
        // that type on the same hardware.
        v[0] = Vpos(SensorHub.Sensor(cpu, SensorType.Temperature, "Core (Tctl/Tdie)")
                                        ?? SensorHub.Max(cpu, SensorType.Temperature));
        v[1] = Vpos(SensorHub.Sensor(cpu, SensorType.Voltage, "Vcore")
                                        ?? SensorHub.Sensor(cpu, SensorType.Voltage, "CPU Core"));
        v[2] = Vpos(SensorHub.Sensor(cpu, SensorType.Power, "Package")
                                        ?? SensorHub.Max(cpu, SensorType.Power));
        double clk = CpuLiveMhz();
        // A clock of zero or less counts as no reading.
        v[3] = clk > 0 ? clk : null;
        v[4] = Vany(SensorHub.Sensor(cpu, SensorType.Load, "CPU Total"));

        v[5] = Vpos(SensorHub.Sensor(gpu, SensorType.Temperature, "GPU Core")
                                        ?? SensorHub.Max(gpu, SensorType.Temperature, "Hot Spot"));
        v[6] = Vpos(SensorHub.Sensor(gpu, SensorType.Temperature, "GPU Hot Spot"));
        v[7] = Vpos(SensorHub.Sensor(gpu, SensorType.Temperature, "GPU Memory Junction")
                                        ?? SensorHub.Sensor(gpu, SensorType.Temperature, "GPU VRAM"));
        v[8] = Vpos(SensorHub.Sensor(gpu, SensorType.Voltage, "GPU Core")
                                        ?? SensorHub.Max(gpu, SensorType.Voltage));
        v[9] = Vpos(SensorHub.Sensor(gpu, SensorType.Power, "GPU Package")
                                        ?? SensorHub.First(gpu, SensorType.Power));
        v[10] = Vpos(SensorHub.Sensor(gpu, SensorType.Clock, "GPU Core"));
        v[11] = Vany(SensorHub.Sensor(gpu, SensorType.Load, "GPU Core"));

        if (mem != null)
        {
            var used  = SensorHub.Sensor(mem, SensorType.Data, "Memory Used");
            var avail = SensorHub.Sensor(mem, SensorType.Data, "Memory Available");
            // RAM percent is used divided by used plus available. For example, 12 used and 20
            // available give 12 / 32 × 100 = 37.5. Without memory hardware or either sensor, index
            // 12 stays null.
            if (used?.Value is float uV && avail?.Value is float aV)
            {
                float total = uV + aV;
                v[12] = total > 0 ? uV / total * 100d : null;
            }
        }

        // Takes the temperature from all motherboard devices; index 15 does the same over all
        // storage devices.
        v[13] = MaxTemp(_hub.FindAll(HardwareType.Motherboard));
        v[14] = Vpos(TopFan());
        v[15] = MaxTemp(_hub.FindAll(HardwareType.Storage));
        return v;
    }

    // ----------------------------------------------------------------- BENCH RESULTS
    internal void FillNetResults()
    {
        // Runs the network benchmark synchronously, ignoring progress, and hands the result to
        // FinishNetBench. Any exception is swallowed, and the panel keeps its previous content.
        try
        {
            var r = NetBench.Run(_ => { });
            FinishNetBench(r);
        }
        catch { }
    }

    /// <summary>
    /// Fills the RAM, storage and bottleneck panels in three separate try blocks, so a failure in
    /// one does not stop the others. Numbers use the invariant culture, so decimals always print
    /// with a period.
    /// </summary>
    internal void FillDemoResults()
    {
        var ci = System.Globalization.CultureInfo.InvariantCulture;
        try
        {
            if (_rbReadVal != null)
            {
                var r = RamBench.Run(_ => { });
                // The RAM fields change only when the benchmark reports success.
                if (r.Ok)
                {
                    _rbReadVal.Text  = r.ReadGBs.ToString("0.0", ci);
                    _rbWriteVal.Text = r.WriteGBs.ToString("0.0", ci);
                    _rbLatVal.Text   = r.LatencyNs.ToString("0.0", ci);
                    _rbStatus.Text   = $"Done  ·  best of 3 passes  ·  {r.BufferMB} MB over {r.Threads} threads";
                    _rbStatus.ForeColor = Theme.Gpu;
                    _rbDetails.Text  = RbResultText(r);
                }
            }
        }
        catch { }
        try
        {
            if (_dbCells != null)
            {
                // The storage benchmark runs in the temp folder and reports each cell through the
                // callback. A negative rate is shown as n/a, and rows beyond the grid are dropped.
                StorageBench.Run(System.IO.Path.GetTempPath(), _ => { }, (row, op, mbs) => {
                    if (row < _dbCells.Length)
                        _dbCells[row][op].Text = mbs >= 0
                            ? mbs.ToString("#,0", ci) + " MB/s"
                            : "n/a";
                });
                if (_dbStatus != null) { _dbStatus.Text = "Done."; _dbStatus.ForeColor = Theme.Gpu; }
            }
        }
        catch { }
        try
        {
            // This return ends the whole method when there is no verdict panel.
            if (_bnVerdict == null) return;
            // Fills both sparklines with 300 sine-wave points: the GPU line stays within 88–98,
            // and the CPU line within 51–81 (66 ± 11 ± 4).
            if (_bnGpuSpark != null) { _bnGpuSpark.Clear(); for (int i = 0; i < 300; i++) _bnGpuSpark.Push(93f + (float)Math.Sin(i * 0.21) * 5); }
            if (_bnCpuSpark != null) { _bnCpuSpark.Clear(); for (int i = 0; i < 300; i++) _bnCpuSpark.Push(66f + (float)Math.Sin(i * 0.13) * 11 + (float)Math.Sin(i * 0.5) * 4); }
            _bnStatus.Text = "Analysed  ·  bf6.exe  ·  5:00  ·  300 samples"; _bnStatus.ForeColor = Theme.Gpu;
            var sb = new System.Text.StringBuilder();
            // Each row indents three spaces and pads the key to 24 characters, so the values line
            // up in one column.
            void Row(string k, string v) => sb.AppendLine("   " + k.PadRight(24) + v);
            sb.AppendLine("▍ RESULT"); sb.AppendLine();
            sb.AppendLine("   >>  GPU IS THE BOTTLENECK"); sb.AppendLine();
            Row("Game", "bf6.exe"); Row("Duration", "5:00 min"); Row("Samples (1/sec)", "300");
            sb.AppendLine(); sb.AppendLine("▍ AVERAGES");
            Row("GPU load", "98 %"); Row("CPU total (misleading)", "41 %"); Row("Busiest single core", "71 %");
            Row("Cores pinned (avg)", "0.4 of 16"); Row("RAM used", "58 %  (peak 61 %)"); Row("Peak game CPU", "44 %");
            sb.AppendLine(); sb.AppendLine("▍ TIME BREAKDOWN");
            Row("GPU-bound", "86%"); Row("CPU-bound", "3%"); Row("RAM-bound", "0%");
            Row("Balanced (both maxed)", "7%"); Row("Neither (capped/menus)", "4%");
            sb.AppendLine(); sb.AppendLine("▍ WHAT IT MEANS");
            sb.AppendLine("   Your GPU was the part working hardest — maxed out while"); sb.AppendLine("   the CPU still had headroom. This is the ideal situation");
            sb.AppendLine("   for maximum visuals. To gain FPS: lower graphics settings"); sb.AppendLine("   or resolution, or move to a stronger GPU.");
            _bnVerdict.Text = sb.ToString();
            // The entry is inserted at the top of the game list and selected.
            if (_bnGame != null) { _bnGame.Items.Insert(0, "bf6"); _bnGame.SelectedIndex = 0; }
        }
        catch { }
    }
}
