/*
 * Keeps the last capacity values in a ring buffer and paints them as an anti-aliased line scaled
 * to the largest stored value or the fixed maximum, whichever is higher. Push writes at _next and
 * wraps; Value maps an oldest-first index onto the ring, and OnPaint draws a midline, the scale
 * label and an optional span label.
 */
using System.Drawing.Drawing2D;
using System.Globalization;

namespace KelvinPro;

/// <summary>A live line graph of the last <c>capacity</c> values, newest on the right.</summary>
internal sealed class Sparkline : Control
{
    private readonly float[] _vals;
    /// <summary>
    /// _count is how many values are stored, up to capacity; _next is the slot the next Push
    /// writes.
    /// </summary>
    private int _count, _next;
    private float _fixedMax;

    public Color LineColor { get; set; } = Theme.Text;
    public string YUnit { get; set; } = "";
    public string XSpanLabel { get; set; } = "";

    public Sparkline(int capacity)
    {
        _vals = new float[capacity];
        DoubleBuffered = true;
        BackColor = Theme.Card;
        ForeColor = Theme.Sub;
        Font = new Font("Segoe UI", 7.5f);
    }

    public void SetFixedMax(float max) { _fixedMax = max; Invalidate(); }

    public void Push(float v)
    {
        _vals[_next] = v;
        // After capacity pushes this wraps to 0, and each new value overwrites the oldest.
        _next = (_next + 1) % _vals.Length;
        if (_count < _vals.Length) _count++;
        Invalidate();
    }

    public void Clear() { _count = _next = 0; Invalidate(); }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        int w = ClientSize.Width, h = ClientSize.Height;
        float max = _fixedMax;
        for (int i = 0; i < _count; i++) max = Math.Max(max, Value(i));
        // With no fixed maximum and all values at zero, max stays 0 and becomes 1 to avoid
        // dividing by zero.
        if (max <= 0) max = 1;
        using (var grid = new Pen(Theme.Track)) g.DrawLine(grid, 0, h / 2, w, h / 2);
        using (var brush = new SolidBrush(ForeColor))
        {
            g.DrawString(max.ToString("0", CultureInfo.InvariantCulture) + " " + YUnit, Font, brush, 2, 2);
            if (XSpanLabel.Length > 0) g.DrawString(XSpanLabel, Font, brush, 2, h - Font.Height - 2);
        }
        if (_count < 2) return;
        // The newest value sits at the right edge; the full capacity spans the width.
        var pts = new PointF[_count];
        // Spacing depends on capacity, not on _count: capacity 60 at width 300 gives 299 / 59 ≈
        // 5.07 px, so a partly filled graph is shorter and right-aligned.
        float step = (float)(w - 1) / Math.Max(1, _vals.Length - 1);
        for (int i = 0; i < _count; i++)
            pts[i] = new PointF(w - 1 - (_count - 1 - i) * step, h - 2 - Value(i) / max * (h - 4));
        g.SmoothingMode = SmoothingMode.AntiAlias;
        using var pen = new Pen(LineColor, 1.6f);
        g.DrawLines(pen, pts);
    }

    // i-th stored value, oldest first.
    private float Value(int i) => _vals[(_next - _count + i + _vals.Length) % _vals.Length];
}
