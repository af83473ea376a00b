namespace KelvinPro;

/// <summary>
/// The nav strip: an owner-drawn tab control in the Theme colours that hit-tests its own
/// header rectangles, so a click selects the tab that was drawn under it.
/// </summary>
internal sealed class NavTabs : TabControl
{
    internal const int WM_LBUTTONDOWN = 0x201, WM_LBUTTONDBLCLK = 0x203, WM_RBUTTONDOWN = 0x204;

    /// <summary>Each tab's header rectangle as drawn, by tab index.</summary>
    public readonly Dictionary<int, Rectangle> ItemRects = new Dictionary<int, Rectangle>();

    /// <summary>Called with a tab's index on a right-click or double-click on its header.</summary>
    public Action<int>? Detach;

    public NavTabs()
    {
        DrawMode = TabDrawMode.OwnerDrawFixed;
        ItemSize = new Size(0, 30);
        Padding = new Point(14, 4);
        Font = new Font("Segoe UI", 9.5f);
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        if (e.Index < 0 || e.Index >= TabCount) return;
        ItemRects[e.Index] = e.Bounds;
        bool sel = e.Index == SelectedIndex;
        using (var bg = new SolidBrush(sel ? Theme.Card : Theme.Card2)) e.Graphics.FillRectangle(bg, e.Bounds);
        if (sel) using (var accent = new SolidBrush(Theme.Fan)) e.Graphics.FillRectangle(accent, e.Bounds.Left, e.Bounds.Bottom - 3, e.Bounds.Width, 3);
        TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, e.Bounds, sel ? Theme.Text : Theme.Sub,
            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
    }

    protected override void OnControlAdded(ControlEventArgs e) { base.OnControlAdded(e); ItemRects.Clear(); }

    protected override void OnControlRemoved(ControlEventArgs e) { base.OnControlRemoved(e); ItemRects.Clear(); }

    protected override void WndProc(ref Message m)
    {
        if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_LBUTTONDBLCLK || m.Msg == WM_RBUTTONDOWN)
        {
            long lp = m.LParam.ToInt64();
            var pt = new Point((short)(lp & 0xFFFF), (short)((lp >> 16) & 0xFFFF));
            foreach (var r in ItemRects)
            {
                if (!r.Value.Contains(pt) || r.Key >= TabCount) continue;
                SelectedIndex = r.Key;
                if (m.Msg != WM_LBUTTONDOWN) Detach?.Invoke(r.Key);
                return;
            }
        }
        base.WndProc(ref m);
    }

    internal void TestWndProc(ref Message m) => WndProc(ref m);
}
