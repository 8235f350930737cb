/*
 * Declares the .NET side of a COM automation type library: a dispatch-only document collection
 * interface, the enumerations its calls use, and three event interfaces with matching delegates.
 * Every interface is IDispatch-based, so calls reach the server by DispId rather than by method
 * order. The enums carry plain integers across the boundary, and each Notify event delivers one
 * 16-bit code that a delegate of the same signature can receive.
 */
namespace MaxIm
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Members are invoked through IDispatch by the DispId on each method, so a DispId must match
    /// the server's type library even if the .NET name changes.
    /// </summary>
    [Guid("6995C963-5416-11D4-9131-0060676644C1"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IDocuments
    {
        /// <summary>
        /// The Struct marshalling sends Index as a VARIANT, so callers pass a boxed value; the
        /// result comes back as an IDispatch object that must be cast or late-bound.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)][return: MarshalAs(UnmanagedType.IDispatch)]
        object Item([MarshalAs(UnmanagedType.Struct)] object Index);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)]
        int Count();
        /// <summary>
        /// Returns the enumerator as a raw IUnknown under DispId 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)][return: MarshalAs(UnmanagedType.IUnknown)]
        object _NewEnum();
    }

    /// <summary>
    /// Enum members get implicit values from zero in declaration order, which is what crosses to
    /// COM; for example mxFITS is 3 and mxBMP is 8, so reordering or inserting a member changes
    /// what the server receives.
    /// </summary>
    [Guid("FFC978DF-99C6-4A3B-A9CD-4FE84E646478")]
    public enum ImageFormatType
    {
        mxSBIGType3,
        mxSBIGST4,
        mxPCLynxx,
        mxFITS,
        mxRAW,
        mxTIFF,
        mxJPEG,
        mxPNG,
        mxBMP
    }

    /// <summary>
    /// mxGaussianBlurKF is 11 because it follows mxUserKF at 10, so new members only keep existing
    /// values when appended.
    /// </summary>
    [Guid("3DE1C610-0090-4D24-958E-20160B826670")]
    public enum KernelFilterType
    {
        mxHighPassKF,
        mxHighPassMoreKF,
        mxLowPassKF,
        mxLowPassMoreKF,
        mxDeadPixelKF,
        mxHotPixelKF,
        mxAverageKF,
        mxMedianKF,
        mxDilationKF,
        mxErosionKF,
        mxUserKF,
        mxGaussianBlurKF
    }

    [Guid("D8E2EA44-3D24-4D7A-8C26-FB1BF7AED550")]
    public enum LowpassFilterType
    {
        mxFFTLowPass,
        mxKernelLowPass,
        mxKernelLowPassMore
    }

    [Guid("EC390B83-8278-45CC-A99C-A971599EFF0E")]
    public enum NoiseType
    {
        mxUniformNoise,
        mxGaussianNoise
    }

    [Guid("7026B411-1B90-4EAD-B1E9-F7A18E5DB93F")]
    public enum PSFType
    {
        mxGaussianPSF,
        mxExponentialPSF,
        mxPSFFromImage
    }

    [Guid("AE162855-5FBB-4DF7-86A5-A47C9E9A024A")]
    public enum PixelDataFormatType
    {
        mx8BitPF,
        mx16BitPF,
        mx32BitPF,
        mxFloatPF
    }

    [Guid("5F61DD3E-D885-4480-99EF-600BC19879AA")]
    public enum RotationalGradientType
    {
        mxRGSimple,
        mxRGLarsonSekanina
    }

    [Guid("937B6E8D-57FD-4C1C-9035-C2B9447AE9BA")]
    public enum ScreenStretchType
    {
        mxLowStretch,
        mxMediumStretch,
        mxHighStretch,
        mxMoonStretch,
        mxPlanetStretch,
        mxMaxValStretch,
        mxManualStretch,
        mxRangeStretch
    }

    [Guid("77887121-3184-4FDD-8EDA-D4E657CFDA6C")]
    public enum StretchInputType
    {
        mxMaxPixelIR,
        mxScreenIR,
        mxManualIR
    }

    [Guid("D4951EE6-4DCF-402A-B181-98563F947509")]
    public enum StretchOutputType
    {
        mx8BitOR,
        mx12BitOR,
        mx16BitOR,
        mxUnlimitedOR
    }

    [Guid("E96139A0-1F47-48EC-AA6D-511DDE4A3143")]
    public enum StretchType
    {
        mxLinearStretch,
        mxLogarithmicStretch,
        mxGammaStretch
    }

    [Guid("F0F59197-276E-4018-B81C-1A6571F0E9A3")]
    public enum WaveletFilterType
    {
        mxMexicanHat,
        mxBicubicSpline
    }

    /// <summary>
    /// Each event interface has the same single Notify at DispId 1; only the Guid tells them apart.
    /// </summary>
    [Guid("E42B0CB5-2E28-4243-89D4-2A0E50EE8B42"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _ApplicEvents
    {
        [DispId(1), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Notify([In] short EventCode);
    }

    /// <summary>
    /// Mirrors Notify's signature so a handler of this type can receive the code; ComVisible(false)
    /// keeps the delegate out of COM export.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ApplicEvents_NotifyEventHandler([In] short EventCode);

    /// <summary>
    /// Same Notify shape as _ApplicEvents under its own Guid.
    /// </summary>
    [Guid("F51414E0-71C5-4A46-9EDB-D0EA00438EA5"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable), ComImport]
    public interface _CameraEvents
    {
        [DispId(1), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Notify([In] short EventCode);
    }

    [ComVisible(false)]
    public delegate void _CameraEvents_NotifyEventHandler([In] short EventCode);

    /// <summary>
    /// Same Notify shape as the other two event interfaces under its own Guid.
    /// </summary>
    [Guid("C2CACD09-DA48-4741-910E-DEFB413DF02A"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComImport]
    public interface _DocumentEvents
    {
        [DispId(1), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Notify([In] short EventCode);
    }

    [ComVisible(false)]
    public delegate void _DocumentEvents_NotifyEventHandler([In] short EventCode);
}
