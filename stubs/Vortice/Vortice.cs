// Stand-in for the Vortice.Windows packages (Vortice.Direct3D11, Vortice.DXGI, Vortice.D3DCompiler and the
// SharpGen.Runtime types they use): Direct3D 11 exists only on Windows and those packages are net8+ only.
// It holds just the members that the 3D logo calls. It renders nothing: objects are created and every call
// is accepted; Map hands out a zeroed buffer of the texture's size.
#pragma warning disable CS9113 // descriptions keep only what the stand-in reads
using System;
using System.Runtime.InteropServices;
using SharpGen.Runtime;
using Vortice.Direct3D;
using Vortice.DXGI;
using Vortice.Mathematics;

namespace SharpGen.Runtime
{
    /// <summary>
    /// Dispose does nothing here, whereas a Vortice COM object releases its native reference on
    /// Dispose; only Blob overrides it, to free its string.
    /// </summary>
    public class ComObject : IDisposable { public virtual void Dispose() { } }

    public readonly struct Result(int code)
    {
        public static readonly Result Ok = new(0);
        public bool Failure => code < 0;
        public string Description => "HRESULT 0x" + code.ToString("X8");
    }
}

namespace Vortice.Mathematics
{
    public struct Color4(float red, float green, float blue, float alpha);
    public struct Viewport(float x, float y, float width, float height, float minDepth, float maxDepth);
    public struct Box;
}

namespace Vortice.Direct3D
{
    public enum DriverType { Hardware }
    public enum FeatureLevel { }
    public enum PrimitiveTopology { TriangleList }
    public enum ShaderResourceViewDimension { Texture2D }

    public sealed class Blob : ComObject
    {
        internal Blob(string text) => BufferPointer = Marshal.StringToHGlobalAnsi(text);
        public nint BufferPointer { get; }
        public override void Dispose() => Marshal.FreeHGlobal(BufferPointer);
    }
}

namespace Vortice.D3DCompiler
{
    public static class Compiler
    {
        // No HLSL compiler here: every entry point "compiles" to a small blob naming it.
        public static Result Compile(string shaderSource, string entryPoint, string sourceName, string profile,
            out Blob blob, out Blob? errorBlob)
        {
            blob = new Blob(profile + " " + entryPoint);
            errorBlob = null;
            return Result.Ok;
        }
    }
}

namespace Vortice.DXGI
{
    public enum Format { R32G32B32_Float, R32G32_Float, R32_Typeless, D32_Float, R32_Float, R8G8B8A8_UNorm, B8G8R8A8_UNorm }

    public class IDXGIAdapter : ComObject { }

    public struct SwapChainDescription1(uint width, uint height, Format format = Format.B8G8R8A8_UNorm)
    {
        public uint Width = width, Height = height;
        public Format Format = format;
    }

    public static class DXGI
    {
        public static T CreateDXGIFactory1<T>() where T : new() => new();
    }

    public sealed class IDXGIFactory2 : ComObject
    {
        public IDXGISwapChain1 CreateSwapChainForHwnd(ComObject device, nint wnd, SwapChainDescription1 desc) => new(desc);
    }

    public sealed class IDXGISwapChain1(SwapChainDescription1 desc) : ComObject
    {
        /// <summary>
        /// Each call builds a fresh render-target texture from the current description, whereas
        /// DXGI hands back the swap chain's own back buffer, so two calls here give two different
        /// objects.
        /// </summary>
        public T GetBuffer<T>(uint index) where T : ComObject =>
            (T)(ComObject)new Direct3D11.ID3D11Texture2D(new(desc.Format, desc.Width, desc.Height, 1, 1, Direct3D11.BindFlags.RenderTarget));

        /// <summary>
        /// Only the stored size changes and bufferCount is ignored; DXGI would read a width or
        /// height of 0 as the window's client size, while this stub simply stores 0.
        /// </summary>
        public Result ResizeBuffers(uint bufferCount, uint width, uint height)
        {
            desc.Width = width; desc.Height = height;
            return Result.Ok;
        }

        public Result Present(uint syncInterval) => Result.Ok;
    }
}

