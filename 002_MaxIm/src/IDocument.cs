/*
 * Declares how .NET code drives an image document object through COM automation: opening and
 * saving files, reading and writing FITS keywords, filtering, geometric changes, arithmetic with
 * other images, combining images, and measuring pixels. The interface is dispatch-only, so each
 * call goes through IDispatch by its DispId. Those ids, not the member names or their order,
 * decide which server routine runs. Loosely typed arguments travel as VARIANTs in object
 * parameters, and trailing parameters marked Optional may be left out. The interface holds no
 * state of its own: every call acts on the document behind the runtime callable wrapper, and
 * Duplicate hands back a further Document.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MaxIm
{
    /// <summary>
    /// ComImport with this Guid tells the runtime to wrap an existing COM object rather than
    /// implement the interface in .NET. InterfaceType(2) is ComInterfaceType.InterfaceIsIDispatch,
    /// so members are invoked by DispId rather than by vtable slot. Reordering members is therefore
    /// harmless, but changing a DispId silently rebinds the call to a different server routine.
    /// TypeLibType(4096) is the FDispatchable flag.
    /// </summary>
    [ComImport]
    [TypeLibType(4096)]
    [Guid("B4955EC8-F7F2-11D2-AA9C-444553540000")]
    [InterfaceType(2)]
    public interface IDocument
    {
        /// <summary>
        /// FilePath is an object marshalled as a VARIANT, so the server decides which value types
        /// it accepts. A .NET string arrives as a BSTR inside the VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(9)]
        void OpenFile([MarshalAs(UnmanagedType.Struct)] [In] object FilePath);

        /// <summary>
        /// The two trailing parameters are Optional objects. When a C# caller omits them, the
        /// compiler passes Type.Missing, and the marshaller sends that as a VARIANT flagged as
        /// "parameter not found". Arguments are positional, so supplying CompressionType also
        /// requires a value for SizeFormat.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(10)]
        void SaveFile(
            [MarshalAs(UnmanagedType.Struct)] [In] object FilePath,
            [In] ImageFormatType FileFormat,
            [In] bool AutoStretch,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object SizeFormat,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object CompressionType);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(11)]
        void Calibrate();

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(12)]
        void Flip();

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(13)]
        void Mirror();

        /// <summary>
        /// The bool result is handed straight back from the server. Callers must check it, because
        /// no exception is implied by a false return.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(14)]
        bool SetFITSKey(
            [MarshalAs(UnmanagedType.Struct)] [In] object Key,
            [MarshalAs(UnmanagedType.Struct)] [In] object Value);

        /// <summary>
        /// The result is whatever VARIANT the server returns, unwrapped to object. Its runtime type
        /// depends on the stored value, so test it with "is" before casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(15)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetFITSKey([MarshalAs(UnmanagedType.Struct)] [In] object Key);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(16)]
        void AddNoise([In] NoiseType Type, [In] float Amplitude);

        /// <summary>
        /// MinPixel, MaxPixel, ShrinkPixels and FadePixels form a trailing group of Optional
        /// VARIANTs. The same group recurs in KernelFilter, UnsharpMask and AdjustSaturation.
        /// Leaving them all out sends each as missing; giving a later one needs the earlier ones
        /// filled.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(17)]
        void FFTFilter(
            [In] FFTFilterType Type,
            [In] float Cutoff,
            [In] float Weight,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object MinPixel,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object MaxPixel,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object ShrinkPixels,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object FadePixels);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(18)]
        void KernelFilter(
            [In] KernelFilterType Type,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object ThresholdOrKernelSize,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object MinPixel,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object MaxPixel,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object ShrinkPixels,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object FadePixels);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(19)]
        void UnsharpMask(
            [In] LowpassFilterType Type,
            [In] float MaskWeight,
            [In] bool GeoMeanMask,
            [In] float Cutoff,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object MinPixel,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object MaxPixel,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object ShrinkPixels,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object FadePixels);

        /// <summary>
        /// AutoBgd and AutoMidLevel are declared as int, not bool, so they cross as integer values.
        /// Bgd and MidLevel are separate float arguments that always have to be supplied.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(20)]
        void DDP(
            [In] LowpassFilterType Type,
            [In] int AutoBgd,
            [In] int AutoMidLevel,
            [In] float Bgd,
            [In] float MidLevel,
            [In] float Cutoff);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(21)]
        void FlattenBackground();

        /// <summary>
        /// Only Min and Max are optional here; Type, Gamma and both range enums must always be
        /// passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(22)]
        void Stretch(
            [In] StretchType Type,
            [In] float Gamma,
            [In] StretchOutputType OutputRange,
            [In] StretchInputType InputRange,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Min,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Max);

        /// <summary>
        /// All four arguments are short, so callers holding int coordinates must narrow them. An
        /// unchecked cast wraps values above 32767: for example, (short)40000 becomes 40000 - 65536
        /// = -25536.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(23)]
        void Crop([In] short XOffset, [In] short YOffset, [In] short Width, [In] short Height);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(24)]
        void RotateLeft();

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(25)]
        void RotateRight();

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(26)]
        void RemoveBadPixels([MarshalAs(UnmanagedType.Struct)] [In] object MapName, [In] float Noise);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(27)]
        void MakePixelsSquare();

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(28)]
        void HistogramSpec(
            [In] HistogramType Curve,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object CurveName);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(29)]
        void SplitTricolor();

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(30)]
        void ConvertToMono();

        /// <summary>
        /// Scheme is a VARIANT while Cycles is a short, so a cycle count above 32767 cannot be
        /// expressed without wrapping.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(31)]
        void PseudoColor(
            [MarshalAs(UnmanagedType.Struct)] [In] object Scheme,
            [In] short Cycles,
            [In] bool ReverseMap,
            [In] ColorMapType MapType);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(32)]
        void AdjustSaturation(
            [In] float Saturation,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object MinPixel,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object MaxPixel,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object ShrinkPixels,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object FadePixels);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(33)]
        void ColorSmooth([In] LowpassFilterType Type, [In] float Weight, [In] float Cutoff);

        /// <summary>
        /// The three background levels are optional and trail the required camera type, scales and
        /// offset flags. Any Bgd value given after an omitted one must keep its position.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(34)]
        void ConvertColor(
            [In] ColorCameraType CameraType,
            [In] float ScaleR,
            [In] float ScaleG,
            [In] float ScaleB,
            [In] bool XOffset,
            [In] bool YOffset,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object BgdR,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object BgdG,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object BgdB);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(35)]
        void ColorBalance(
            [In] float RScaling,
            [In] float GScaling,
            [In] float BScaling,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object RBackgndLevel,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object GBackgndLevel,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object BBackgndLevel);

        /// <summary>
        /// Images is an optional VARIANT; when omitted it is sent as missing and the server chooses
        /// what to act on.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(36)]
        void AlignImages(
            [In] AlignType Mode,
            [In] bool Bicubic,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Images);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(37)]
        void CombineImages(
            [In] AlignType Mode,
            [In] bool Bicubic,
            [In] CombineType Output,
            [In] bool Normalize,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Images);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(38)]
        void CombineFiles(
            [MarshalAs(UnmanagedType.Struct)] [In] object FilePath,
            [In] AlignType Mode,
            [In] bool Bicubic,
            [In] CombineType Output,
            [In] bool Normalize);

        /// <summary>
        /// RDoc, GDoc and BDoc are required VARIANTs, while LDoc, LWeight and ColorSpace may be
        /// omitted. Because the arguments are positional, passing ColorSpace alone still needs LDoc
        /// and LWeight to be given or passed as Type.Missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(39)]
        void CombineColor(
            [In] CombineColorType Method,
            [In] bool BgdAutoEqualize,
            [MarshalAs(UnmanagedType.Struct)] [In] object RDoc,
            [MarshalAs(UnmanagedType.Struct)] [In] object GDoc,
            [MarshalAs(UnmanagedType.Struct)] [In] object BDoc,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object LDoc,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object LWeight,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object ColorSpace);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(40)]
        void AddConstant([In] float Value);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(41)]
        void ScaleConstant([In] float Value);

        /// <summary>
        /// Image is a VARIANT, so the same signature accepts whatever operand kinds the server
        /// allows. Subtract, Multiply, Divide, MinPixels and MaxPixels share this shape.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(42)]
        void Add([MarshalAs(UnmanagedType.Struct)] [In] object Image);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(43)]
        void Subtract([MarshalAs(UnmanagedType.Struct)] [In] object Image);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(44)]
        void Multiply([MarshalAs(UnmanagedType.Struct)] [In] object Image);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(45)]
        void Divide([MarshalAs(UnmanagedType.Struct)] [In] object Image);

        /// <summary>
        /// Radius is short and Weight is float; neither is optional.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(50)]
        void RankFilter([In] short Radius, [In] float Weight);

        /// <summary>
        /// NewWidth and NewHeight are short, with the same narrowing caution as Crop.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(58)]
        void Resize([In] short NewWidth, [In] short NewHeight);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(59)]
        void Rotate([In] float Angle, [In] bool Bicubic);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(60)]
        void DoubleSize();

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(61)]
        void LocalAdaptiveFilter([In] short Radius, [In] float Contrast);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(62)]
        void RemoveGradient();

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(63)]
        void Copy();

        /// <summary>
        /// XCenter and YCenter are required VARIANTs here, unlike the optional trailing objects
        /// elsewhere.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(67)]
        void RotationalGradient(
            [In] RotationalGradientType Type,
            [In] float Angle,
            [In] bool Bicubic,
            [MarshalAs(UnmanagedType.Struct)] [In] object XCenter,
            [MarshalAs(UnmanagedType.Struct)] [In] object YCenter);

        /// <summary>
        /// Returns the server's bool result unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(68)]
        bool BringToTop();

        /// <summary>
        /// Returns the server's bool result. The wrapper itself is not released by this call; its
        /// lifetime stays with the .NET runtime or an explicit Marshal.ReleaseComObject.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(69)]
        bool Close();

        /// <summary>
        /// The result is an unwrapped VARIANT whose runtime type must be inspected before use.
        /// Rings may be omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(70)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object CalcInformation(
            [In] short X,
            [In] short Y,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Rings);

        /// <summary>
        /// X0, Y0, X1 and Y1 are shorts naming two corners of the area. Plane is optional, and the
        /// result is an unwrapped VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(71)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object CalcAreaInfo(
            [In] short X0,
            [In] short Y0,
            [In] short X1,
            [In] short Y1,
            [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Plane);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(72)]
        void RemoveBloom([In] float SaturationLevel);

        /// <summary>
        /// The returned interface pointer is wrapped as Document, a separate runtime callable
        /// wrapper that the caller holds independently of this one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(73)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Document Duplicate();

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(74)]
        void Bin([In] short Factor);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(75)]
        void HalfSize();

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(76)]
        void Deinterlace([In] bool OddField);

        /// <summary>
        /// CurveName is marshalled directly as a BSTR string rather than inside a VARIANT, so only
        /// string values fit.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(77)]
        void Curve(
            [MarshalAs(UnmanagedType.BStr)] [In] string CurveName,
            [In] CurveType Type,
            [In] short Bits);

        /// <summary>
        /// All four noise values are required VARIANTs; none may be left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(80)]
        void SetNoise([MarshalAs(UnmanagedType.Struct)] [In] object ElectronsPerADU, [MarshalAs(UnmanagedType.Struct)] [In] object Background, [MarshalAs(UnmanagedType.Struct)] [In] object BlackLevelOffset, [MarshalAs(UnmanagedType.Struct)] [In] object Uniform);

        /// <summary>
        /// RadiusOrX and Y are both required VARIANTs that follow the PSF type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(81)]
        void SetPSF([In] PSFType Type, [MarshalAs(UnmanagedType.Struct)] [In] object RadiusOrX, [MarshalAs(UnmanagedType.Struct)] [In] object Y);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(82)]
        void Deconvolve([In] DeconvOperation Operation);

        /// <summary>
        /// All eight arguments are optional and positional. Any argument left out, including gaps
        /// before a supplied one, is sent as a missing VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(84)]
        void StarryNightCommand([MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Arg1, [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Arg2, [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Arg3, [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Arg4, [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Arg5, [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Arg6, [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Arg7, [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Arg8);

        /// <summary>
        /// All four arguments are optional VARIANTs, sent in the order RA, Dec, YPixScale,
        /// XPixScale. The Y scale comes before the X scale here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(90)]
        void PinPointSolve([MarshalAs(UnmanagedType.Struct)] [Optional] [In] object RA, [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Dec, [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object YPixScale, [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object XPixScale);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(91)]
        void PinPointStop();

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(92)]
        void ExtractBayerPlane([In] short Plane);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(93)]
        void MinPixels([MarshalAs(UnmanagedType.Struct)] [In] object Image);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(94)]
        void MaxPixels([MarshalAs(UnmanagedType.Struct)] [In] object Image);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(97)]
        void RemoveBackgroundColor([In] float Threshold, [In] float Feather);

        /// <summary>
        /// ScaleFactors is a required VARIANT, while Residual is a plain float.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [DispId(99)]
        void WaveletFilter([In] WaveletFilterType Type, [MarshalAs(UnmanagedType.Struct)] [In] object ScaleFactors, [In] float Residual);

        /// <summary>
        /// The name shown in the image window's title. MaxIm DL's documentation gives no dispatch
        /// id for it, so it carries none.
        /// </summary>
        string DisplayName
        {
            // The getter's BSTR result is converted into a .NET string.
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // The setter converts the .NET string into a BSTR for the call.
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
