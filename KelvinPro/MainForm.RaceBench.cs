/*
 * Builds the Race Bench tab, with a RAM bench and a disk bench, and runs whichever is started on a
 * background task. Both benches share one busy flag, set through RbBusy, which disables both run
 * buttons while either one runs. The worker reports progress and results through RbInvoke, which
 * carries each update back to the UI thread. RAM results fill three tiles and a text summary,
 * while disk results arrive cell by cell as (row, op, MB/s). BuildRaceBenchTab must run before
 * either Start method, since those methods use the fields it assigns.
 */
using System.Globalization;

namespace KelvinPro;

internal partial class MainForm : Form
{
    private Label _rbReadVal = null!, _rbWriteVal = null!, _rbLatVal = null!, _rbStatus = null!, _rbDetails = null!;
    /// <summary>
    /// Indexed [row][op]: row 0 is sequential 1 MiB and row 1 is random 4 KiB; op 0 is read and op
    /// 1 is write, matching the row and op values StorageBench.Run reports back.
    /// </summary>
    private Label[][] _dbCells = null!;
    private Label _dbStatus = null!;
    private Button _rbRun = null!, _dbRun = null!;
    // One bench at a time, so the two do not skew each other's numbers.
    private bool _rbBusy;

    private TabPage BuildRaceBenchTab()
    {
        var tab = new TabPage(Loc.T("Race Bench")) { BackColor = Theme.Bg, Padding = new Padding(10) };
        var panel = new Panel { Dock = DockStyle.Fill, BackColor = Theme.Card2, Padding = new Padding(14, 12, 14, 12) };
        tab.Controls.Add(panel);

        // Docked controls are laid out in reverse order of adding: the details fill what is left
        // below the RAM bar, RAM tiles, disk bar and disk grid.
        var scroll = new Panel { Dock = DockStyle.Fill, BackColor = Theme.Card2, AutoScroll = true, Padding = new Padding(0, 8, 0, 0) };
        _rbDetails = new Label { AutoSize = true, UseMnemonic = false, Font = new Font("Consolas", 9.5f), ForeColor = Theme.Text };
        scroll.Controls.Add(_rbDetails);
        panel.Controls.Add(scroll);

        // ---- disk: header row (Read, Write), a caption and two cells per row ----
        var disk = new TableLayoutPanel { Dock = DockStyle.Top, Height = 96, BackColor = Theme.Card2, ColumnCount = 3, RowCount = 3 };
        disk.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180));
        disk.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
        disk.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
        for (int i = 0; i < 3; i++) disk.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / 3));
        Label Cell(string text, Color c, bool bold) => new Label
        {
            Dock = DockStyle.Fill, Text = text, ForeColor = c, TextAlign = ContentAlignment.MiddleLeft,
            Font = new Font("Segoe UI", bold ? 11f : 9.5f, bold ? FontStyle.Bold : FontStyle.Regular),
        };
        disk.Controls.Add(Cell(Loc.T("Read"), Theme.Sub, false), 1, 0);
        disk.Controls.Add(Cell(Loc.T("Write"), Theme.Sub, false), 2, 0);
        _dbCells = new Label[2][];
        string[] rows = { Loc.T("Sequential 1 MiB"), Loc.T("Random 4 KiB") };
        for (int r = 0; r < 2; r++)
        {
            disk.Controls.Add(Cell(rows[r], Theme.Text, false), 0, r + 1);
            _dbCells[r] = new Label[2];
            // Each value cell goes in column op + 1 because column 0 holds the row caption; read
            // cells use the Fan colour and write cells the Cpu colour.
            for (int op = 0; op < 2; op++) disk.Controls.Add(_dbCells[r][op] = Cell("—", op == 0 ? Theme.Fan : Theme.Cpu, true), op + 1, r + 1);
        }
        panel.Controls.Add(disk);

        _dbRun = RbButton(Loc.T("▶  Run disk bench"), StartDiskBench);
        _dbStatus = RbStatus(Loc.F("Idle — writes a temporary file in {0}", Path.GetTempPath()));
        panel.Controls.Add(RbBar(_dbRun, _dbStatus));

        // ---- RAM: three big tiles under their bar ----
        var grid = new TableLayoutPanel { Dock = DockStyle.Top, Height = 128, BackColor = Theme.Card2, ColumnCount = 3, RowCount = 1 };
        for (int i = 0; i < 3; i++) grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / 3));
        grid.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        _rbReadVal = MkStat(grid, 0, Loc.T("READ"), "GB/s", Theme.Gpu);
        _rbWriteVal = MkStat(grid, 1, Loc.T("WRITE"), "GB/s", Theme.Cpu);
        _rbLatVal = MkStat(grid, 2, Loc.T("LATENCY"), "ns", Theme.Ram);
        panel.Controls.Add(grid);

        _rbRun = RbButton(Loc.T("▶  Run RAM bench"), StartRamBench);
        _rbStatus = RbStatus(Loc.T("Idle — takes a few seconds. Close heavy apps for a clean result."));
        panel.Controls.Add(RbBar(_rbRun, _rbStatus));
        return tab;
    }

    private Button RbButton(string text, Action click)
    {
        var b = MakeButton(text, 0);
        // With AutoSize on, the button can grow past 184 px to fit a longer translated label.
        b.Width = 184; b.Height = 30; b.AutoSize = true; b.Anchor = AnchorStyles.Left;
        b.Margin = new Padding(0, 0, 16, 0);
        b.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
        b.ForeColor = Theme.Gpu;
        // The lambda drops sender and event args, so the Start methods need no parameters.
        b.Click += (_, _) => click();
        return b;
    }

    private static Label RbStatus(string text) => new Label
    {
        Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Font = new Font("Segoe UI", 9.5f),
        ForeColor = Theme.Sub, Text = text,
    };

    private static TableLayoutPanel RbBar(Button b, Label status)
    {
        var bar = new TableLayoutPanel { Dock = DockStyle.Top, Height = 54, BackColor = Theme.Card2, ColumnCount = 2, RowCount = 1 };
        // The AutoSize column takes the button's width and the 100% column gives the status label
        // all the space that is left.
        bar.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        bar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        bar.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        bar.Controls.Add(b, 0, 0);
        bar.Controls.Add(status, 1, 0);
        return bar;
    }

    /// <summary>
    /// When turned on, this leaves the button text alone so the caller can mark only its own button
    /// as running; when turned off, it resets both texts.
    /// </summary>
    private void RbBusy(bool on)
    {
        _rbBusy = on;
        _rbRun.Enabled = _dbRun.Enabled = !on;
        if (on) return;
        _rbRun.Text = Loc.T("▶  Run RAM bench");
        _dbRun.Text = Loc.T("▶  Run disk bench");
    }

    private void StartRamBench()
    {
        // The buttons are already disabled while a bench runs, but this guard also stops a second
        // start if the method is called another way.
        if (_rbBusy) return;
        RbBusy(true);
        _rbRun.Text = Loc.T("Running…");
        _rbReadVal.Text = _rbWriteVal.Text = _rbLatVal.Text = "…";
        _rbStatus.ForeColor = Theme.Sub;
        _ = Task.Run(() =>
        {
            // The progress callback runs on the worker thread, so each message is posted to the UI
            // thread before it touches the label.
            var r = RamBench.Run(msg => RbInvoke(() => _rbStatus.Text = msg));
            RbInvoke(() => FinishRamBench(r));
        });
    }

    private void FinishRamBench(RamBench.RamResult r)
    {
        // Busy is cleared first so both buttons come back on the failure path too.
        RbBusy(false);
        if (!r.Ok)
        {
            _rbStatus.Text = Loc.T("RAM bench failed.");
            _rbStatus.ForeColor = Theme.Hot;
            _rbReadVal.Text = _rbWriteVal.Text = _rbLatVal.Text = "—";
            return;
        }
        // Invariant culture keeps a dot as the decimal mark in every locale, e.g. 45.67 becomes
        // "45.7".
        var ci = CultureInfo.InvariantCulture;
        _rbReadVal.Text = r.ReadGBs.ToString("0.0", ci);
        _rbWriteVal.Text = r.WriteGBs.ToString("0.0", ci);
        _rbLatVal.Text = r.LatencyNs.ToString("0.0", ci);
        _rbStatus.Text = Loc.F("Done  ·  best of 3 passes  ·  {0} MB over {1} threads", r.BufferMB, r.Threads);
        _rbStatus.ForeColor = Theme.Gpu;
        _rbDetails.Text = RbResultText(r);
    }

    private void StartDiskBench()
    {
        if (_rbBusy) return;
        RbBusy(true);
        _dbRun.Text = Loc.T("Running…");
        foreach (var row in _dbCells) foreach (var c in row) c.Text = "…";
        _dbStatus.ForeColor = Theme.Sub;
        var ci = CultureInfo.InvariantCulture;
        // The temp path is read on the UI thread before the task starts and is captured by the
        // worker.
        string dir = Path.GetTempPath();
        _ = Task.Run(() =>
        {
            // A negative speed shows "n/a"; "#,0" rounds and groups digits, e.g. 3456.7 becomes
            // "3,457 MB/s".
            StorageBench.Run(dir, msg => RbInvoke(() => _dbStatus.Text = msg), (row, op, mbs) => RbInvoke(() =>
                _dbCells[row][op].Text = mbs >= 0 ? mbs.ToString("#,0", ci) + " MB/s" : Loc.T("n/a")));
            // "Done." is shown once StorageBench.Run returns, whatever each cell received.
            RbInvoke(() => { RbBusy(false); _dbStatus.Text = Loc.T("Done."); _dbStatus.ForeColor = Theme.Gpu; });
        });
    }

    private static string RbResultText(RamBench.RamResult r)
    {
        var ci = CultureInfo.InvariantCulture;
        var sb = new System.Text.StringBuilder();
        // Keys are padded to 24 characters so the values line up in the monospaced Consolas
        // details label.
        void Row(string k, string v) => sb.AppendLine("   " + k.PadRight(24) + v);
        sb.AppendLine("▍ " + Loc.T("RAM BENCH"));
        Row(Loc.T("Read"), r.ReadGBs.ToString("0.0", ci) + " GB/s");
        Row(Loc.T("Write"), r.WriteGBs.ToString("0.0", ci) + " GB/s");
        Row(Loc.T("Latency"), r.LatencyNs.ToString("0.0", ci) + " ns");
        Row(Loc.T("Buffer"), r.BufferMB + " MB");
        Row(Loc.T("Threads"), r.Threads.ToString(ci));
        sb.AppendLine();
        sb.AppendLine("▍ " + Loc.T("WHAT IT MEANS"));
        // Random access through a buffer far larger than the caches: desktop RAM lands near 80-120 ns.
        sb.AppendLine("   " + (r.LatencyNs < 80 ? Loc.T("rb.lat.fast") : r.LatencyNs < 120 ? Loc.T("rb.lat.ok") : Loc.T("rb.lat.slow")));
        return sb.ToString();
    }
}
