/*
 * Builds the 3D View tab: a strip of MSAA, anisotropy, shadow and point-light controls above a
 * LogoView that renders through Direct3D 11. Every control writes straight into one shared
 * RenderOptions instance that the view reads on each timer tick, so a change reaches the renderer
 * on the next frame with no event back to the view. The view creates its device, swap chain and
 * renderer on the first tick and recreates its render target view after each resize. On any
 * failure it stores a message, stops the timer and paints that text instead.
 */
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;

namespace KelvinPro;

internal partial class MainForm : Form
{
    // --------------------------------------------------------- 3D VIEW
    private TabPage Build3DViewTab()
    {
        var tab = new TabPage(Loc.T("3D View")) { BackColor = Theme.Bg, Padding = new Padding(10) };
        // The one options object shared by every control in the strip and by the view.
        var opt = new RenderOptions();
        var row = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 38, BackColor = Theme.Card2, Padding = new Padding(8, 6, 8, 0) };

        // Adds a label and a combo listing the given values; cur should be one of them, otherwise
        // nothing is preselected.
        void Pick(string caption, int[] values, int cur, Action<int> set)
        {
            var lbl = MkLbl(caption);
            lbl.Margin = new Padding(8, 5, 4, 0);
            var c = MkCombo();
            c.Width = 52;
            foreach (int v in values) c.Items.Add(v);
            c.SelectedItem = cur;
            // Items were added as boxed ints, so SelectedItem unboxes straight back to the chosen
            // value.
            c.SelectedIndexChanged += (_, __) => set((int)c.SelectedItem!);
            row.Controls.Add(lbl); row.Controls.Add(c);
        }
        void Check(string text, bool on, Action<bool> set)
        {
            var b = new CheckBox { Text = text, Checked = on, AutoSize = true, ForeColor = Theme.Text,
                                   Font = new Font("Segoe UI", 9f), Margin = new Padding(16, 4, 0, 0) };
            b.CheckedChanged += (_, __) => set(b.Checked);
            row.Controls.Add(b);
        }
        Pick(Loc.T("MSAA"), new[] { 1, 2, 4, 8 }, opt.Msaa, v => opt.Msaa = v);
        Pick(Loc.T("Anisotropy"), new[] { 1, 2, 4, 8, 16 }, opt.Anisotropy, v => opt.Anisotropy = v);
        Check(Loc.T("Shadows"), opt.Shadows, v => opt.Shadows = v);
        Check(Loc.T("Point light"), opt.PointLight, v => opt.PointLight = v);

        // The Fill view is added before the Top row because WinForms docks later-added controls
        // first, so the row claims its strip and the view takes the rest.
        tab.Controls.Add(new LogoView(opt) { Dock = DockStyle.Fill });
        tab.Controls.Add(row);
        return tab;
    }
}

/// <summary>Draws the spinning logo through Direct3D 11 into a swap chain on its own handle, while visible.</summary>
internal sealed class LogoView : Control
{
    private readonly RenderOptions _opt;
    /// <summary>
    /// Runs on the UI thread every 20 ms, giving at most about 50 frames a second.
    /// </summary>
    private readonly System.Windows.Forms.Timer _timer = new() { Interval = 20 };
    /// <summary>
    /// Animation time comes from this clock rather than a frame count, so the spin speed does not
    /// depend on the frame rate.
    /// </summary>
    private readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
    private ID3D11Device? _dev;
    private ID3D11DeviceContext? _ctx;
    private IDXGISwapChain1? _swap;
    private ID3D11RenderTargetView? _rtv;
    private LogoRenderer? _renderer;
    /// <summary>
    /// Non-null once rendering has failed; OnPaint shows it and OnVisibleChanged will not restart
    /// the timer.
    /// </summary>
    private string? _error;

    public LogoView(RenderOptions opt)
    {
        _opt = opt;
        BackColor = Theme.Bg;
        ForeColor = Theme.Sub;
        Font = new Font("Segoe UI", 10f);
        ResizeRedraw = true;
        _timer.Tick += (_, __) => Frame();
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);
        _timer.Enabled = Visible && _error == null;
    }

    private void Frame()
    {
        // Mono does not always report a hidden parent page to its children, so the tick checks too.
        if (!Visible) { _timer.Stop(); return; }
        // Clamped to 1 so a collapsed or minimized control still gives Direct3D a valid size.
        int w = Math.Max(1, ClientSize.Width), h = Math.Max(1, ClientSize.Height);
        try
        {
            // The first tick creates the device, the swap chain on this control's Handle, and the
            // renderer, in that order, because the renderer needs the device and context.
            if (_renderer == null)
            {
                var hr = D3D11.D3D11CreateDevice(null, DriverType.Hardware, DeviceCreationFlags.None, null, out _dev, out _ctx);
                if (hr.Failure) throw new Exception(hr.Description);
                using (var factory = DXGI.CreateDXGIFactory1<IDXGIFactory2>())
                    _swap = factory.CreateSwapChainForHwnd(_dev, Handle, new SwapChainDescription1((uint)w, (uint)h));
                _renderer = new LogoRenderer(_dev, _ctx);
            }
            // Null before the first frame and again after every OnResize, which releases it.
            if (_rtv == null)
            {
                using var back = _swap!.GetBuffer<ID3D11Texture2D>(0);
                _rtv = _dev!.CreateRenderTargetView(back);
            }
            // Called every frame with the current size and options, so changes made in the option
            // strip take effect on the next tick.
            _renderer.EnsureTargets(w, h, _opt);
            // Elapsed seconds drive the animation; the returned view is what Blit copies onto the
            // back buffer.
            var srv = _renderer.RenderScene(_clock.Elapsed.TotalSeconds, _opt);
            _renderer.Blit(_rtv, w, h, srv);
            // No vsync wait; the timer alone paces the frames.
            _swap!.Present(0);
        }
        catch (Exception ex)
        {
            _error = Loc.F("3d.error", ex.Message);
            _timer.Stop();
            // Invalidate makes OnPaint and OnPaintBackground run again so the message replaces the
            // last frame.
            Invalidate();
        }
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        // Before the first frame there is nothing to resize; the first frame creates the chain at
        // the current size.
        if (_swap == null) return;
        // The swap chain's buffers can only be resized once no view of them is held or bound.
        _ctx!.OMSetRenderTargets((ID3D11RenderTargetView)null!);
        _rtv?.Dispose();
        _rtv = null;
        // A buffer count of 0 keeps the existing count; the next frame rebuilds the render target
        // view from the resized buffer.
        _swap.ResizeBuffers(0, (uint)Math.Max(1, ClientSize.Width), (uint)Math.Max(1, ClientSize.Height));
    }

    // While Direct3D draws, the background is left alone so it does not flicker over the frame.
    protected override void OnPaintBackground(PaintEventArgs e)
    {
        if (_renderer == null || _error != null) base.OnPaintBackground(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        if (_error != null)
            TextRenderer.DrawText(e.Graphics, _error, Font, ClientRectangle, ForeColor,
                                  TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _timer.Dispose();
            // The renderer, view, chain and context are released before the device they were made
            // from.
            _renderer?.Dispose(); _rtv?.Dispose(); _swap?.Dispose(); _ctx?.Dispose(); _dev?.Dispose();
        }
        base.Dispose(disposing);
    }
}