namespace Vortice.Direct3D11
{
    [Flags] public enum BindFlags { None = 0, VertexBuffer = 1, ConstantBuffer = 2, ShaderResource = 4, RenderTarget = 8, DepthStencil = 16 }
    public enum ResourceUsage { Default, Immutable, Staging }
    public enum CpuAccessFlags { None, Read }
    public enum ResourceOptionFlags { GenerateMips = 1 }
    public enum CullMode { None }
    public enum FillMode { Solid }
    public enum DepthWriteMask { All }
    public enum ComparisonFunction { Never, LessEqual }
    public enum Filter { MinMagMipLinear, Anisotropic, ComparisonMinMagMipLinear }
    public enum TextureAddressMode { Wrap, Clamp, Border }
    public enum DepthStencilViewDimension { Texture2D }
    public enum DepthStencilClearFlags { Depth = 1 }
    public enum MapMode { Read }
    public enum DeviceCreationFlags { None }

    public struct InputElementDescription(string semanticName, uint semanticIndex, Format format, uint offset, uint slot);
    public struct BufferDescription(uint byteWidth, BindFlags bindFlags, ResourceUsage usage = ResourceUsage.Default,
        CpuAccessFlags cpuAccessFlags = CpuAccessFlags.None, ResourceOptionFlags miscFlags = 0, uint structureByteStride = 0);
    public struct DepthStencilDescription(bool depthEnable, DepthWriteMask depthWriteMask, ComparisonFunction depthFunc);
    public struct DepthStencilViewDescription(ID3D11Texture2D texture, DepthStencilViewDimension viewDimension, Format format);
    public struct ShaderResourceViewDescription(ID3D11Texture2D texture, ShaderResourceViewDimension viewDimension,
        Format format, uint mostDetailedMip, uint mipLevels, uint firstArraySlice, uint arraySize);

    public struct RasterizerDescription(CullMode cullMode, FillMode fillMode)
    {
        public int DepthBias;
        public float SlopeScaledDepthBias;
        public bool DepthClipEnable, MultisampleEnable;
    }

    public struct SamplerDescription
    {
        /// <summary>
        /// Both constructors throw away every argument, so a sampler description carries no
        /// settings, unlike Vortice, which keeps them in fields.
        /// </summary>
        public SamplerDescription(Filter filter, TextureAddressMode address, float mipLODBias, uint maxAnisotropy,
            ComparisonFunction comparisonFunc, float minLOD, float maxLOD) { }
        public SamplerDescription(Filter filter, TextureAddressMode addressU, TextureAddressMode addressV, TextureAddressMode addressW,
            float mipLODBias, uint maxAnisotropy, ComparisonFunction comparisonFunc, Color4 borderColor, float minLOD, float maxLOD) { }
    }

    public struct Texture2DDescription(Format format, uint width, uint height, uint arraySize, uint mipLevels, BindFlags bindFlags,
        ResourceUsage usage = ResourceUsage.Default, CpuAccessFlags cpuAccessFlags = CpuAccessFlags.None,
        uint sampleCount = 1, uint sampleQuality = 0, ResourceOptionFlags miscFlags = 0)
    {
        public uint Width = width, Height = height;
    }

    public struct MappedSubresource
    {
        public nint DataPointer;
        public uint RowPitch;
    }

    public class ID3D11Resource : ComObject { }
    public sealed class ID3D11Buffer : ID3D11Resource { }
    public sealed class ID3D11Texture2D(Texture2DDescription description) : ID3D11Resource
    {
        public Texture2DDescription Description => description;
        internal GCHandle Mapped;
    }
    public sealed class ID3D11VertexShader : ComObject { }
    public sealed class ID3D11PixelShader : ComObject { }
    public sealed class ID3D11InputLayout : ComObject { }
    public sealed class ID3D11RasterizerState : ComObject { }
    public sealed class ID3D11DepthStencilState : ComObject { }
    public sealed class ID3D11SamplerState : ComObject { }
    public sealed class ID3D11ShaderResourceView : ComObject { }
    public sealed class ID3D11RenderTargetView : ComObject { }
    public sealed class ID3D11DepthStencilView : ComObject { }

    public static class D3D11
    {
        /// <summary>
        /// Every argument is ignored and the call always succeeds, unlike Direct3D 11, which can
        /// fail for an unsupported driver type or feature-level list.
        /// </summary>
        public static Result D3D11CreateDevice(IDXGIAdapter? adapter, DriverType driverType, DeviceCreationFlags flags,
            FeatureLevel[]? featureLevels, out ID3D11Device device, out ID3D11DeviceContext immediateContext)
        {
            device = new();
            immediateContext = new();
            return Result.Ok;
        }
    }

