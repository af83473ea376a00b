using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Numerics;

namespace KelvinPro
{
    // Builds the logo word as an extruded solid and a textured floor plane beneath it.
    internal static class LogoGeometry
    {
        // Render the word with a glyph font into 2D polygon outlines, then
        // extrude: front face, back face, and side walls -> a solid slab.
        public static Vtx[] BuildWord(string text = "KELVIN", float depth = 0.22f)
        {
            var contours = new List<List<Vector2>>();
            using (var path = new GraphicsPath())
            {
                using (var ff = new FontFamily("Segoe UI"))
                {
                    path.AddString(text, ff, (int)FontStyle.Bold, 100f,
                                   new PointF(0, 0), StringFormat.GenericTypographic);
                }
                // Flattening replaces curves with straight segments within 0.15 units at the
                // 100-unit em size, so every point is a polygon vertex.
                path.Flatten(null, 0.15f);
                var pts = path.PathPoints;
                var types = path.PathTypes;
                List<Vector2> cur = null;
                for (int i = 0; i < pts.Length; i++)
                {
                    byte t = types[i];
                    // Point types keep close and marker flags in the high bits, so only the low
                    // three bits are tested; zero there marks the start of a new figure.
                    if (cur == null || (t & 0x7) == 0)   // a new figure starts
                    {
                        cur = new List<Vector2>();
                        contours.Add(cur);
                    }
                    cur.Add(new Vector2(pts[i].X, pts[i].Y));
                }
            }

            // normalize: center on origin, fit width to ~3 units
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (var c in contours)
                foreach (var p in c)
                {
                    if (p.X < minX) minX = p.X;
                    if (p.X > maxX) maxX = p.X;
                    if (p.Y < minY) minY = p.Y;
                    if (p.Y > maxY) maxY = p.Y;
                }
            float width = maxX - minX;
            // If the glyphs span 250 units across, scale is 0.012 and the word ends up 3 units
            // wide whatever the font size.
            float scale = 3.0f / width;
            float cx = (minX + maxX) * 0.5f, cy = (minY + maxY) * 0.5f;

            // GDI y grows downward, so y is negated to point up; the flip mirrors winding, which
            // is why orientation is checked only after normalizing.
            Func<Vector2, Vector2> norm = p => new Vector2((p.X - cx) * scale, -(p.Y - cy) * scale);

            var polys = new List<List<Vector2>>();
            foreach (var c in contours)
            {
                var p = new List<Vector2>(c.Count);
                foreach (var pt in c) p.Add(norm(pt));
                // drop duplicate closing point
                if (p.Count > 1 && (p[0] - p[p.Count - 1]).LengthSquared() < 1e-6f) p.RemoveAt(p.Count - 1);
                // A contour with fewer than three points has no area to fill or walls to build.
                if (p.Count < 3) continue;
                // Side-wall normals and face winding below assume counter-clockwise outlines and
                // clockwise holes; as in the path's alternate fill, a hole lies inside an odd number of others.
                bool hole = contours.Count(q => q != c && Tessellate.Inside(q, c[0])) % 2 == 1;
                if ((SignedArea(p) < 0) != hole)        // orient outlines counter-clockwise, holes clockwise
                    p.Reverse();
                polys.Add(p);
            }

            float zt =  depth * 0.5f;   // front
            float zb = -depth * 0.5f;   // back
            // The capacity is only an initial size; the list grows as needed.
            var verts = new List<Vtx>(4096);
            Vector3 nF = new Vector3(0, 0, 1), nB = new Vector3(0, 0, -1);

            var holes = polys.Where(h => SignedArea(h) < 0).ToList();
            foreach (var p in polys)
            {
                // The caps fill an outline less the holes right inside it (no other outline between);
                // a hole gets side walls only.
                var cap = holes.Contains(p) ? new List<Vector2>() : Tessellate.Bridge(p, holes.Where(h => Tessellate.Inside(p, h[0]) &&
                    !polys.Any(q => q != p && !holes.Contains(q) && Tessellate.Inside(p, q[0]) && Tessellate.Inside(q, h[0]))).ToList());
                var idx = Tessellate.EarClip(cap);

                // front (+z)
                for (int i = 0; i < idx.Count; i += 3)
                {
                    var a = cap[idx[i]]; var b = cap[idx[i + 1]]; var c = cap[idx[i + 2]];
                    verts.Add(new Vtx(new Vector3(a, zt), nF, Vector2.Zero));
                    verts.Add(new Vtx(new Vector3(b, zt), nF, Vector2.Zero));
                    verts.Add(new Vtx(new Vector3(c, zt), nF, Vector2.Zero));
                }
                // back (-z), reverse winding
                for (int i = 0; i < idx.Count; i += 3)
                {
                    var a = cap[idx[i]]; var b = cap[idx[i + 1]]; var c = cap[idx[i + 2]];
                    // Vertex order is reversed so the back face winds the other way and faces -z.
                    verts.Add(new Vtx(new Vector3(c, zb), nB, Vector2.Zero));
                    verts.Add(new Vtx(new Vector3(b, zb), nB, Vector2.Zero));
                    verts.Add(new Vtx(new Vector3(a, zb), nB, Vector2.Zero));
                }
                // sides
                int m = p.Count;
                for (int i = 0; i < m; i++)
                {
                    var a = p[i]; var b = p[(i + 1) % m];
                    var edge = b - a;
                    // For a counter-clockwise outline, (edge.Y, -edge.X) is the right-hand
                    // perpendicular and points outward.
                    var normal = Vector3.Normalize(new Vector3(edge.Y, -edge.X, 0));
                    var v0 = new Vector3(a, zt); var v1 = new Vector3(b, zt);
                    var v2 = new Vector3(a, zb); var v3 = new Vector3(b, zb);
                    // Each edge becomes a quad of two triangles, top edge at the front and bottom
                    // at the back, sharing one flat normal and winding about it as the caps do.
                    verts.Add(new Vtx(v0, normal, Vector2.Zero));
                    verts.Add(new Vtx(v3, normal, Vector2.Zero));
                    verts.Add(new Vtx(v1, normal, Vector2.Zero));
                    verts.Add(new Vtx(v0, normal, Vector2.Zero));
                    verts.Add(new Vtx(v2, normal, Vector2.Zero));
                    verts.Add(new Vtx(v3, normal, Vector2.Zero));
                }
            }
            return verts.ToArray();
        }

