/*
 * Draws a rotating word mesh over a textured floor with Direct3D 11 and returns a single-sample
 * shader resource view that later steps can sample. The constructor compiles five entry points
 * from one embedded HLSL source. It also builds the immutable vertex buffers, the pipeline states,
 * the fixed-size shadow map and the floor texture. EnsureTargets must run before RenderScene, and
 * again whenever the size or options change, because it owns the size-dependent color, depth and
 * resolve targets and the scene sampler. Each RenderScene call can fill the shadow map from the
 * light, then draws the floor and the letters into a target that may be multisampled, resolves it
 * and returns the resolve view, which Blit and DebugCapture read.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Numerics;
using System.Runtime.InteropServices;
using Vortice.D3DCompiler;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;
using Vortice.Mathematics;
using DXF = Vortice.DXGI.Format;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;

namespace KelvinPro
{
    /// <summary>3D KELVIN renderer: D3D11, Blinn-Phong, PCF shadow map, textured floor, MSAA resolved
    /// to a single-sample source for blitting.</summary>
    internal sealed class LogoRenderer : IDisposable
    {
        /// <summary>
        /// The HLSL holds the scene shaders, a depth-only shadow vertex shader and a fullscreen
        /// blit pair. Lighting is ambient 0.2 plus 0.85 × key diffuse, and both key diffuse and
        /// specular are scaled by the shadow factor. The point light falls off as 1/(1+0.12·d²), so
        /// at d = 2 it keeps about 0.68 before the 1.4 gain. ShadowFactor maps clip-space x,y from
        /// [-1,1] to texture space with y flipped, returns 1 outside the map, and averages nine
        /// comparison taps spaced one 1/2048 texel apart.
        /// </summary>
        static readonly string Hlsl = @"
cbuffer CB : register(b0)
{
	row_major float4x4 World;
	row_major float4x4 ViewProj;
	row_major float4x4 LightViewProj;
	float3 LightDir; float UseTexture;
	float3 CamPos;   float ShadowOn;
	float4 BaseColor;
	float3 PointPos;   float PointOn;
	float3 PointColor; float Pad1;
};
Texture2D tex : register(t0);
SamplerState samp : register(s0);
Texture2D shadowMap : register(t1);
SamplerComparisonState shadowSamp : register(s1);

struct VSIn { float3 pos:POSITION; float3 nrm:NORMAL; float2 uv:TEXCOORD; };
struct PSIn { float4 pos:SV_POSITION; float3 wnrm:NORMAL; float3 wpos:TEXCOORD1; float2 uv:TEXCOORD0; };

PSIn VSMain(VSIn i)
{
	PSIn o;
	float4 wp = mul(float4(i.pos,1), World);
	o.wpos = wp.xyz;
	o.pos = mul(wp, ViewProj);
	o.wnrm = mul(i.nrm, (float3x3)World);
	o.uv = i.uv;
	return o;
}

// depth-only pass from the light's point of view
float4 ShadowVS(VSIn i) : SV_POSITION
{
	float4 wp = mul(float4(i.pos,1), World);
	return mul(wp, LightViewProj);
}

float ShadowFactor(float3 wpos)
{
	if (ShadowOn < 0.5) return 1.0;
	float4 lp = mul(float4(wpos,1), LightViewProj);
	float3 proj = lp.xyz / lp.w;
	float2 uv = proj.xy * float2(0.5,-0.5) + 0.5;
	if (uv.x < 0 || uv.x > 1 || uv.y < 0 || uv.y > 1) return 1.0;
	float d = proj.z - 0.0018;
	float texel = 1.0/2048.0;
	float s = 0;
	[unroll] for (int x=-1; x<=1; x++)
	[unroll] for (int y=-1; y<=1; y++)
		s += shadowMap.SampleCmpLevelZero(shadowSamp, uv + float2(x,y)*texel, d);
	return s/9.0;
}

float4 PSMain(PSIn i) : SV_TARGET
{
	float3 N = normalize(i.wnrm);
	float3 V = normalize(CamPos - i.wpos);
	float3 albedo = BaseColor.rgb;
	float specK = 0.55;
	if (UseTexture > 0.5) { albedo = tex.Sample(samp, i.uv).rgb; specK = 0.15; }

	float shadow = ShadowFactor(i.wpos);

	// main directional light
	float3 Lm = normalize(-LightDir);
	float diffM = saturate(dot(N,Lm));
	float3 Hm = normalize(Lm+V);
	float specM = pow(saturate(dot(N,Hm)), 42.0);
	float3 col = albedo * (0.2 + 0.85*diffM*shadow) + specK*specM*shadow;

	// optional orbiting point light
	if (PointOn > 0.5)
	{
		float3 Lp = PointPos - i.wpos;
		float dist = length(Lp); Lp /= max(dist, 0.001);
		float att = 1.0/(1.0 + 0.12*dist*dist);
		float diffP = saturate(dot(N,Lp));
		float3 Hp = normalize(Lp+V);
		float specP = pow(saturate(dot(N,Hp)), 48.0);
		col += (albedo*diffP + specK*specP) * PointColor * att * 1.4;
	}
	return float4(col, 1);
}

struct BV { float4 pos:SV_POSITION; float2 uv:TEXCOORD; };
BV BlitVS(uint id:SV_VertexID)
{
	BV o;
	float2 t = float2((id<<1)&2, id&2);
	o.uv = t;
	o.pos = float4(t*float2(2,-2)+float2(-1,1), 0, 1);
	return o;
}
float4 BlitPS(BV i):SV_TARGET { return tex.Sample(samp, i.uv); }
";
        readonly ID3D11Device _dev; readonly ID3D11DeviceContext _ctx;
        ID3D11VertexShader _vs, _blitVs, _shadowVs; ID3D11PixelShader _ps, _blitPs;
        ID3D11InputLayout _layout; ID3D11Buffer _cb, _vbLogo, _vbFloor;
        int _logoCount, _floorCount;
        ID3D11RasterizerState _rs, _rsShadow;
        ID3D11DepthStencilState _dss;
        ID3D11SamplerState _sampScene, _sampBlit, _sampShadow;
        ID3D11ShaderResourceView _floorSrv; ID3D11Texture2D _floorTex;
        /// <summary>
        /// Shadow map edge in texels; the shader hard-codes 1/2048 as its tap spacing, so the two
        /// values have to change together.
        /// </summary>
        const int SM = 2048;
        ID3D11Texture2D _shadowTex; ID3D11DepthStencilView _shadowDsv; ID3D11ShaderResourceView _shadowSrv;
        Matrix4x4 _lightViewProj;
        /// <summary>
        /// Without MSAA, _resolveTex is the same object as _sceneTex, which is why disposal checks
        /// reference equality before releasing it.
        /// </summary>
        ID3D11Texture2D _sceneTex, _resolveTex, _depthTex;
        ID3D11RenderTargetView _sceneRtv; ID3D11DepthStencilView _depthDsv; ID3D11ShaderResourceView _resolveSrv;
        /// <summary>
        /// -1 is never a clamped sample count, so the first EnsureTargets call always counts as a
        /// change.
        /// </summary>
        int _rw, _rh, _msaa = -1, _aniso = -1;   // current target + sampler state

        // ---------- public ----------
        public int RenderWidth => _rw;
        public int RenderHeight => _rh;

        /// <summary>
        /// Dispose releases only the objects this class creates, never the device or context passed
        /// in here.
        /// </summary>
        public LogoRenderer(ID3D11Device dev, ID3D11DeviceContext ctx) { _dev = dev; _ctx = ctx; CreatePipeline(); }

        // ---------- setup ----------
        void CreatePipeline()
        {
            // Each entry point is compiled separately from the same source for shader model 4.0; a
            // compile error throws from Compile, so construction fails.
            Compile("VSMain", "vs_4_0", out var vsb);
            Compile("PSMain", "ps_4_0", out var psb);
            Compile("BlitVS", "vs_4_0", out var bvsb);
            Compile("BlitPS", "ps_4_0", out var bpsb);
            Compile("ShadowVS", "vs_4_0", out var svsb);
            _vs = _dev.CreateVertexShader(vsb); _ps = _dev.CreatePixelShader(psb);
            _blitVs = _dev.CreateVertexShader(bvsb); _blitPs = _dev.CreatePixelShader(bpsb);
            // The shadow bytecode is released at once, while the main vertex shader blob stays
            // alive until the input layout has been validated against it.
            _shadowVs = _dev.CreateVertexShader(svsb); svsb.Dispose();
            // Offsets 0, 12 and 24 describe a 32-byte vertex (3 + 3 + 2 floats), which is the
            // stride passed to every IASetVertexBuffer call.
            _layout = _dev.CreateInputLayout(new[]
            {
                new InputElementDescription("POSITION", 0, DXF.R32G32B32_Float, 0, 0),
                new InputElementDescription("NORMAL", 0, DXF.R32G32B32_Float, 12, 0),
                new InputElementDescription("TEXCOORD", 0, DXF.R32G32_Float, 24, 0),
            }, vsb);
            vsb.Dispose(); psb.Dispose(); bvsb.Dispose(); bpsb.Dispose();
            // 272 bytes is three 64-byte row-major matrices plus five 16-byte rows; the SceneCB
            // struct copied by UpdateCB has to keep exactly that layout and order.
            _cb = _dev.CreateBuffer(new BufferDescription(272, BindFlags.ConstantBuffer));
            // Counts are kept because both meshes are drawn non-indexed with Draw.
            var logoData = LogoGeometry.BuildWord("KELVIN", 0.22f);
            _logoCount = logoData.Length; _vbLogo = CreateVB(logoData);
            var floorData = LogoGeometry.BuildFloor(9f, 16f, -0.85f);
            _floorCount = floorData.Length; _vbFloor = CreateVB(floorData);
            // Culling is off, so both faces of every triangle are drawn in the main pass.
            _rs = _dev.CreateRasterizerState(new RasterizerDescription(CullMode.None, FillMode.Solid)
            { MultisampleEnable = true });
            // The depth bias and slope bias push stored shadow depths away from the light to limit
            // self-shadowing; the shader subtracts another 0.0018 on top.
            _rsShadow = _dev.CreateRasterizerState(new RasterizerDescription(CullMode.None, FillMode.Solid)
            { DepthBias = 1800, SlopeScaledDepthBias = 2.5f, DepthClipEnable = true });
            _dss = _dev.CreateDepthStencilState(new DepthStencilDescription(true, DepthWriteMask.All, ComparisonFunction.LessEqual));
            // Clamp addressing keeps the blit from blending edge pixels with the opposite edge of
            // the source.
            _sampBlit = _dev.CreateSamplerState(new SamplerDescription(Filter.MinMagMipLinear,
                TextureAddressMode.Clamp, 0f, 1, ComparisonFunction.Never, float.MinValue, float.MaxValue));
            // Border addressing with a white border and a LessEqual comparison makes every tap
            // that falls outside the shadow map compare as lit.
            _sampShadow = _dev.CreateSamplerState(new SamplerDescription(Filter.ComparisonMinMagMipLinear,
                TextureAddressMode.Border, TextureAddressMode.Border, TextureAddressMode.Border, 0f, 1,
                ComparisonFunction.LessEqual, new Color4(1, 1, 1, 1), 0f, float.MaxValue));
            CreateShadowMap();
            CreateFloorTexture();
        }

        void CreateShadowMap()
        {
            // Typeless 32-bit storage lets one texture be written through a D32_Float depth view
            // and read through an R32_Float shader view.
            var desc = new Texture2DDescription(DXF.R32_Typeless, (uint)SM, (uint)SM, 1, 1,
                BindFlags.DepthStencil | BindFlags.ShaderResource);
            _shadowTex = _dev.CreateTexture2D(desc);
            _shadowDsv = _dev.CreateDepthStencilView(_shadowTex, new DepthStencilViewDescription(
                _shadowTex, DepthStencilViewDimension.Texture2D, DXF.D32_Float));
            _shadowSrv = _dev.CreateShaderResourceView(_shadowTex, new ShaderResourceViewDescription(
                _shadowTex, Vortice.Direct3D.ShaderResourceViewDimension.Texture2D,
                DXF.R32_Float, 0, uint.MaxValue, 0, uint.MaxValue));
        }

        unsafe ID3D11Buffer CreateVB(Vtx[] data)
        {
            // The size is count × 32 bytes. The data is pinned only while the immutable buffer
            // copies it at creation.
            var bd = new BufferDescription((uint)(data.Length * 32), BindFlags.VertexBuffer,
                ResourceUsage.Immutable, 0, 0, 0);
            fixed (Vtx* p = data)
                return _dev.CreateBuffer(bd, (nint)p);
        }

        void CreateFloorTexture()
        {
            const int S = 256;  // graph paper with bright blue lines at the edges and the centre
            using (var bmp = new Bitmap(S, S, PixelFormat.Format32bppArgb))
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.FromArgb(30, 32, 40));

                    using (var cell = new Pen(Color.FromArgb(70, 74, 92), 2f))
                    using (var axis = new Pen(Color.FromArgb(79, 195, 247), 3f))
                    {
                        // With S = 256 the step is 32, so lines fall at 0, 32, …, 256 (nine per
                        // axis); those at 0, 128 and 256 use the thicker axis pen.
                        for (int p = 0; p <= S; p += S / 8)
                        {
                            var pen = (p % (S / 2) == 0) ? axis : cell;
                            g.DrawLine(pen, p, 0, p, S);
                            g.DrawLine(pen, 0, p, S, p);
                        }
                    }
                }

                // Locked 32bppArgb memory is laid out B,G,R,A, matching B8G8R8A8_UNorm, so the
                // rows upload without conversion.
                var data = bmp.LockBits(new Rectangle(0, 0, S, S),
                    ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    // A mip count of 0 requests a full chain, and GenerateMips needs both
                    // render-target binding and the GenerateMips option; UpdateSubresource fills
                    // level 0 and GenerateMips derives the rest.
                    var desc = new Texture2DDescription(DXF.B8G8R8A8_UNorm, (uint)S, (uint)S, 1, 0,
                        BindFlags.ShaderResource | BindFlags.RenderTarget, ResourceUsage.Default,
                        CpuAccessFlags.None, 1, 0, ResourceOptionFlags.GenerateMips);
                    _floorTex = _dev.CreateTexture2D(desc);
                    _floorSrv = _dev.CreateShaderResourceView(_floorTex);
                    _ctx.UpdateSubresource(_floorTex, 0, null, data.Scan0, (uint)data.Stride);
                    _ctx.GenerateMips(_floorSrv);
                }
                finally { bmp.UnlockBits(data); }
            }
        }

        // ---------- per-frame targets / filter state from options (called on resize too) ----------
        public void EnsureTargets(int w, int h, RenderOptions opt)
        {
            // Sizes below 16 (including zero or negative sizes during a minimise) are raised to 16
            // so texture creation never sees a zero dimension.
            w = Math.Max(16, w); h = Math.Max(16, h);
            int msaa = ClampMsaa(opt.Msaa);
            // Only a size or sample-count change reallocates; anisotropy is handled by
            // EnsureSampler on every call.
            bool recreate = w != _rw || h != _rh || msaa != _msaa;
            if (recreate)
            {
                _rw = w; _rh = h; _msaa = msaa;
                _sceneRtv?.Dispose(); _depthDsv?.Dispose();
                _resolveSrv?.Dispose(); _sceneTex?.Dispose();
                // ReferenceEquals compares only references, so it still works after _sceneTex was
                // disposed above; it keeps a shared single-sample texture from being released
                // twice.
                if (!ReferenceEquals(_resolveTex, _sceneTex)) _resolveTex?.Dispose();
                _depthTex?.Dispose();

                bool ms = msaa > 1;
                // only the scene target is MSAA; the post source is a single-sample resolve
                var sceneDesc = new Texture2DDescription(DXF.R8G8B8A8_UNorm, (uint)w, (uint)h, 1, 1,
                    ms ? BindFlags.RenderTarget : BindFlags.RenderTarget | BindFlags.ShaderResource,
                    ResourceUsage.Default, CpuAccessFlags.None, (uint)msaa, 0);
                _sceneTex = _dev.CreateTexture2D(sceneDesc);
                _sceneRtv = _dev.CreateRenderTargetView(_sceneTex);
                // A multisampled scene gets its own single-sample resolve texture; otherwise the
                // scene texture, which then has shader-resource binding, doubles as the source.
                if (ms)
                {
                    var resolveDesc = new Texture2DDescription(DXF.R8G8B8A8_UNorm, (uint)w, (uint)h, 1, 1,
                        BindFlags.ShaderResource, ResourceUsage.Default, CpuAccessFlags.None, 1, 0);
                    _resolveTex = _dev.CreateTexture2D(resolveDesc);
                    _resolveSrv = _dev.CreateShaderResourceView(_resolveTex);
                }
                else { _resolveTex = _sceneTex; _resolveSrv = _dev.CreateShaderResourceView(_sceneTex); }

                // The depth buffer takes the same sample count as the scene target because the two
                // are bound together in the main pass.
                var depthDesc = new Texture2DDescription(DXF.D32_Float, (uint)w, (uint)h, 1, 1,
                    BindFlags.DepthStencil, ResourceUsage.Default, CpuAccessFlags.None, (uint)msaa, 0);
                _depthTex = _dev.CreateTexture2D(depthDesc);
                _depthDsv = _dev.CreateDepthStencilView(_depthTex);
            }
            EnsureSampler(opt);
        }

        void EnsureSampler(RenderOptions opt)
        {
            // Returns early when nothing changed. A value of 0 or 1 gives trilinear filtering with
            // max anisotropy 1, and Wrap addressing repeats the floor grid for UVs beyond 1.
            if (opt.Anisotropy == _aniso && _sampScene != null) return;
            _aniso = opt.Anisotropy;
            _sampScene?.Dispose();
            var filter = (_aniso > 1) ? Filter.Anisotropic : Filter.MinMagMipLinear;
            _sampScene = _dev.CreateSamplerState(new SamplerDescription(filter, TextureAddressMode.Wrap,
                0f, (uint)Math.Max(1, _aniso), ComparisonFunction.Never, 0f, float.MaxValue));
        }

        int ClampMsaa(int req)
        {
            // Tries the largest supported count not above the request: a request of 6 skips 8 and
            // tries 4, and 0 or a negative request matches nothing and returns 1; a quality-level
            // count of 0 means unsupported.
            foreach (int c in new[] { 8, 4, 2, 1 })
                if (c <= req && _dev.CheckMultisampleQualityLevels(DXF.R8G8B8A8_UNorm, (uint)c) > 0)
                    return c;
            return 1;
        }

        // ---------- render ----------
        /// <summary>Renders the lit scene (with optional shadow) and returns the
        /// single-sample source SRV that the post chain blits from.</summary>
        public ID3D11ShaderResourceView RenderScene(double time, RenderOptions opt)
        {
            // Relies on EnsureTargets having set _rw/_rh and the targets; before that _rh is 0.
            float aspect = (float)_rw / _rh;
            var eye = new Vector3(0f, 0.42f, 4.35f);
            var view = Matrix4x4.CreateLookAt(eye, new Vector3(0f, 0f, 0f), Vector3.UnitY);
            var proj = Matrix4x4.CreatePerspectiveFieldOfView(0.72f, aspect, 0.1f, 100f);
            var viewProj = view * proj;

            Vector3 keyDir = Vector3.Normalize(new Vector3(-0.45f, -0.75f, -0.55f));
            // The light's camera sits 7 units back along the reverse light direction, aimed just
            // below the origin; the 6.5×6.5 orthographic box with depth 0.1–20 bounds what can be
            // shadowed.
            var lightView = Matrix4x4.CreateLookAt(-keyDir * 7f, new Vector3(0f, -0.2f, 0f), Vector3.UnitY);
            var lightProj = Matrix4x4.CreateOrthographic(6.5f, 6.5f, 0.1f, 20f);
            _lightViewProj = lightView * lightProj;

            // Spins 0.7 radians per unit of time and lifts the letters 0.05.
            var world = Matrix4x4.CreateRotationY((float)(time * 0.7)) * Matrix4x4.CreateTranslation(0f, 0.05f, 0f);
            float a = (float)(time * 1.3);   // orbiting colored point light (optional)
            // Circles at radius 2.3 and height 1.25; at a = 0 the light sits at (2.3, 1.25, 0).
            var pointPos = new Vector3((float)Math.Cos(a) * 2.3f, 1.25f, (float)Math.Sin(a) * 2.3f);

            // One struct serves every draw; only World, UseTexture and BaseColor change between
            // uploads.
            var cb = new SceneCB
            {
                World = world, ViewProj = viewProj, LightViewProj = _lightViewProj,
                LightDir = keyDir, CamPos = eye, ShadowOn = opt.Shadows ? 1f : 0f,
                PointPos = pointPos, PointOn = opt.PointLight ? 1f : 0f,
                PointColor = new Vector3(1f, 0.62f, 0.26f), UseTexture = 0f,
                BaseColor = new Vector4(0.31f, 0.76f, 0.97f, 1f),
            };

            _ctx.IASetInputLayout(_layout);
            _ctx.IASetPrimitiveTopology(Vortice.Direct3D.PrimitiveTopology.TriangleList);

            // ---- 1) depth-only shadow map (optional) ----
            if (opt.Shadows)
            {
                // Slot 1 is cleared first because the shadow texture cannot be a shader input
                // while it is bound as the depth target.
                _ctx.PSSetShaderResource(1, null);
                _ctx.RSSetViewport(new Viewport(0, 0, SM, SM, 0, 1));
                _ctx.RSSetState(_rsShadow);
                _ctx.OMSetDepthStencilState(_dss, 0);
                // With no render target and a null pixel shader this pass writes only depth, and
                // only the letters are drawn, so the floor receives shadow but casts none.
                _ctx.OMSetRenderTargets((ID3D11RenderTargetView)null!, _shadowDsv);
                _ctx.ClearDepthStencilView(_shadowDsv, DepthStencilClearFlags.Depth, 1f, 0);
                _ctx.VSSetShader(_shadowVs); _ctx.PSSetShader(null);
                _ctx.VSSetConstantBuffer(0, _cb);
                // The upload carries the rotating letter world matrix used by ShadowVS.
                UpdateCB(ref cb);
                _ctx.IASetVertexBuffer(0, _vbLogo, 32, 0);
                _ctx.Draw((uint)_logoCount, 0);
            }

            // ---- 2) main pass into the scene target ----
            _ctx.RSSetViewport(new Viewport(0, 0, _rw, _rh, 0, 1));
            _ctx.RSSetState(_rs);
            _ctx.OMSetDepthStencilState(_dss, 0);
            _ctx.OMSetRenderTargets(_sceneRtv, _depthDsv);
            // The clear color becomes the background wherever neither the floor nor the letters
            // cover a pixel.
            _ctx.ClearRenderTargetView(_sceneRtv, new Color4(0.055f, 0.06f, 0.078f, 1));
            _ctx.ClearDepthStencilView(_depthDsv, DepthStencilClearFlags.Depth, 1f, 0);
            _ctx.VSSetShader(_vs); _ctx.PSSetShader(_ps);
            _ctx.VSSetConstantBuffer(0, _cb); _ctx.PSSetConstantBuffer(0, _cb);
            // Slot 0 samples the floor texture with the option-driven sampler, and slot 1 is the
            // comparison sampler for the shadow map.
            _ctx.PSSetSampler(0, _sampScene); _ctx.PSSetSampler(1, _sampShadow);
            _ctx.PSSetShaderResource(0, _floorSrv); _ctx.PSSetShaderResource(1, _shadowSrv);

            // ---- 3) textured floor ----
            cb.World = Matrix4x4.Identity; cb.UseTexture = 1f; cb.BaseColor = new Vector4(1, 1, 1, 1);
            // The floor uses the identity world; with UseTexture set, the shader takes albedo from
            // the grid texture and lowers the specular strength to 0.15.
            UpdateCB(ref cb);
            _ctx.IASetVertexBuffer(0, _vbFloor, 32, 0);
            _ctx.Draw((uint)_floorCount, 0);

            // ---- 4) letters ----
            cb.World = world; cb.UseTexture = 0f; cb.BaseColor = new Vector4(0.31f, 0.76f, 0.97f, 1f);
            // The letters restore the rotation and the flat blue albedo with the stronger 0.55
            // specular.
            UpdateCB(ref cb);
            _ctx.IASetVertexBuffer(0, _vbLogo, 32, 0);
            _ctx.Draw((uint)_logoCount, 0);

            // Clearing slot 1 lets the next frame bind the shadow texture as a depth target; with
            // MSAA, the samples are averaged into the resolve texture that the returned view
            // reads.
            _ctx.PSSetShaderResource(1, null);
            if (_msaa > 1) _ctx.ResolveSubresource(_resolveTex, 0, _sceneTex, 0, DXF.R8G8B8A8_UNorm);
            return _resolveSrv;
        }

        /// <summary>Copies the single-sample source SRV to the current target (fullscreen triangle).</summary>
        public void Blit(ID3D11RenderTargetView target, int w, int h, ID3D11ShaderResourceView src)
        {
            // Depth is unbound, and no input layout is used because BlitVS builds vertices from
            // SV_VertexID: ids 0,1,2 give positions (-1,1), (3,1), (-1,-3) with uvs (0,0), (2,0),
            // (0,2), one triangle covering the viewport.
            _ctx.OMSetRenderTargets(target, (ID3D11DepthStencilView)null!);
            _ctx.RSSetViewport(new Viewport(0, 0, w, h, 0, 1));
            _ctx.IASetInputLayout(null); _ctx.IASetPrimitiveTopology(Vortice.Direct3D.PrimitiveTopology.TriangleList);
            _ctx.VSSetShader(_blitVs); _ctx.PSSetShader(_blitPs);
            _ctx.PSSetSampler(0, _sampBlit);
            _ctx.PSSetShaderResource(0, src);
            _ctx.Draw(3, 0);
            // Unbinding the source lets it be bound as a render target later without a read/write
            // conflict.
            _ctx.PSSetShaderResource(0, null);
        }

        unsafe void UpdateCB(ref SceneCB cb)
        {
            // The struct is pinned for the copy; the zero pitches are ignored for a buffer, which
            // is updated as a whole.
            fixed (SceneCB* p = &cb)
                _ctx.UpdateSubresource(_cb, 0, null, (nint)p, 0, 0);
        }

        /// <summary>Returns the resolved frame as a Bitmap (RGBA bytes swapped to BGRA).</summary>
        public unsafe Bitmap DebugCapture()
        {
            // The staging texture matches the resolve texture's format and size, which
            // CopyResource requires, and CPU read access lets it be mapped.
            var staging = new Texture2DDescription(DXF.R8G8B8A8_UNorm, (uint)_rw, (uint)_rh, 1, 1,
                BindFlags.None, ResourceUsage.Staging, CpuAccessFlags.Read, 1, 0);
            using var tmp = _dev.CreateTexture2D(staging);
            _ctx.CopyResource(tmp, _resolveTex);
            var map = _ctx.Map(tmp, 0, MapMode.Read);
            var bmp = new Bitmap(_rw, _rh, PixelFormat.Format32bppArgb);
            var data = bmp.LockBits(new Rectangle(0, 0, _rw, _rh), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            // RowPitch can exceed width × 4, so each source row is addressed by pitch and each
            // bitmap row by Stride.
            int pitch = (int)map.RowPitch;
            for (int y = 0; y < _rh; y++) {
                byte* s = (byte*)map.DataPointer + y * pitch;
                byte* d = (byte*)data.Scan0 + y * data.Stride;
                for (int x = 0; x < _rw; x++) {
                    byte r = s[x * 4 + 0];
                    byte g = s[x * 4 + 1];
                    byte b = s[x * 4 + 2];
                    byte al = s[x * 4 + 3];
                    // R and B are swapped because GDI+ 32bppArgb stores bytes as B,G,R,A.
                    d[x*4+0] = b;
                    d[x*4+1] = g;
                    d[x*4+2] = r;
                    d[x*4+3] = al;
                }
            }
            bmp.UnlockBits(data);
            _ctx.Unmap(tmp, 0);
            // The caller owns the returned bitmap; the staging texture is released when the using
            // declaration ends.
            return bmp;
        }

        // ---------- helpers ----------
        void Compile(string entry, string profile, out Blob blob)
        {
            var res = Compiler.Compile(Hlsl, entry, "kelvin.hlsl", profile, out blob, out Blob errors);
            if (res.Failure)
            {
                // The error blob holds ANSI compiler text; without it, the HRESULT description is
                // reported instead.
                string msg = errors != null ? Marshal.PtrToStringAnsi(errors.BufferPointer) : res.Description;
                throw new Exception("Shader compile failed (" + entry + "): " + msg);
            }
        }

        public void Dispose()
        {
            // Views are released before their textures, and the shared single-sample texture is
            // released only once.
            _sceneRtv?.Dispose(); _depthDsv?.Dispose(); _resolveSrv?.Dispose(); _sceneTex?.Dispose();
            if (!ReferenceEquals(_resolveTex, _sceneTex)) _resolveTex?.Dispose();
            _depthTex?.Dispose(); _floorSrv?.Dispose(); _floorTex?.Dispose();
            _shadowSrv?.Dispose(); _shadowDsv?.Dispose(); _shadowTex?.Dispose();
            _sampScene?.Dispose(); _sampBlit?.Dispose(); _sampShadow?.Dispose();
            _dss?.Dispose(); _rs?.Dispose(); _rsShadow?.Dispose();
            _cb?.Dispose(); _vbLogo?.Dispose(); _vbFloor?.Dispose(); _layout?.Dispose();
            _vs?.Dispose(); _ps?.Dispose(); _blitVs?.Dispose(); _blitPs?.Dispose(); _shadowVs?.Dispose();
        }
    }
}
