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

    static float Cross(Vector2 a, Vector2 b, Vector2 c) => (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
}