        // Flat textured ground below the word, for perspective reference.
        // Two triangles on the XZ plane (y = -0.85, below the letters).
        public static Vtx[] BuildFloor(float size = 9f, float tiles = 16f, float y = -0.85f)
        {
            var n = new Vector3(0, 1, 0);
            var p00 = new Vector3(-size, y, -size);
            var p10 = new Vector3( size, y, -size);
            var p11 = new Vector3( size, y,  size);
            var p01 = new Vector3(-size, y,  size);
            var u00 = new Vector2(0, 0);
            // UVs run from 0 to tiles, so the texture repeats 16 times across the floor by default
            // and relies on wrap addressing.
            var u10 = new Vector2(tiles, 0);
            var u11 = new Vector2(tiles, tiles);
            var u01 = new Vector2(0, tiles);
            return new[]
            {
                new Vtx(p00, n, u00), new Vtx(p10, n, u10), new Vtx(p11, n, u11),
                new Vtx(p00, n, u00), new Vtx(p11, n, u11), new Vtx(p01, n, u01),
            };
        }

        // Shoelace area; positive for counter-clockwise winding.
        private static float SignedArea(List<Vector2> p)
        {
            float a = 0;
            int n = p.Count;
            for (int i = 0; i < n; i++)
            {
                var p0 = p[i]; var p1 = p[(i + 1) % n];
                // Twice the signed area of the triangle from the origin to this edge; the sum over
                // all edges gives the polygon's area.
                a += p0.X * p1.Y - p1.X * p0.Y;
            }
            return 0.5f * a;
        }
    }
}
