/*
 * Checks the 3D logo at three levels. The geometry tests check the extruded word mesh: whole
 * triangles, unit normals, counter-clockwise winding, an open hole in "O" and walls facing away
 * from the solid. The ear-clipping tessellator is tested on a concave L. The interop structs must
 * keep the sizes the shader expects, and the 3D View tab has to drive the renderer at the
 * control's width without recording an error.
 */
using System.Numerics;
using System.Runtime.InteropServices;

namespace KelvinPro.Tests;

public class Logo3DTests
{
    [Fact]
    public void BuildWord_is_a_three_unit_wide_solid_of_whole_triangles_with_unit_normals()
    {
        var word = LogoGeometry.BuildWord("KELVIN", 0.22f);
        // A count divisible by 3 means the mesh is a plain triangle list with no partial triangle.
        Assert.True(word.Length > 0 && word.Length % 3 == 0);
        // The X span of the word must come out at 3 units, within ±0.01.
        Assert.InRange(word.Max(v => v.Pos.X) - word.Min(v => v.Pos.X), 2.99f, 3.01f);
        Assert.All(word, v => Assert.InRange(v.Normal.Length(), 0.999f, 1.001f));
        // Six vertices make two triangles.
        Assert.Equal(6, LogoGeometry.BuildFloor().Length);
        // No triangle, cap or side wall, winds clockwise about its own normal.
        for (int i = 0; i < word.Length; i += 3)
            Assert.True(Vector3.Dot(Vector3.Cross(word[i + 1].Pos - word[i].Pos, word[i + 2].Pos - word[i].Pos), word[i].Normal) >= 0);
    }

    [Fact]
    public void BuildWord_leaves_a_letters_hole_open_and_faces_its_walls_into_it()
    {
        var o = LogoGeometry.BuildWord("O", 0.22f);
        var front = o.Where(v => v.Normal.Z > 0.5f).Select(v => new Vector2(v.Pos.X, v.Pos.Y)).ToList();
        // The point-in-triangle test needs all three edge sides ≥ 0, which only works because the
        // first test proves the triangles are counter-clockwise.
        bool Solid(Vector2 q) => Enumerable.Range(0, front.Count / 3).Any(t =>
        {
            Vector2 a = front[3 * t], b = front[3 * t + 1], c = front[3 * t + 2];
            float Side(Vector2 u, Vector2 w) => (w.X - u.X) * (q.Y - u.Y) - (w.Y - u.Y) * (q.X - u.X);
            return Side(a, b) >= 0 && Side(b, c) >= 0 && Side(c, a) >= 0;
        });
        Assert.False(Solid(Vector2.Zero));   // the middle of the O
        var walls = o.Where(v => Math.Abs(v.Normal.Z) < 0.5f).ToList();
        for (int i = 0; i < walls.Count; i += 3)
        {
            var mid = new Vector2(walls[i].Pos.X + walls[i + 1].Pos.X + walls[i + 2].Pos.X, walls[i].Pos.Y + walls[i + 1].Pos.Y + walls[i + 2].Pos.Y) / 3;
            var n = new Vector2(walls[i].Normal.X, walls[i].Normal.Y) * 0.01f;
            // Stepping 0.01 from each wall triangle's centroid against its normal must land on the
            // front cap, and stepping along it must leave the solid, so every wall faces outwards
            // or into the hole.
            Assert.True(Solid(mid - n) && !Solid(mid + n));
        }
    }

    [Fact]
    public void EarClip_fills_a_concave_polygon_exactly_with_n_minus_2_triangles()
    {
        // An L, counter-clockwise; its inner corner (1,1) lies inside the first corner's triangle.
        var p = new List<Vector2> { new(0, 0), new(3, 0), new(3, 1), new(1, 1), new(1, 3), new(0, 3) };
        // The L is a 3×1 bar plus a 1×2 column, area 3 + 2 = 5, and 6 corners need 6 − 2 = 4
        // triangles, or 12 indices.
        var idx = Tessellate.EarClip(p);
        Assert.Equal(3 * (p.Count - 2), idx.Count);
        float sum = 0;
        for (int i = 0; i < idx.Count; i += 3)
        {
            Vector2 a = p[idx[i]], b = p[idx[i + 1]], c = p[idx[i + 2]];
            float area = ((b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X)) / 2;
            // A positive signed area shows each triangle keeps the polygon's counter-clockwise
            // order.
            Assert.True(area > 0);
            sum += area;
        }
        Assert.Equal(5f, sum, 4);
    }

    [Fact]
    public void Vertex_and_constant_buffer_layouts_match_the_shader()
    {
        Assert.Equal(32, Marshal.SizeOf<Vtx>());
        // A Direct3D 11 constant buffer's size must be a multiple of 16 bytes, and 272 is 17 × 16.
        Assert.Equal(272, Marshal.SizeOf<SceneCB>());
    }

    [Fact]
    public void The_3D_view_tab_renders_frames_through_the_logo_renderer_while_shown()
    {
        using var f = TestKit.OpenForm();
        var tabs = TestKit.Get<TabControl>(f, "_tabs");
        // Index 8 is the "3D View" tab in the tab order that MainWindowTests expects.
        tabs.SelectedIndex = 8;
        var view = tabs.SelectedTab.Controls.OfType<LogoView>().Single();
        // About half a second of message pumping lets the view's timer render frames before it is
        // inspected.
        for (int i = 0; i < 20; i++) { Thread.Sleep(25); Application.DoEvents(); }
        Assert.Null(TestKit.Get<string?>(view, "_error"));
        Assert.Equal(view.ClientSize.Width, TestKit.Get<LogoRenderer>(view, "_renderer").RenderWidth);
    }
}
