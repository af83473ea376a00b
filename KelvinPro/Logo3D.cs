using System.Numerics;
using System.Runtime.InteropServices;

namespace KelvinPro;

/// <summary>One vertex of the 3D logo: float3 position, float3 normal, float2 uv (32 bytes, as the input layout reads it).</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct Vtx(Vector3 pos, Vector3 normal, Vector2 uv)
{
    public Vector3 Pos = pos;
    public Vector3 Normal = normal;
    public Vector2 Uv = uv;
}

/// <summary>The renderer's constant buffer: three row-major matrices, then five float4 rows (272 bytes).</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct SceneCB
{
    public Matrix4x4 World, ViewProj, LightViewProj;
    public Vector3 LightDir; public float UseTexture;
    public Vector3 CamPos; public float ShadowOn;
    public Vector4 BaseColor;
    public Vector3 PointPos; public float PointOn;
    public Vector3 PointColor; public float Pad1;
}

/// <summary>What the 3D View's option row sets and the renderer reads each frame.</summary>
internal sealed class RenderOptions
{
    public int Msaa { get; set; } = 4;
    public int Anisotropy { get; set; } = 8;
    public bool Shadows { get; set; } = true;
    public bool PointLight { get; set; } = true;
}

internal static class Tessellate
{
    /// <summary>Ear clipping: triangle indices (counter-clockwise) of a counter-clockwise simple polygon, concave ones included.</summary>
    public static List<int> EarClip(List<Vector2> p)
    {
        var v = Enumerable.Range(0, p.Count).ToList();
        var tris = new List<int>();
        for (int i = 0, miss = 0; v.Count > 3;)
        {
            int n = v.Count;
            i %= n;
            int a = v[(i + n - 1) % n], b = v[i], c = v[(i + 1) % n];
            // A full round without an ear means a degenerate outline: clip anyway so the loop ends.
            if (miss >= n || IsEar(p, v, a, b, c))
            {
                tris.Add(a); tris.Add(b); tris.Add(c);
                v.RemoveAt(i);
                miss = 0;
            }
            else { i++; miss++; }
        }
        if (v.Count == 3) tris.AddRange(v);
        return tris;
    }

    // Convex corner (b turns left) with no other remaining vertex strictly inside triangle abc.
    static bool IsEar(List<Vector2> p, List<int> v, int a, int b, int c)
    {
        if (Cross(p[a], p[b], p[c]) <= 0) return false;
        foreach (int j in v)
            if (j != a && j != b && j != c &&
                Cross(p[a], p[b], p[j]) > 0 && Cross(p[b], p[c], p[j]) > 0 && Cross(p[c], p[a], p[j]) > 0)
                return false;
        return true;
    }

    /// <summary>Even-odd test: whether q lies inside the closed outline p.</summary>
    public static bool Inside(List<Vector2> p, Vector2 q)
    {
        bool inside = false;
        for (int i = 0, j = p.Count - 1; i < p.Count; j = i++)
            if ((p[i].Y > q.Y) != (p[j].Y > q.Y) && q.X < p[j].X + (p[i].X - p[j].X) * (q.Y - p[j].Y) / (p[i].Y - p[j].Y))
                inside = !inside;
        return inside;
    }

    /// <summary>
    /// One polygon for EarClip from a counter-clockwise outline and its clockwise holes: each hole, right-most
    /// first, is cut open from its right-most point to the nearest outline point that this point sees.
    /// </summary>
    public static List<Vector2> Bridge(List<Vector2> outline, List<List<Vector2>> holes)
    {
        var p = new List<Vector2>(outline);
        foreach (var h in holes.OrderByDescending(h => h.Max(v => v.X)))
        {
            int m = h.IndexOf(h.OrderBy(v => v.X).Last());
            int j = Enumerable.Range(0, p.Count).OrderBy(k => Sees(p, holes, k, h[m]) ? 0 : 1)
                              .ThenBy(k => (p[k] - h[m]).LengthSquared()).First();
            var cut = Enumerable.Range(0, h.Count + 1).Select(k => h[(m + k) % h.Count]).ToList();
            cut.Add(p[j]);
            p.InsertRange(j + 1, cut);
        }
        return p;
    }

    // The cut from p[k] to q leaves p[k] into the outline's inside and crosses no edge of the outline or a hole.
    static bool Sees(List<Vector2> p, List<List<Vector2>> holes, int k, Vector2 q)
    {
        Vector2 a = p[(k + p.Count - 1) % p.Count], b = p[k], c = p[(k + 1) % p.Count];
        bool inward = Cross(a, b, c) > 0 ? Cross(a, b, q) > 0 && Cross(b, c, q) > 0 : Cross(a, b, q) > 0 || Cross(b, c, q) > 0;
        return inward && !holes.Prepend(p).Any(r => r.Where((e, i) =>
            Cross(b, q, e) * Cross(b, q, r[(i + 1) % r.Count]) < 0 && Cross(e, r[(i + 1) % r.Count], b) * Cross(e, r[(i + 1) % r.Count], q) < 0).Any());
    }

    static float Cross(Vector2 a, Vector2 b, Vector2 c) => (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
}
