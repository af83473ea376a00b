/*
 * Checks sensors through a fake hwmon tree that TestKit.Hwmon builds. The Fans tab must list the
 * fan, and in manual mode after the user confirms, moving the slider must write pwm1 and
 * pwm1_enable in the tree. "Set ALL fans to Auto" must switch it back and clear the checkbox. It
 * also checks the storage and network text, and the SensorHub helpers Max, with its excluded name,
 * and Collect, which reaches fans under motherboard sub-hardware.
 */
using System.IO;
using System.Reflection;
using LibreHardwareMonitor.Hardware;

namespace KelvinPro.Tests;

public class SensorTests
{
    [Fact]
    public void Fans_tab_shows_the_fan_and_drives_its_pwm_in_manual_mode_then_back_to_auto()
    {
        var hw = TestKit.Hwmon(gpuBusy: 10);
        using var f = TestKit.OpenForm(hw);
        // Index 1 is the Fans tab.
        TestKit.Get<TabControl>(f, "_tabs").SelectedIndex = 1;
        var list = TestKit.Get<Panel>(f, "_fanList");
        Assert.Contains(list.Controls.Cast<Control>(), c => c.Text == "1234 RPM");

        // Manual mode asks first; answer Yes in the dialog as a user would.
        var yes = new System.Windows.Forms.Timer { Interval = 100 };
        // Checking the box opens a modal dialog that blocks this thread, so a timer polls the
        // other open forms every 100 ms and clicks Yes once it appears.
        yes.Tick += (_, _) =>
        {
            var b = Application.OpenForms.Cast<Form>().Where(w => w != f)
                .SelectMany(w => w.Controls.OfType<Button>()).FirstOrDefault(x => x.Text == "Yes");
            if (b != null) { yes.Stop(); b.PerformClick(); }
        };
        yes.Start();
        TestKit.Get<CheckBox>(f, "_manualFans").Checked = true;
        var bar = list.Controls.OfType<TrackBar>().Single();
        Assert.True(bar.Enabled);
        bar.Value = 50;
        // Setting Value does not raise Scroll, so OnScroll is invoked by reflection to run the
        // handler that writes the fan.
        typeof(TrackBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(bar, new object[] { EventArgs.Empty });
        // Slider value 50 must reach pwm1 as 128, and pwm1_enable 1 is hwmon's manual mode.
        Assert.Equal("128", File.ReadAllText(Path.Combine(hw, "hwmon0/pwm1")).Trim());
        Assert.Equal("1", File.ReadAllText(Path.Combine(hw, "hwmon0/pwm1_enable")).Trim());

        var fansPage = TestKit.Get<TabControl>(f, "_tabs").TabPages[1];
        fansPage.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<Button>())
                .Single(b => b.Text == "Set ALL fans to Auto").PerformClick();
        // In hwmon, pwm1_enable 2 is automatic control.
        Assert.Equal("2", File.ReadAllText(Path.Combine(hw, "hwmon0/pwm1_enable")).Trim());
        Assert.False(TestKit.Get<CheckBox>(f, "_manualFans").Checked);
    }

    [Fact]
    public void Storage_and_network_tabs_list_this_machines_disk_and_interfaces()
    {
        using var f = TestKit.OpenForm();
        Assert.Contains("Used Space", TestKit.Get<Label>(f, "_storageText").Text);
        var net = TestKit.Get<Label>(f, "_networkText").Text;
        // The first two lines of /proc/net/dev are headers, and every interface except loopback
        // must be listed with the "▍ " prefix.
        foreach (var line in File.ReadAllLines("/proc/net/dev").Skip(2))
        {
            var name = line.Split(':')[0].Trim();
            if (name != "lo") Assert.Contains("▍ " + name, net);
        }
    }

    [Fact]
    public void Max_skips_the_named_sensor_and_Collect_reaches_sub_hardware()
    {
        // KELVIN_HWMON points the new SensorHub at the fake tree.
        Environment.SetEnvironmentVariable("KELVIN_HWMON", TestKit.Hwmon(gpuBusy: 10));
        var hub = new SensorHub();
        hub.Update();
        var gpu = hub.FindGpu();
        Assert.Equal("GPU Hot Spot", SensorHub.Max(gpu, SensorType.Temperature)!.Name);
        // With "Hot Spot" excluded, the next hottest GPU temperature sensor is expected.
        Assert.Equal("GPU Memory Junction", SensorHub.Max(gpu, SensorType.Temperature, "Hot Spot")!.Name);

        var fans = new List<ISensor>();
        // Collect appends to the shared list, so the single fan found across all motherboards
        // shows it descends into sub-hardware without duplicates.
        foreach (var board in hub.FindAll(HardwareType.Motherboard)) SensorHub.Collect(board, SensorType.Fan, fans);
        Assert.Single(fans);
        Assert.Equal(1234f, fans[0].Value);
        hub.Close();
    }
}
