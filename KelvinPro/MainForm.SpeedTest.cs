/*
 * Part of the main form that covers four features. Sensor readings are averaged into time windows
 * and appended as rows to a daily CSV file, with a pending queue that is retried after a failed
 * write. A speed test runs on a background task and passes its progress and result back to the UI
 * through RbInvoke. A toolbar handles min/max reset, CSV logging, language choice and tab
 * detaching. Storage and network tabs show monospace text reports. The _ll fields hold the log
 * window state, and the _nb fields hold the speed-test controls and the _nbBusy flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using LibreHardwareMonitor.Hardware;

namespace KelvinPro;

internal partial class MainForm : Form
{
    /// <summary>
    /// Returns the sensor's value, or null when the sensor or its value is null; Vpos below also
    /// turns zero and negative readings into null, so a reading of 0 gives null.
    /// </summary>
    private static double? Vany(ISensor? s) => s?.Value is { } v ? v : null;
    private static double? Vpos(ISensor? s) => s?.Value is { } v && v > 0 ? v : null;

    /// <summary>
    /// Takes the highest temperature found by SensorHub.Max across all given hardware, skipping
    /// hardware without one; if nothing is found, or the best is 0 or below, it returns null.
    /// </summary>
    private static double? MaxTemp(List<IHardware> hws)
    {
        double? best = null;
        foreach (var h in hws)
        {
            var t = SensorHub.Max(h, SensorType.Temperature, null);
            if (t?.Value is { } v && (best == null || v > best)) best = v;
        }
        // The pattern is false for null as well as for values at or below zero, so both cases give
        // null.
        return best is > 0 ? best : null;
    }

    // ---------------- long-term health log ----------------

    private void FlushLongLog(bool force)
    {
        // Builds one CSV row for the current window, but only if at least one metric has samples,
        // then resets the sums, the counts and the window start even when no row was written.
        EnsureLlBuffers();
        bool any = false;
        for (int i = 0; i < _llCnt.Length; i++) if (_llCnt[i] > 0) { any = true; break; }

        if (any)
        {
            var ic = CultureInfo.InvariantCulture;
            var sb = new System.Text.StringBuilder();
            // A window start of DateTime.MinValue means none was recorded, so the current time is
            // used; the timestamp is kept to the minute.
            sb.Append((_llWindowStart == DateTime.MinValue ? DateTime.Now : _llWindowStart)
                .ToString("yyyy-MM-dd HH:mm", ic));
            // Each metric in HealthLog.Raw gives its average, then its min and max only when the
            // metric's flags ask for them. A metric with no samples gives empty fields, so later
            // columns keep their positions.
            for (int i = 0; i < HealthLog.Raw.Length; i++)
            {
                var m = HealthLog.Raw[i];
                // The average is sum divided by count, for example 150 over 3 gives "50". "0.###"
                // keeps at most three decimals, and invariant culture keeps the decimal point from
                // clashing with the comma separator.
                string avg = _llCnt[i] > 0 ? (_llSum[i] / _llCnt[i]).ToString("0.###", ic) : "";
                sb.Append(',').Append(avg);
                if (m.Min) sb.Append(',').Append(_llCnt[i] > 0 ? _llMin[i].ToString("0.###", ic) : "");
                if (m.Max) sb.Append(',').Append(_llCnt[i] > 0 ? _llMax[i].ToString("0.###", ic) : "");
            }
            // The row is queued before the write is tried, so a failed write leaves it waiting for
            // the next flush.
            _llPending.Add(sb.ToString());
            TryWritePending();
        }

        Array.Clear(_llSum, 0, _llSum.Length);
        Array.Clear(_llCnt, 0, _llCnt.Length);
        _llWindowStart = DateTime.MinValue;
        // Only a forced flush updates the status label.
        if (force) RefreshLlStatus();
    }

    private void TryWritePending()
    {
        // Nothing is done when the queue is empty or no folder is chosen; the queue then keeps
        // growing until a folder is set.
        if (_llPending.Count == 0 || string.IsNullOrEmpty(_llFolder)) return;
        try
        {
            // The file name uses today's date at write time, not the window's date, so a window
            // that closes around midnight lands in the next day's file.
            string file = Path.Combine(_llFolder, "kelvin-health-" +
                DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ".csv");
            // The header is written only when the file does not exist yet, so appending to an
            // existing day's file never repeats it.
            bool fresh = !File.Exists(file);
            using (var sw = new StreamWriter(file, append: true))
            {
                if (fresh)
                    sw.WriteLine(HealthLog.HeaderLine());
                foreach (var ln in _llPending) sw.WriteLine(ln);
            }
            // The queue is cleared only after the writer is closed without an exception.
            _llPending.Clear();
            _llLastWrite = DateTime.Now;
        }
        catch
        {
            // unplugged / cloud folder temporarily busy — keep the pending queue, retry on next flush
        }
    }

    private void RefreshLlStatus()
    {
        // Returns at once if the status label has not been created yet.
        if (_llStatus == null) return;
        var ic = CultureInfo.InvariantCulture;

        if (string.IsNullOrEmpty(_llFolder))
        {
            _llStatus.Text = Loc.T("Not recording — choose a cloud folder first.");
            _llStatus.ForeColor = Theme.Sub;
            return;
        }
        // Only the file count and total byte size of the stored history are used here.
        HealthLog.HistoryStats(_llFolder, out int files, out long bytes, out _, out _);
        string where = _llCloudName ?? Loc.T("local (not cloud!)");
        var parts = new System.Text.StringBuilder();
        parts.Append(_llRecording ? Loc.T("● Recording") : Loc.T("Paused"));
        parts.Append("   ·   ").Append(where);
        // Bytes are shown in MiB with one decimal; 3,145,728 bytes gives "3.0".
        if (files > 0) parts.Append("   ·   ").Append(Loc.F("ll.history", files, (bytes / 1048576.0).ToString("0.0", ic)));
        _llStatus.Text = parts.ToString();
        // The colour follows the recording state: the accent colour while recording, the muted
        // colour when paused.
        _llStatus.ForeColor = _llRecording ? Theme.Gpu : Theme.Sub;
    }

    private void RunHealthAnalysis()
    {
        if (string.IsNullOrEmpty(_llFolder))
        {
            _llReport.Text = Loc.T("Choose a cloud folder and record for a few days first.");
            return;
        }
        // DoEvents lets the label repaint with the progress text before the synchronous Analyze
        // call holds up the UI thread.
        _llReport.Text = Loc.T("Analysing your history…");
        Application.DoEvents();
        try
        {
            _llReport.Text = HealthLog.Analyze(_llFolder);
        }
        catch (Exception e)
        {
            // Any exception from the analysis is shown in the report box instead of reaching the
            // caller.
            _llReport.Text = "Analysis failed: " + e.Message;
        }
    }

    private static string LlIntroText() => Loc.T("ll.intro");

    // ---------------- internet speed test ----------------

    private TabPage BuildNetBenchTab()
    {
        var tab = new TabPage(Loc.T("Speed Test")) { BackColor = Theme.Bg, Padding = new Padding(10) };

        // ---- main panel: toolbar, results and how to read them ----
        var panel = new Panel { Dock = DockStyle.Fill, BackColor = Theme.Card2, Padding = new Padding(14, 12, 14, 12) };
        // Docked controls are laid out from the last added to the first. The toolbar, added last,
        // takes the top edge, the tiles sit below it, and this Fill panel takes the rest, even
        // though it is added first.
        tab.Controls.Add(panel);

        var panelScroll = new Panel { Dock = DockStyle.Fill, BackColor = Theme.Card2, AutoScroll = true };
        // The label grows with its text inside the scrolling panel, so long result tables scroll
        // instead of being clipped. UseMnemonic is off so an ampersand in the text is drawn
        // literally.
        _nbDetails = new Label
        {
            AutoSize = true, UseMnemonic = false,
            Font = new Font("Consolas", 9.5f), ForeColor = Theme.Text,
            Text = NbIntroText(),
        };
        panelScroll.Controls.Add(_nbDetails);
        panel.Controls.Add(panelScroll);

        // ---- headline results: three big tiles ----
        var grid = new TableLayoutPanel
        {
            Dock = DockStyle.Top, Height = 128, BackColor = Theme.Card2,
        };
        grid.ColumnCount = 3;
        grid.RowCount = 1;
        // Three equal columns of 33.3% each, one per result tile.
        for (int i = 0; i < 3; i++) grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / 3));
        grid.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        // MkStat builds a tile in the given column and returns its value label, which
        // FinishNetBench later fills.
        _nbDownVal = MkStat(grid, 0, Loc.T("DOWNLOAD"), "Mbps", Theme.Gpu);
        _nbUpVal = MkStat(grid, 1, Loc.T("UPLOAD"), "Mbps", Theme.Cpu);
        _nbPingVal = MkStat(grid, 2, Loc.T("PING  (internet)"), "ms", Theme.Ram);
        panel.Controls.Add(grid);

        // ---- toolbar: start button + status line ----
        var bar = new TableLayoutPanel
        {
            Dock = DockStyle.Top, Height = 54, BackColor = Theme.Card2,
        };
        bar.ColumnCount = 2;
        bar.RowCount = 1;
        // The button column sizes to the button, and the status label fills the remaining width.
        bar.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        bar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        bar.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));

        _nbRun = MakeButton(Loc.T("▶  Run speed test"), 0);
        _nbRun.Width = 184;
        _nbRun.Height = 30;
        _nbRun.AutoSize = true;
        _nbRun.Anchor = AnchorStyles.Left;
        _nbRun.Margin = new Padding(0, 0, 16, 0);
        _nbRun.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
        _nbRun.ForeColor = Theme.Gpu;
        _nbRun.Click += (_, _) => StartNetBench();

        _nbStatus = new Label();
        _nbStatus.Dock = DockStyle.Fill;
        _nbStatus.TextAlign = ContentAlignment.MiddleLeft;
        _nbStatus.Font = new Font("Segoe UI", 9.5f);
        _nbStatus.ForeColor = Theme.Sub;
        _nbStatus.Text = Loc.T("Idle — takes about 20 seconds. Close downloads/streams for a clean result.");

        bar.Controls.Add(_nbRun, 0, 0);
        bar.Controls.Add(_nbStatus, 1, 0);
        panel.Controls.Add(bar);
        return tab;
    }

    private void StartNetBench()
    {
        // The busy flag and the disabled button together keep a second run from starting while one
        // is in progress.
        if (_nbBusy) return;
        _nbBusy = true;
        _nbRun.Enabled = false;
        _nbRun.Text = Loc.T("Running…");
        _nbDownVal.Text = _nbUpVal.Text = _nbPingVal.Text = "…";
        _nbStatus.ForeColor = Theme.Sub;

        // The test runs on the thread pool so the window stays responsive. Each progress message
        // and the final result are passed through RbInvoke, so the controls are only touched from
        // the UI thread.
        _ = System.Threading.Tasks.Task.Run(() =>
        {
            var result = NetBench.Run(msg =>
                RbInvoke(() => _nbStatus.Text = msg));
            RbInvoke(() => FinishNetBench(result));
        });
    }

    private void FinishNetBench(NetBench.NetResult r)
    {
        // The busy state and the button are restored before the result is checked, so a failed run
        // can be retried.
        _nbBusy = false;
        _nbRun.Enabled = true;
        _nbRun.Text = Loc.T("▶  Run speed test");
        var ic = CultureInfo.InvariantCulture;

        if (!r.Ok)
        {
            _nbStatus.Text = r.Error ?? Loc.T("Speed test failed.");
            _nbStatus.ForeColor = Theme.Hot;
            // On failure the details text is left as it was and the tiles show a dash.
            _nbDownVal.Text = _nbUpVal.Text = _nbPingVal.Text = "—";
            return;
        }

        // A negative value means the part was not measured and shows "n/a". "#,0" rounds to whole
        // Mbps with thousands separators, so 1234.6 gives "1,235".
        _nbDownVal.Text = r.DownMbps >= 0 ? r.DownMbps.ToString("#,0", ic) : Loc.T("n/a");
        _nbUpVal.Text = r.UpMbps >= 0 ? r.UpMbps.ToString("#,0", ic) : Loc.T("n/a");
        _nbPingVal.Text = r.PingMs >= 0 ? r.PingMs.ToString("0.0", ic) : Loc.T("n/a");
        _nbStatus.Text = Loc.T("Done.  Speed via speed.cloudflare.com.");
        _nbStatus.ForeColor = Theme.Gpu;
        _nbDetails.Text = NbResultText(r);
    }

    private static string NbIntroText() => Loc.T("nb.intro");

    /// <summary>
    /// Builds the details text as fixed-width columns, which line up because the details label uses
    /// a monospace font. The speed line comes first, then a latency table with a 24-character name
    /// and columns of 9, 10 and 8 characters, then the verdict.
    /// </summary>
    private static string NbResultText(NetBench.NetResult r)
    {
        var ic = CultureInfo.InvariantCulture;
        var sb = new System.Text.StringBuilder();

        sb.Append(Loc.F("nb.speed",
            r.DownMbps >= 0 ? r.DownMbps.ToString("#,0.0", ic) + " Mbps" : Loc.T("n/a"),
            r.UpMbps >= 0 ? r.UpMbps.ToString("#,0.0", ic) + " Mbps" : Loc.T("n/a")));
        sb.AppendLine();

        sb.AppendLine("▍ " + Loc.T("LATENCY"));
        sb.AppendLine("   " + Loc.T("nb.cols").PadRight(24) + Loc.T("Avg").PadLeft(9) + Loc.T("Jitter").PadLeft(10) + Loc.T("Loss").PadLeft(8));
        foreach (var p in r.Pings)
        {
            // A negative average means no reply and shows a dash; anything under 1 ms shows as "<1
            // ms".
            string avg = p.Avg < 0 ? "—" : (p.Avg < 1 ? "<1 ms" : p.Avg.ToString("0.0", ic) + " ms");
            string jit = p.Jitter >= 0 ? p.Jitter.ToString("0.0", ic) + " ms" : "—";
            // Loss is the share of sent probes with no reply, rounded: 10 sent and 7 received
            // gives 30%. With nothing sent it shows 0% rather than dividing by zero.
            int loss = p.Sent > 0 ? (int)Math.Round(100.0 * (p.Sent - p.Recv) / p.Sent) : 0;
            string nm = p.Label + " " + p.Addr;
            // Names longer than the column are cut to 24 characters so the table keeps its
            // alignment.
            if (nm.Length > 24) nm = nm.Substring(0, 24);
            sb.AppendLine("   " + nm.PadRight(24) + avg.PadLeft(9) + jit.PadLeft(10) + (loss + "%").PadLeft(8));
        }

        sb.AppendLine();
        sb.AppendLine("▍ " + Loc.T("WHAT IT MEANS"));
        sb.AppendLine(NbVerdict(r));
        return sb.ToString();
    }

    /// <summary>Plain read of ping/jitter/loss.</summary>
    private static string NbVerdict(NetBench.NetResult r)
    {
        // A negative ping means no reply at all, so only that message is returned.
        var ic = CultureInfo.InvariantCulture;
        if (r.PingMs < 0) return "   " + Loc.T("nb.noreply");
        var sb = new System.Text.StringBuilder();

        // ping quality (internet latency)
        string q = r.PingMs < 20 ? Loc.T("excellent") : r.PingMs < 50 ? Loc.T("good") : r.PingMs < 100 ? Loc.T("okay") : Loc.T("high");
        sb.AppendLine("   " + Loc.F("nb.q", q, r.PingMs.ToString("0.0", ic)));

        if (r.LossPct > 0)
            sb.AppendLine("   " + Loc.F("nb.loss", r.LossPct));

        // A negative jitter means it was not measured, so only a measured value above 8 ms adds a
        // warning.
        if (r.JitterMs >= 0 && r.JitterMs > 8)
            sb.AppendLine("   " + Loc.F("nb.jit", r.JitterMs.ToString("0.0", ic)));

        // The all-clear line appears only with no loss and jitter either unmeasured or at most 8
        // ms, so it never shows beside a loss or jitter warning.
        if (r.LossPct <= 0 && (r.JitterMs < 0 || r.JitterMs <= 8))
            sb.AppendLine("   " + Loc.T("Steady ping, no packet loss — good for online play."));
        // TrimEnd drops the last line break, so the caller's AppendLine adds the only one.
        return sb.ToString().TrimEnd();
    }

    private Panel BuildToolbar()
    {
        var bar = new TableLayoutPanel
        {
            Dock = DockStyle.Fill, BackColor = Theme.Card2,
            RowCount = 1, ColumnCount = 6,
            Padding = new Padding(12, 0, 6, 0),
        };
        bar.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        bar.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        bar.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        bar.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        bar.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        bar.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        bar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));

        var reset = MakeButton(Loc.T("Reset Min/Max"), 0);
        reset.AutoSize = true;
        reset.Margin = new Padding(0, 0, 10, 0);
        reset.Anchor = AnchorStyles.Left;
        // Resetting clears the min and max statistics kept by the sensor hub.
        reset.Click += (_, _) => _hub.ResetStats();

        _logBtn = MakeButton(Loc.T("● Log to CSV: Off"), 0);
        _logBtn.AutoSize = true;
        _logBtn.Width = 150;
        _logBtn.Margin = new Padding(0, 0, 18, 0);
        _logBtn.Anchor = AnchorStyles.Left;
        _logBtn.Click += (_, _) => ToggleLogging();

        var lang = MakeButton("🌐  " + Loc.Name(Loc.Current), 0);
        lang.AutoSize = true;
        lang.Width = 116;
        lang.Margin = new Padding(0, 0, 24, 0);
        lang.Anchor = AnchorStyles.Left;
        lang.Click += (_, _) => ShowLanguageMenu(lang);

        // copyright — own cell, anchored left so the full string is always shown
        var copy = new Label
        {
            Text = "© 2026 Sam Rivera",
            AutoSize = true,
            Margin = new Padding(0),
            Anchor = AnchorStyles.Left,
            ForeColor = Theme.Sub,
            Font = new Font("Segoe UI", 8f),
        };

        _logLabel = new Label
        {
            AutoSize = false,
            Dock = DockStyle.Fill,
            Margin = new Padding(0, 0, 8, 0),
            TextAlign = ContentAlignment.MiddleRight,
            ForeColor = Theme.Sub,
            Font = new Font("Segoe UI", 8f),
        };

        // Each control gets an explicit column, so creating the detach button after these calls
        // does not change the order.
        bar.Controls.Add(reset, 0, 0);
        bar.Controls.Add(_logBtn, 1, 0);
        bar.Controls.Add(lang, 2, 0);
        var detach = MakeButton("⧉  " + Loc.T("Detach Tab"), 0);
        detach.AutoSize = true;
        detach.Width = 120;
        detach.Margin = new Padding(0, 0, 24, 0);
        detach.Anchor = AnchorStyles.Left;
        detach.Click += (_, _) => DetachCurrentTab();
        new ToolTip().SetToolTip(detach, Loc.T("Pop the current tab out into its own window. Also: right-click or double-click a tab."));
        bar.Controls.Add(detach, 3, 0);
        bar.Controls.Add(copy, 4, 0);
        bar.Controls.Add(_logLabel, 5, 0);
        return bar;
    }

    private void ShowLanguageMenu(Control anchor)
    {
        // The menu is moved up by the item count times 26 pixels, about one row each, so with
        // three items it opens 78 pixels above the button.
        var menu = new ContextMenuStrip();
        menu.Items.Add(MakeLangItem("English", Lang.En));
        menu.Items.Add(MakeLangItem("Deutsch", Lang.De));
        menu.Items.Add(MakeLangItem("Français", Lang.Fr));
        // open upward, above the toolbar button
        menu.Show(anchor, new Point(0, -menu.Items.Count * 26));
    }

    private ToolStripMenuItem MakeLangItem(string label, Lang l)
    {
        // The current language is shown with a check mark.
        var item = new ToolStripMenuItem(label) { Checked = Loc.Current == l };
        item.Click += (_, _) => ChangeLanguage(l);
        return item;
    }

    private void ChangeLanguage(Lang l)
    {
        // Picking the current language does nothing, which avoids a needless rebuild.
        if (Loc.Current == l) return;
        Loc.Current = l;
        Loc.Save();
        // The choice is saved first, then the UI is rebuilt so every text built through Loc is
        // looked up again in the new language.
        RebuildUi();
    }

    /// <summary>
    /// Shared flat button style. The x value only sets Location, which a table layout replaces with
    /// the cell position, and callers change the default 110×24 size as needed.
    /// </summary>
    private Button MakeButton(string text, int x = 0)
    {
        var b = new Button { Text = text };
        b.FlatStyle = FlatStyle.Flat;
        b.FlatAppearance.BorderColor = Theme.Track;
        b.ForeColor = Theme.Text;
        b.BackColor = Theme.Card;
        b.Font = new Font("Segoe UI", 8.5f);
        b.Location = new Point(x, 6);
        b.Size = new Size(110, 24);
        return b;
    }

    private TabPage BuildStorageTab()
    {
        var tab = new TabPage(Loc.T("Storage")) { BackColor = Theme.Bg, Padding = new Padding(10) };
        var scroll = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Theme.Card2, Padding = new Padding(10, 8, 8, 8) };
        tab.Controls.Add(scroll);

        // An auto-sized label inside the scrolling panel, filled by UpdateStorage.
        _storageText = new Label { AutoSize = true, Font = new Font("Consolas", 9.5f), ForeColor = Theme.Text };
        scroll.Controls.Add(_storageText);
        return tab;
    }

    private void UpdateStorage()
    {
        // Skips the update until the Storage tab has been built.
        if (_storageText == null) return;
        var sb = new System.Text.StringBuilder();
        sb.AppendLine(SmartStatus());
        sb.AppendLine();
        var drives = _hub.FindAll(HardwareType.Storage);
        if (drives.Count == 0) sb.AppendLine(Loc.T("storage.none"));
        foreach (var d in drives)
        {
            sb.AppendLine("▍ " + d.Name);
            // Only the temperature sensor named "Temperature" and the load sensor named "Used
            // Space" are shown, while every level, data and throughput sensor is listed.
            Row(sb, d, SensorType.Temperature, "Temperature");
            Row(sb, d, SensorType.Load, "Used Space");
            Row(sb, d, SensorType.Level, null);
            Row(sb, d, SensorType.Data, null);
            Row(sb, d, SensorType.Throughput, null);
            sb.AppendLine();
        }
        _storageText.Text = sb.ToString();
    }

    private void Row(System.Text.StringBuilder sb, IHardware hw, SensorType type, string? onlyName)
    {
        foreach (var s in hw.Sensors)
        {
            // Sensors without a current value are left out, so a drive may show only its name
            // heading.
            if (s.SensorType != type || s.Value == null) continue;
            if (onlyName != null && s.Name != onlyName) continue;
            string name = "  " + s.Name;
            // The indented name is cut to 34 characters and padded, and the value is right-aligned
            // in 14, so values line up in the monospace label.
            if (name.Length > 34) name = name[..34];
            sb.AppendLine(name.PadRight(34) + Theme.Format(s).PadLeft(14));
        }
    }

    private static string SmartStatus()
    {
        try
        {
            // Counts the drives reported by the WMI failure-prediction class and how many of them
            // predict a failure.
            int total = 0, bad = 0;
            using var search = new System.Management.ManagementObjectSearcher(
                @"root\wmi", "SELECT InstanceName, PredictFailure FROM MSStorageDriver_FailurePredictStatus");
            foreach (var mo in search.Get())
            {
                total++;
                if (Convert.ToBoolean(mo["PredictFailure"])) bad++;
            }
            // No instances gives a no-data message, which is different from the message for a
            // failed query.
            if (total == 0) return Loc.T("smart.nodata");
            return bad == 0 ? Loc.F("smart.ok", total) : Loc.F("smart.warn", bad, total);
        }
        catch { return Loc.T("smart.unavail"); }
    }

    private TabPage BuildNetworkTab()
    {
        // Built the same way as the Storage tab: a scrolling panel holding one auto-sized
        // monospace label.
        var tab = new TabPage(Loc.T("Network")) { BackColor = Theme.Bg, Padding = new Padding(10) };
        var scroll = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Theme.Card2, Padding = new Padding(10, 8, 8, 8) };
        tab.Controls.Add(scroll);

        _networkText = new Label { AutoSize = true, Font = new Font("Consolas", 9.5f), ForeColor = Theme.Text };
        scroll.Controls.Add(_networkText);
        return tab;
    }

}