    public sealed class ID3D11Device : ComObject
    {
        public ID3D11VertexShader CreateVertexShader(Blob shaderBytecode) => new();
        public ID3D11PixelShader CreatePixelShader(Blob shaderBytecode) => new();
        public ID3D11InputLayout CreateInputLayout(InputElementDescription[] inputElements, Blob blob) => new();
        public ID3D11Buffer CreateBuffer(in BufferDescription description, nint dataPointer = 0) => new();
        public ID3D11Texture2D CreateTexture2D(in Texture2DDescription description) => new(description);
        public ID3D11RasterizerState CreateRasterizerState(RasterizerDescription rasterizerDesc) => new();
        public ID3D11DepthStencilState CreateDepthStencilState(DepthStencilDescription depthStencilDesc) => new();
        public ID3D11SamplerState CreateSamplerState(SamplerDescription samplerDesc) => new();
        public ID3D11ShaderResourceView CreateShaderResourceView(ID3D11Resource resource, ShaderResourceViewDescription? desc = null) => new();
        public ID3D11RenderTargetView CreateRenderTargetView(ID3D11Resource resource) => new();
        public ID3D11DepthStencilView CreateDepthStencilView(ID3D11Resource resource, DepthStencilViewDescription? desc = null) => new();
        /// <summary>
        /// A fixed 1 comes back for any format and sample count, whereas Direct3D 11 returns 0 for
        /// combinations the device cannot multisample.
        /// </summary>
        public uint CheckMultisampleQualityLevels(Format format, uint sampleCount) => 1;
    }

    public sealed class ID3D11DeviceContext : ComObject
    {
        public void IASetInputLayout(ID3D11InputLayout? inputLayout) { }
        public void IASetPrimitiveTopology(PrimitiveTopology topology) { }
        public void IASetVertexBuffer(uint slot, ID3D11Buffer buffer, uint stride, uint offset = 0) { }
        public void VSSetShader(ID3D11VertexShader? vertexShader) { }
        public void VSSetConstantBuffer(uint slot, ID3D11Buffer? constantBuffer) { }
        public void PSSetShader(ID3D11PixelShader? pixelShader) { }
        public void PSSetConstantBuffer(uint slot, ID3D11Buffer? constantBuffer) { }
        public void PSSetSampler(uint slot, ID3D11SamplerState? sampler) { }
        public void PSSetShaderResource(uint slot, ID3D11ShaderResourceView? shaderResourceView) { }
        public void RSSetViewport(Viewport viewport) { }
        public void RSSetState(ID3D11RasterizerState? rasterizerState) { }
        public void OMSetDepthStencilState(ID3D11DepthStencilState? depthStencilState, uint stencilRef = 0) { }
        public void OMSetRenderTargets(ID3D11RenderTargetView? renderTargetView, ID3D11DepthStencilView? depthStencilView = null) { }
        public void ClearRenderTargetView(ID3D11RenderTargetView renderTargetView, Color4 colorRGBA) { }
        public void ClearDepthStencilView(ID3D11DepthStencilView depthStencilView, DepthStencilClearFlags clearFlags, float depth, byte stencil) { }
        public void Draw(uint vertexCount, uint startVertexLocation) { }
        public void UpdateSubresource(ID3D11Resource dstResource, uint dstSubresource, Box? dstBox, nint srcData, uint srcRowPitch, uint srcDepthPitch = 0) { }
        public void GenerateMips(ID3D11ShaderResourceView shaderResourceView) { }
        public void ResolveSubresource(ID3D11Resource dstResource, uint dstSubresource, ID3D11Resource srcResource, uint srcSubresource, Format format) { }
        public void CopyResource(ID3D11Resource dstResource, ID3D11Resource srcResource) { }

        // Hands out a zeroed, pinned buffer of width*4 bytes per row for the texture's height.
        public MappedSubresource Map(ID3D11Resource resource, uint subresource, MapMode mode)
        {
            var t = (ID3D11Texture2D)resource;
            // The pitch is always width × 4 whatever the format, and the cast above makes mapping
            // a buffer throw, whereas Direct3D 11 may pad rows past that width and also maps
            // buffers.
            uint pitch = t.Description.Width * 4;
            t.Mapped = GCHandle.Alloc(new byte[pitch * t.Description.Height], GCHandleType.Pinned);
            return new MappedSubresource { DataPointer = t.Mapped.AddrOfPinnedObject(), RowPitch = pitch };
        }

        public void Unmap(ID3D11Resource resource, uint subresource) => ((ID3D11Texture2D)resource).Mapped.Free();
    }
}
