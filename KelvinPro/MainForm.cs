/*
 * Runs the main window of a hardware monitor built on LibreHardwareMonitor. The constructor builds
 * the UI, refreshes the shared sensor hub, runs one Tick at once and then starts a one-second
 * timer that calls Tick. Update methods turn sensor readings into text and labels for the network,
 * fan, system and tray views. Fan rows are built once any fan or control sensor appears. Sliders
 * set software duty only after the user confirms manual mode, and leaving manual mode or shutting
 * down returns every controller to its default. CSV logging writes one flushed row per LogRow call
 * until StopLogging closes the writer.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Globalization;
using System.Windows.Forms;
using System.Collections.Generic;
using LibreHardwareMonitor.Hardware;

namespace KelvinPro
{
    internal partial class MainForm : Form
    {
        /// <summary>
        /// Single sensor source read by every update method in this form. It is closed only after
        /// the timer has stopped.
        /// </summary>
        private readonly SensorHub _hub = new SensorHub();
        private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// One entry per controllable fan sensor. BuildFanRows clears it and refills it together
        /// with _fanRpms.
        /// </summary>
        private readonly List<FanCtl> _fanCtls = new List<FanCtl>();
        /// <summary>
        /// Pairs each fan RPM sensor with the label that UpdateFans rewrites on every call.
        /// </summary>
        private readonly List<KeyValuePair<ISensor, Label>> _fanRpms = new List<KeyValuePair<ISensor, Label>>();
        private string _ramSpeed = "";
        private bool _cpuTempOk = true;
        /// <summary>
        /// Written by the background task in StartBootHistoryRead and read on the UI thread, hence
        /// volatile. A value of -1 means no count was read and is shown as "—".
        /// </summary>
        private volatile int _winBoots = -1;
        private string _bnProcName = "";
        private DateTime _llWindowStart = DateTime.MinValue, _llLastWrite = DateTime.MinValue;
        private readonly List<string> _llPending = new List<string>();
        private readonly Dictionary<TabPage, Form> _detached = new Dictionary<TabPage, Form>();

        public MainForm()
        {
            Text = "KelvinPRO " + Version;
            LoadAppIcon();
            BackColor = Theme.Bg; ForeColor = Theme.Text;
            Font = new Font("Segoe UI", 9f);
            MinimumSize = new Size(940, 560);
            ClientSize = new Size(1180, 720);
            StartPosition = FormStartPosition.CenterScreen;

            // _stats and the long-log state are set up before BuildUi and before the first Tick
            // runs.
            _ramSpeed = ReadRamSpeed();
            _stats = new SessionStats();
            LoadLongLogState();
            BuildUi();
            StartBootHistoryRead();
            // The summary load waits until the window is first shown, so construction does not
            // block on it.
            Shown += delegate { StartSummaryLoad(); };
            // The hub is refreshed and Tick is called directly, so the window opens with values
            // instead of waiting a full second for the first timer tick.
            _hub.Update();
            Tick(null, null);

            _timer.Interval = 1000;
            _timer.Tick += Tick;
            _timer.Start();
            // The timer is stopped before the hub is closed, so no tick can read sensors from a
            // closed hub. A failing Stop does not prevent the Close.
            FormClosed += delegate { try { _timer.Stop(); } catch { } _hub.Close(); };
        }

        /// <summary>
        /// Uses the first embedded resource whose name ends in "appicon.ico", ignoring case. The
        /// loop breaks after that match even if the stream is null. Any exception is swallowed, and
        /// the form keeps its default icon.
        /// </summary>
        private void LoadAppIcon()
        {
            try
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                foreach (string res in asm.GetManifestResourceNames())
                {
                    if (!res.EndsWith("appicon.ico", StringComparison.OrdinalIgnoreCase)) continue;
                    using (Stream s = asm.GetManifestResourceStream(res))
                    {
                        if (s != null) Icon = new Icon(s);
                    }
                    break;
                }
            }
            catch { }
        }

        private void UpdateNetwork()
        {
            // Returns early when the network label has not been built.
            if (_networkText == null) return;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (IHardware nic in _hub.FindAll(HardwareType.Network))
            {
                ISensor dl = SensorHub.Sensor(nic, SensorType.Throughput, "Download Speed");
                ISensor ul = SensorHub.Sensor(nic, SensorType.Throughput, "Upload Speed");
                ISensor td = SensorHub.Sensor(nic, SensorType.Data, "Data Downloaded");
                ISensor tu = SensorHub.Sensor(nic, SensorType.Data, "Data Uploaded");
                ISensor util = SensorHub.Sensor(nic, SensorType.Load, "Network Utilization");

                // Each adapter adds a name line, two throughput lines, an optional utilization
                // line and a blank line. The utilization line appears only when that sensor
                // exists.
                sb.AppendLine("▍ " + nic.Name);
                sb.AppendLine("   " + Loc.T("Download   ") + Theme.Format(dl).PadLeft(12) + "     " + Loc.F("net.total", Theme.Format(td)));
                sb.AppendLine("   " + Loc.T("Upload     ") + Theme.Format(ul).PadLeft(12) + "     " + Loc.F("net.total", Theme.Format(tu)));
                if (util != null) sb.AppendLine("   " + Loc.T("Utilization") + Theme.Format(util).PadLeft(11));
                sb.AppendLine();
            }
            // The builder can be empty only when FindAll returned no adapters, because every
            // adapter writes at least its name line.
            if (sb.Length == 0) sb.AppendLine(Loc.T("No network adapters reported."));
            _networkText.Text = sb.ToString();
        }
        private TabPage BuildFansTab()
        {
            // The page holds a fixed control bar docked at the top and a scrolling list that fills
            // the rest.
            TabPage page = new TabPage(Loc.T("Fans")); page.BackColor = Theme.Bg; page.Padding = new Padding(10);

            Panel controlBar = new Panel { Dock = DockStyle.Top, Height = 64, BackColor = Theme.Bg };

            _manualFans = new CheckBox();
            _manualFans.Text = Loc.T("Enable manual fan control (advanced)");
            _manualFans.ForeColor = Theme.Text; _manualFans.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
            _manualFans.AutoSize = true; _manualFans.Location = new Point(4, 6);
            // Ticking the box opens a confirmation prompt in ManualFansChanged before any slider
            // is enabled.
            _manualFans.CheckedChanged += ManualFansChanged;
            controlBar.Controls.Add(_manualFans);

            Button autoAll = MakeButton(Loc.T("Set ALL fans to Auto"), 4);
            autoAll.Location = new Point(4, 32); autoAll.AutoSize = true; autoAll.Width = 160;
            autoAll.Click += delegate { SetAllFansAuto(); };
            controlBar.Controls.Add(autoAll);

            Label warn = new Label();
            warn.Text = Loc.T("⚠  Fans set too low can overheat/damage hardware. Auto control is restored on exit.");
            warn.ForeColor = Theme.Warn; warn.Font = new Font("Segoe UI", 8.5f);
            warn.AutoSize = true; warn.Location = new Point(180, 36);
            controlBar.Controls.Add(warn);

            page.Controls.Add(controlBar);

            _fanList = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Theme.Card2, Padding = new Padding(10) };
            page.Controls.Add(_fanList);
            // Docking runs from the back of the z-order to the front. Bringing the fill panel to
            // the front makes it dock last, so it takes only the space below the control bar
            // instead of sliding under it.
            _fanList.BringToFront();
            return page;
        }
        /// <summary>
        /// Rebuilds the whole list: first a read-only RPM row for every fan sensor, then a slider
        /// row for every controllable sensor. The y cursor moves 26 px per header or RPM row, 10 px
        /// between sections and 40 px per slider row. For example, with two fans the header sits at
        /// 8, the rows at 34 and 60, and the control header at 96.
        /// </summary>
        private void BuildFanRows()
        {
            _fanList.Controls.Clear();
            _fanCtls.Clear();
            _fanRpms.Clear();
            int y = 8;

            List<ISensor> fans = new List<ISensor>();
            foreach (IHardware hw in _hub.Hardware) SensorHub.Collect(hw, SensorType.Fan, fans);
            if (fans.Count > 0)
            {
                _fanList.Controls.Add(Section(Loc.T("FAN SPEEDS"), y)); y += 26;
                foreach (ISensor f in fans)
                {
                    Label name = RowLabel(f.Hardware.Name + " · " + f.Name, 14, y, 320, Theme.Text);
                    Label val = RowLabel("—", 340, y, 110, Theme.Fan);
                    val.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);
                    _fanList.Controls.Add(name); _fanList.Controls.Add(val);
                    _fanRpms.Add(new KeyValuePair<ISensor, Label>(f, val));
                    y += 26;
                }
                y += 10;
            }

            List<ISensor> controls = new List<ISensor>();
            foreach (IHardware hw in _hub.Hardware) SensorHub.Collect(hw, SensorType.Control, controls);
            if (controls.Count > 0)
            {
                _fanList.Controls.Add(Section(Loc.T("FAN CONTROL"), y)); y += 26;
                foreach (ISensor ctl in controls)
                {
                    // Sensors without a control interface are skipped but still count in
                    // controls.Count. So the FAN CONTROL header can appear with no rows under it.
                    if (ctl.Control == null) continue; // only controllable ones
                    Label name = RowLabel(ctl.Hardware.Name + " · " + ctl.Name, 14, y, 300, Theme.Text);

                    TrackBar bar = new TrackBar();
                    bar.Minimum = 0; bar.Maximum = 100; bar.TickFrequency = 20;
                    bar.Location = new Point(320, y - 4); bar.Width = 240;
                    // Sliders stay disabled until manual mode is confirmed.
                    bar.Enabled = false;
                    // The slider starts at the current reading. A null reading becomes 0, and the
                    // value is rounded and clamped to 0..100. For example, 104.6 gives 105 and
                    // then 100.
                    bar.Value = Clamp((int)Math.Round(ctl.Value ?? 0));

                    Label pct = RowLabel("—", 570, y, 60, Theme.Fan);
                    pct.Font = new Font("Segoe UI", 9.5f, FontStyle.Bold);

                    FanCtl fc = new FanCtl();
                    fc.Sensor = ctl; fc.Bar = bar; fc.Pct = pct;
                    // fc is declared inside the loop, so each slider's handler captures its own
                    // controller.
                    bar.Scroll += delegate { OnFanSlider(fc); };

                    _fanList.Controls.Add(name); _fanList.Controls.Add(bar); _fanList.Controls.Add(pct);
                    _fanCtls.Add(fc);
                    y += 40;
                }
            }

            if (fans.Count == 0 && controls.Count == 0)
                _fanList.Controls.Add(RowLabel(Loc.T("No fans reported yet (fan sensors need Administrator)."), 14, 8, 600, Theme.Sub));

            // Set here so UpdateFans stops probing for sensors and only refreshes values from now
            // on.
            _fanBuilt = true;
        }
        private static int Clamp(int v) { return v < 0 ? 0 : (v > 100 ? 100 : v); }

        private Label Section(string text, int y)
        {
            return new Label { Text = text, ForeColor = Theme.Fan, Font = new Font("Segoe UI", 8.5f, FontStyle.Bold), AutoSize = true, Location = new Point(6, y) };
        }
        private Label RowLabel(string text, int x, int y, int w, Color c)
        {
            return new Label { Text = text, ForeColor = c, Font = new Font("Segoe UI", 9f), AutoSize = false,
                Location = new Point(x, y), Size = new Size(w, 22), TextAlign = ContentAlignment.MiddleLeft };
        }

        /// <summary>
        /// Until the rows exist, each call scans the hardware for any fan or control sensor and
        /// builds the rows once one appears. After that it only rewrites the RPM labels and the
        /// duty percentages, which are rounded to whole numbers or shown as "—" when there is no
        /// value.
        /// </summary>
        private void UpdateFans()
        {
            if (_fanList == null) return;
            if (!_fanBuilt)
            {
                bool any = false;
                foreach (IHardware hw in _hub.Hardware)
                {
                    List<ISensor> a = new List<ISensor>(); SensorHub.Collect(hw, SensorType.Fan, a); SensorHub.Collect(hw, SensorType.Control, a);
                    if (a.Count > 0) { any = true; break; }
                }
                if (any) BuildFanRows();
            }
            foreach (KeyValuePair<ISensor, Label> kv in _fanRpms) kv.Value.Text = Theme.Format(kv.Key);
            foreach (FanCtl fc in _fanCtls)
                fc.Pct.Text = fc.Sensor.Value.HasValue ? Math.Round(fc.Sensor.Value.Value).ToString() + " %" : "—";
        }

        /// <summary>
        /// Turning the box on needs a Yes in the prompt. Any other answer sets Checked back to
        /// false, which runs this handler again with the box off: sliders are disabled and
        /// SetAllFansAuto runs.
        /// </summary>
        private void ManualFansChanged(object sender, EventArgs e)
        {
            if (_manualFans.Checked)
            {
                DialogResult r = MessageBox.Show(this, Loc.T("fan.warn"),
                    Loc.T("Manual Fan Control — Warning"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (r != DialogResult.Yes) { _manualFans.Checked = false; return; }
            }
            foreach (FanCtl fc in _fanCtls) fc.Bar.Enabled = _manualFans.Checked;
            if (!_manualFans.Checked) SetAllFansAuto();
        }
        /// <summary>
        /// Sends the slider's 0..100 value as a software duty. This is ignored unless manual mode
        /// is on and the sensor is controllable. Errors from the controller are swallowed.
        /// </summary>
        private void OnFanSlider(FanCtl fc)
        {
            if (!_manualFans.Checked || fc.Sensor.Control == null) return;
            try { fc.Sensor.Control.SetSoftware(fc.Bar.Value); } catch { }
        }
        /// <summary>
        /// Returns every controller to its default and unchecks manual mode. The uncheck runs
        /// ManualFansChanged, which calls this method again, but that second call finds the box
        /// already off and stops there.
        /// </summary>
        private void SetAllFansAuto()
        {
            foreach (FanCtl fc in _fanCtls)
            {
                try { if (fc.Sensor.Control != null) fc.Sensor.Control.SetDefault(); } catch { }
            }
            if (_manualFans != null && _manualFans.Checked) _manualFans.Checked = false;
        }

        /// <summary>
        /// Minimizing hides the window and removes it from the taskbar, so it can be reached only
        /// through the tray menu or a double-click. Closing the form runs SafeShutdown.
        /// </summary>
        private void SetupTray()
        {
            _tray = new NotifyIcon();
            _tray.Text = "KelvinPRO";
            try { if (Icon != null) _tray.Icon = Icon; } catch { }
            _tray.Visible = true;

            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(Loc.T("Show KelvinPRO"), null, delegate { RestoreFromTray(); });
            menu.Items.Add(Loc.T("Set all fans to Auto"), null, delegate { SetAllFansAuto(); });
            menu.Items.Add(Loc.T("Exit"), null, delegate { Close(); });
            _tray.ContextMenuStrip = menu;
            _tray.DoubleClick += delegate { RestoreFromTray(); };

            Resize += delegate
            {
                if (WindowState == FormWindowState.Minimized) { Hide(); ShowInTaskbar = false; }
            };
            FormClosing += delegate { SafeShutdown(); };
        }
        private void RestoreFromTray()
        {
            Show(); ShowInTaskbar = true; WindowState = FormWindowState.Normal; Activate();
        }
        /// <summary>
        /// Puts CPU and GPU temperatures, rounded, in the tray tooltip, for example "KelvinPRO\nCPU
        /// 65°C  GPU 58°C". If there is no "Core (Tctl/Tdie)" sensor, the CPU value comes from
        /// SensorHub.Max over the CPU's temperature sensors.
        /// </summary>
        private void UpdateTray(IHardware cpu, IHardware gpu)
        {
            if (_tray == null) return;
            ISensor c = cpu != null ? SensorHub.Sensor(cpu, SensorType.Temperature, "Core (Tctl/Tdie)") : null;
            if (c == null && cpu != null) c = SensorHub.Max(cpu, SensorType.Temperature, null);
            ISensor gc = gpu != null ? SensorHub.Sensor(gpu, SensorType.Temperature, "GPU Core") : null;
            string tip = "KelvinPRO";
            if (c != null && c.Value.HasValue) tip += "\nCPU " + Math.Round(c.Value.Value).ToString() + "°C";
            if (gc != null && gc.Value.HasValue) tip += "  GPU " + Math.Round(gc.Value.Value).ToString() + "°C";
            // Cuts the tooltip to 63 characters to stay within NotifyIcon's text length limit.
            if (tip.Length > 63) tip = tip.Substring(0, 63);
            _tray.Text = tip;
        }

        /// <summary>
        /// Restores automatic fans first, then closes the CSV file, flushes the long log if it is
        /// recording, saves the session stats and disposes the tray icon so it does not stay in the
        /// notification area.
        /// </summary>
        private void SafeShutdown()
        {
            SetAllFansAuto();
            StopLogging();
            if (_llRecording) FlushLongLog(true);
            if (_stats != null) _stats.Save();
            if (_tray != null) { _tray.Visible = false; _tray.Dispose(); _tray = null; }
        }

        private TabPage BuildSystemTab()
        {
            TabPage page = new TabPage(Loc.T("System Statistics")); page.BackColor = Theme.Bg; page.Padding = new Padding(10);

            Panel holder = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Theme.Card2, Padding = new Padding(12, 10, 8, 8) };
            page.Controls.Add(holder);

            _sysText = new Label();
            // The label grows with its text inside the scrolling panel, and UseMnemonic is off so
            // "&" in hardware names shows literally.
            _sysText.AutoSize = true; _sysText.UseMnemonic = false;
            _sysText.Font = new Font("Consolas", 9.5f);
            _sysText.ForeColor = Theme.Text;
            holder.Controls.Add(_sysText);
            return page;

        }
        /// <summary>
        /// Reads the boot history on a thread pool thread. _winReady is set in finally, so the view
        /// stops showing "reading event log…" even when the read fails, and in that case _winBoots
        /// stays -1.
        /// </summary>
        private void StartBootHistoryRead()
        {
            System.Threading.Tasks.Task.Run(delegate
            {
                try
                {
                    int boots; DateTime? last;
                    SysInfo.ReadBootHistory(out boots, out last);
                    _winBoots = boots;
                    _winLastShutdown = last;
                }
                catch { }
                finally { _winReady = true; }
            });
        }
        /// <summary>
        /// Rebuilds the whole text on every call. Only the OS, board and install date are cached,
        /// on the first call.
        /// </summary>
        private void UpdateSystem(IHardware cpu, IHardware gpu)
        {
            if (_sysText == null) return;
            // One-time reads for values that never change (WMI/registry are slow, so don't poll them)
            if (!_sysStaticLoaded)
            {
                _sysOs = SysInfo.OsName();
                _sysBoard = SysInfo.BoardName();
                _sysInstall = SysInfo.InstallDate();
                _sysStaticLoaded = true;
            }
            CultureInfo inv = CultureInfo.InvariantCulture;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.AppendLine("▍ " + Loc.T("SYSTEM"));
            string cpuName = cpu != null ? cpu.Name : "—";
            string cpuCode = SysInfo.CpuCodename();
            string gpuName = gpu != null ? gpu.Name : "—";
            string gpuCode = gpu != null ? SysInfo.GpuCodename(gpu.Name) : "";
            Kv(sb, Loc.T("CPU"), cpuName + (cpuCode == "" ? "" : "   ·  " + cpuCode));
            Kv(sb, Loc.T("GPU"), gpuName + (gpuCode == "" ? "" : "   ·  " + gpuCode));
            Kv(sb, Loc.T("Memory"), SysInfo.RamModel());
            Kv(sb, Loc.T("Motherboard"), _sysBoard);
            Kv(sb, Loc.T("Operating system"), _sysOs);

            sb.AppendLine();
            sb.AppendLine("▍ " + Loc.T("UPTIME & BOOT  (from Windows)"));
            TimeSpan up = SysInfo.Uptime();
            Kv(sb, Loc.T("Current uptime"), SysInfo.Duration(up));
            // The last boot time is the current time minus the uptime.
            Kv(sb, Loc.T("Last boot"), (DateTime.Now - up).ToString("yyyy-MM-dd  HH:mm", inv));
            if (_sysInstall.HasValue)
            {
                Kv(sb, Loc.T("Windows installed"), _sysInstall.Value.ToString("yyyy-MM-dd", inv));
                Kv(sb, Loc.T("System age"), SysInfo.Duration(DateTime.Now - _sysInstall.Value));
            }
            // Until the background read has finished, a placeholder row stands in for the boot
            // count and last shutdown.
            if (!_winReady)
                Kv(sb, Loc.T("Boot history"), Loc.T("reading event log…"));
            else
            {
                Kv(sb, Loc.T("Boots logged"), _winBoots >= 0 ? _winBoots.ToString(inv) : "—");
                Kv(sb, Loc.T("Last shutdown"), _winLastShutdown.HasValue ? _winLastShutdown.Value.ToString("yyyy-MM-dd  HH:mm", inv) : "—");
            }

            sb.AppendLine();
            sb.AppendLine("▍ " + Loc.T("KELVINPRO TALLY  (this app, persisted)"));
            Kv(sb, Loc.T("KelvinPRO version"), Version);
            if (_stats != null)
            {
                Kv(sb, Loc.T("Monitoring since"), _stats.FirstSeenUtc.ToLocalTime().ToString("yyyy-MM-dd", inv));
                Kv(sb, Loc.T("Total time on"), SysInfo.Duration(TimeSpan.FromSeconds(_stats.ObservedSeconds)));
                Kv(sb, Loc.T("Boots counted"), _stats.BootsCounted.ToString(inv));
            }

            if (!_cpuTempOk)
            {
                sb.AppendLine();
                sb.AppendLine(Loc.T("sys.tempnote"));
            }

            _sysText.Text = sb.ToString();
        }
        /// <summary>
        /// Pads "key:" to 20 characters so the values line up, for example "CPU:" followed by 16
        /// spaces. A null value prints as empty.
        /// </summary>
        private static void Kv(System.Text.StringBuilder sb, string key, string val)
        {
            if (val == null) val = "";
            sb.AppendLine("   " + (key + ":").PadRight(20) + val);
        }



        /// <summary>
        /// Each start opens a new file in the startup folder named with the local timestamp,
        /// overwriting any file of the same name. The header is flushed at once. If opening fails,
        /// a message is shown and logging stays off.
        /// </summary>
        private void ToggleLogging()
        {
            if (_logging) { StopLogging(); return; }
            try
            {
                string path = Path.Combine(Application.StartupPath,
                    "KelvinPro-log-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".csv");
                _logWriter = new StreamWriter(path, false);
                _logWriter.WriteLine("Time,CPU Temp (C),CPU Load (%),CPU Power (W),GPU Temp (C),GPU Load (%),GPU Power (W),RAM Used (%),Top Fan (RPM),Net Down (B/s),Net Up (B/s)");
                _logWriter.Flush();
                _logging = true;
                _logBtn.Text = Loc.T("● Log to CSV: On");
                _logBtn.ForeColor = Theme.Gpu;
                _logLabel.Text = Loc.F("log.to", path);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, Loc.F("log.err", ex.Message), "KelvinPRO");
            }
        }
        /// <summary>
        /// Can be called when logging is off; SafeShutdown relies on this and calls it without
        /// checking.
        /// </summary>
        private void StopLogging()
        {
            _logging = false;
            if (_logBtn != null) { _logBtn.Text = Loc.T("● Log to CSV: Off"); _logBtn.ForeColor = Theme.Text; }
            if (_logLabel != null) _logLabel.Text = "";
            // Flushing and disposing are wrapped in try/catch each, so a failing flush still closes
            // the file, clears the writer and leaves logging off.
            if (_logWriter != null) { try { _logWriter.Flush(); } catch { } try { _logWriter.Dispose(); } catch { } _logWriter = null; }
        }
        /// <summary>
        /// Uses invariant culture, so the decimal mark is always "." and never clashes with the CSV
        /// commas. Values keep up to two decimals, for example 45.678 gives "45.68" and 50 gives
        /// "50". A missing sensor gives an empty field.
        /// </summary>
        private static string Num(ISensor s)
        {
            if (s == null || !s.Value.HasValue) return "";
            return s.Value.Value.ToString("0.##", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Writes fields in the same order as the header from ToggleLogging. Any failure drops the
        /// row without a message.
        /// </summary>
        private void LogRow(IHardware cpu, IHardware gpu, IHardware mem, float sysPower)
        {
            if (_logWriter == null) return;
            try
            {
                ISensor cTemp = cpu != null ? SensorHub.Sensor(cpu, SensorType.Temperature, "Core (Tctl/Tdie)") : null;
                ISensor cLoad = cpu != null ? SensorHub.Sensor(cpu, SensorType.Load, "CPU Total") : null;
                ISensor cPow = cpu != null ? SensorHub.Sensor(cpu, SensorType.Power, "Package") : null;
                ISensor gTemp = gpu != null ? SensorHub.Sensor(gpu, SensorType.Temperature, "GPU Core") : null;
                ISensor gLoad = gpu != null ? SensorHub.Sensor(gpu, SensorType.Load, "GPU Core") : null;
                ISensor gPow = gpu != null ? SensorHub.Sensor(gpu, SensorType.Power, "GPU Package") : null;
                ISensor mLoad = mem != null ? SensorHub.Sensor(mem, SensorType.Load, "Memory") : null;

                // Max fan RPM across devices
                List<ISensor> fans = new List<ISensor>();
                foreach (IHardware hw in _hub.Hardware) SensorHub.Collect(hw, SensorType.Fan, fans);
                ISensor fMax = null;
                // Fans without a value are skipped. If none has a value, fMax stays null and the
                // column is empty.
                foreach (ISensor f in fans) { if (f.Value.HasValue && (fMax == null || f.Value.Value > fMax.Value.Value)) fMax = f; }
                string fanV = Num(fMax);

                // Network: pick the busiest adapter for download/upload
                ISensor dMax = null, uMax = null;
                // best starts at -1, so the first adapter is chosen even when its download is 0 or
                // missing. Ties keep the earlier adapter, and upload is taken from the same
                // adapter rather than the one with the highest upload.
                float best = -1;
                foreach (IHardware nic in _hub.FindAll(HardwareType.Network))
                {
                    ISensor d = SensorHub.Sensor(nic, SensorType.Throughput, "Download Speed");
                    float dv = d != null && d.Value.HasValue ? d.Value.Value : 0;
                    if (dv > best) { best = dv; dMax = d; uMax = SensorHub.Sensor(nic, SensorType.Throughput, "Upload Speed"); }
                }

                string line = string.Join(",", new string[]{
                    DateTime.Now.ToString("HH:mm:ss"),
                    Num(cTemp), Num(cLoad), Num(cPow),
                    Num(gTemp), Num(gLoad), Num(gPow),
                    Num(mLoad), fanV, Num(dMax), Num(uMax) });
                _logWriter.WriteLine(line);
                // Flushed after every row, so each line reaches the file as soon as it is written.
                _logWriter.Flush();
            }
            catch { }
        }
    }
}
