/*
 * Declares a managed wrapper for a COM document object, so .NET code can create that object, call
 * its image operations and receive its notifications. Every method and the property are extern
 * with no managed body. The runtime marshals each call and forwards it to the server under the
 * listed dispatch id: object parameters become VARIANTs, parameters marked I2 become signed 16-bit
 * integers and string parameters become BSTRs. The class has no fields, so whatever persists
 * between calls lives in the COM server and not in this wrapper. Events reach .NET handlers
 * through the Notify event, which is tied to the source interface named on the class.
 */
namespace MaxIm
{
    /// <summary>
    /// ComSourceInterfaces names the event source interface as a null-separated list ended by a
    /// double null. ClassInterface value 0 is ClassInterfaceType.None, so no class interface is
    /// generated and clients bind through IDocument and Document. TypeLibType value 2 is
    /// FCanCreate. Because of ComImport with this Guid, new DocumentClass() creates the COM object
    /// registered under that CLSID, and it throws a COMException when no such class is registered.
    /// </summary>
    [System.Runtime.InteropServices.ComSourceInterfaces("MaxIm._DocumentEvents\0\0")]
    [System.Runtime.InteropServices.ClassInterface((short)0)]
    [System.Runtime.InteropServices.Guid("B4955EC6-F7F2-11D2-AA9C-444553540000")]
    [System.Runtime.InteropServices.TypeLibType((short)2)]
    [System.Runtime.InteropServices.ComImport]
    public class DocumentClass : IDocument, Document, _DocumentEvents_Event
    {
        /// <summary>
        /// FilePath is an object marshalled as a VARIANT, so a string path travels as a BSTR inside
        /// it; which value types are accepted is decided by the server. The MethodImpl flags mark
        /// the body as supplied by the runtime, which routes the call to dispatch id 9 on the COM
        /// object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(9)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void OpenFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object FilePath);
        /// <summary>
        /// FileFormat and AutoStretch are required. SizeFormat and CompressionType are Optional, so
        /// a C# caller may leave them out and the runtime then passes Type.Missing, which the
        /// server receives as an absent argument rather than a value.
        /// </summary>
        [System.Runtime.InteropServices.DispId(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SaveFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object FilePath, ImageFormatType FileFormat, bool AutoStretch, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object SizeFormat, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object CompressionType);
        /// <summary>
        /// Takes no arguments and returns nothing, so any settings it depends on must already be
        /// held by the server object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(11)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Calibrate();
        /// <summary>
        /// Flip and Mirror, like Calibrate, carry no parameters, so the wrapper contributes nothing
        /// but the dispatch id.
        /// </summary>
        [System.Runtime.InteropServices.DispId(12)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Flip();
        [System.Runtime.InteropServices.DispId(13)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Mirror();
        /// <summary>
        /// Returns a bool from the server. Key and Value are both VARIANTs, so a boxed number keeps
        /// its numeric type: 300.0 arrives as a double, not as text.
        /// </summary>
        [System.Runtime.InteropServices.DispId(14)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool SetFITSKey([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Key, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Value);
        /// <summary>
        /// The return value is unpacked from a VARIANT, so the caller gets a boxed object whose
        /// runtime type (string, double, int and so on) depends on what the server returns. Check
        /// it with is or Convert before use.
        /// </summary>
        [System.Runtime.InteropServices.DispId(15)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object GetFITSKey([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Key);
        /// <summary>
        /// Type is an enum passed by its integer value and Amplitude is a 32-bit float. Nothing is
        /// range-checked on the managed side, so any limits are enforced only by the server.
        /// </summary>
        [System.Runtime.InteropServices.DispId(16)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void AddNoise(NoiseType Type, float Amplitude);
        /// <summary>
        /// Cutoff and Weight are required floats. MinPixel, MaxPixel, ShrinkPixels and FadePixels
        /// form a trailing group of optional VARIANTs, and the same group reappears in
        /// KernelFilter, UnsharpMask and AdjustSaturation. Positional calls can drop them only from
        /// the end; named arguments are needed to skip one in the middle.
        /// </summary>
        [System.Runtime.InteropServices.DispId(17)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void FFTFilter(FFTFilterType Type, float Cutoff, float Weight, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object MinPixel, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object MaxPixel, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ShrinkPixels, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object FadePixels);
        /// <summary>
        /// ThresholdOrKernelSize carries one of two meanings in a single VARIANT. The wrapper does
        /// not tie it to Type, so the caller must pass a value that fits the enum member chosen.
        /// </summary>
        [System.Runtime.InteropServices.DispId(18)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void KernelFilter(KernelFilterType Type, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ThresholdOrKernelSize, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object MinPixel, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object MaxPixel, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ShrinkPixels, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object FadePixels);
        /// <summary>
        /// Mixes required float and bool arguments with the same four optional VARIANTs as
        /// FFTFilter. GeoMeanMask is a plain bool, so it cannot be left out.
        /// </summary>
        [System.Runtime.InteropServices.DispId(19)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void UnsharpMask(LowpassFilterType Type, float MaskWeight, bool GeoMeanMask, float Cutoff, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object MinPixel, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object MaxPixel, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ShrinkPixels, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object FadePixels);
        /// <summary>
        /// AutoBgd and AutoMidLevel are int, not bool, so they pass as 32-bit integers. Bgd and
        /// MidLevel are required floats, so a value must be supplied for each even when an auto
        /// flag is set.
        /// </summary>
        [System.Runtime.InteropServices.DispId(20)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DDP(LowpassFilterType Type, int AutoBgd, int AutoMidLevel, float Bgd, float MidLevel, float Cutoff);
        [System.Runtime.InteropServices.DispId(21)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void FlattenBackground();
        /// <summary>
        /// Gamma is always required by the signature. Min and Max are optional VARIANTs, so an
        /// omitted bound reaches the server as missing, which differs from passing 0.
        /// </summary>
        [System.Runtime.InteropServices.DispId(22)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Stretch(StretchType Type, float Gamma, StretchOutputType OutputRange, StretchInputType InputRange, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Min, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Max);
        /// <summary>
        /// All four values are marshalled as I2, signed 16-bit, so each must lie in -32768..32767.
        /// A width of 40000 cannot be held in a short, and the unchecked cast (short)40000 yields
        /// -25536 before the server ever sees it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(23)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Crop([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)] short XOffset, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)] short YOffset, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)] short Width, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)] short Height);
        /// <summary>
        /// RotateLeft and RotateRight take no angle. Rotate, at dispatch id 59, accepts an
        /// arbitrary float angle instead.
        /// </summary>
        [System.Runtime.InteropServices.DispId(24)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RotateLeft();
        [System.Runtime.InteropServices.DispId(25)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RotateRight();
        /// <summary>
        /// MapName is a required VARIANT, and Noise is a float passed through unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispId(26)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RemoveBadPixels([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object MapName, float Noise);
        [System.Runtime.InteropServices.DispId(27)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MakePixelsSquare();
        /// <summary>
        /// CurveName is optional. Whether it is needed for a given Curve value is left to the
        /// server, since the wrapper accepts it missing in every case.
        /// </summary>
        [System.Runtime.InteropServices.DispId(28)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void HistogramSpec(HistogramType Curve, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object CurveName);
        /// <summary>
        /// Returns void, so no new document reference comes back to the caller from this call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(29)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SplitTricolor();
        [System.Runtime.InteropServices.DispId(30)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ConvertToMono();
        /// <summary>
        /// Scheme is a VARIANT while Cycles is I2, so a cycle count above 32767 cannot be passed.
        /// </summary>
        [System.Runtime.InteropServices.DispId(31)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PseudoColor([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Scheme, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)] short Cycles, bool ReverseMap, ColorMapType MapType);
        /// <summary>
        /// Saturation is the only required value. The four optional pixel arguments behave as they
        /// do in FFTFilter.
        /// </summary>
        [System.Runtime.InteropServices.DispId(32)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void AdjustSaturation(float Saturation, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object MinPixel, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object MaxPixel, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ShrinkPixels, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object FadePixels);
        [System.Runtime.InteropServices.DispId(33)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ColorSmooth(LowpassFilterType Type, float Weight, float Cutoff);
        /// <summary>
        /// XOffset and YOffset are bools here, unlike the short offsets of Crop. The three
        /// background levels are optional and independent, so passing only BgdR leaves BgdG and
        /// BgdB missing.
        /// </summary>
        [System.Runtime.InteropServices.DispId(34)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ConvertColor(ColorCameraType CameraType, float ScaleR, float ScaleG, float ScaleB, bool XOffset, bool YOffset, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object BgdR, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object BgdG, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object BgdB);
        /// <summary>
        /// Three required scale factors pair with three optional background VARIANTs, one per
        /// channel in R, G, B order.
        /// </summary>
        [System.Runtime.InteropServices.DispId(35)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ColorBalance(float RScaling, float GScaling, float BScaling, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object RBackgndLevel, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object GBackgndLevel, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object BBackgndLevel);
        /// <summary>
        /// Images is an optional VARIANT. An object[] passed here is marshalled as a SAFEARRAY of
        /// VARIANTs, and each Document wrapper inside it becomes a COM interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispId(36)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void AlignImages(AlignType Mode, bool Bicubic, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Images);
        /// <summary>
        /// Takes the same Mode, Bicubic and Images as AlignImages, with Output and Normalize
        /// inserted before Images, so those two must always be given.
        /// </summary>
        [System.Runtime.InteropServices.DispId(37)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CombineImages(AlignType Mode, bool Bicubic, CombineType Output, bool Normalize, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Images);
        /// <summary>
        /// A required FilePath VARIANT comes first, in place of the optional Images that
        /// CombineImages takes last.
        /// </summary>
        [System.Runtime.InteropServices.DispId(38)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CombineFiles([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object FilePath, AlignType Mode, bool Bicubic, CombineType Output, bool Normalize);
        /// <summary>
        /// RDoc, GDoc and BDoc are required VARIANTs. LDoc, LWeight and ColorSpace are optional and
        /// trailing, so setting only ColorSpace needs a named argument.
        /// </summary>
        [System.Runtime.InteropServices.DispId(39)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CombineColor(CombineColorType Method, bool BgdAutoEqualize, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object RDoc, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object GDoc, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object BDoc, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object LDoc, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object LWeight, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ColorSpace);
        /// <summary>
        /// Value is a 32-bit float, so large integers lose precision: 16777217 is stored as
        /// 16777216.
        /// </summary>
        [System.Runtime.InteropServices.DispId(40)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void AddConstant(float Value);
        /// <summary>
        /// Takes the same single float as AddConstant. The wrapper does not screen zero or negative
        /// values.
        /// </summary>
        [System.Runtime.InteropServices.DispId(41)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ScaleConstant(float Value);
        /// <summary>
        /// Image is a VARIANT, so the operand may be a Document wrapper or any other value the
        /// server accepts. Subtract, Multiply and Divide share this single-operand shape.
        /// </summary>
        [System.Runtime.InteropServices.DispId(42)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Add([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Image);
        [System.Runtime.InteropServices.DispId(43)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Subtract([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Image);
        [System.Runtime.InteropServices.DispId(44)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Multiply([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Image);
        [System.Runtime.InteropServices.DispId(45)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Divide([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Image);
        /// <summary>
        /// Dispatch ids jump from 45 to 50 here. Each id must match the server's type library,
        /// because renumbering one would route the call to a different server member.
        /// </summary>
        [System.Runtime.InteropServices.DispId(50)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RankFilter([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)] short Radius, float Weight);
        /// <summary>
        /// NewWidth and NewHeight are I2, so the largest size they can express is 32767 by 32767.
        /// </summary>
        [System.Runtime.InteropServices.DispId(58)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Resize([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)] short NewWidth, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)] short NewHeight);
        /// <summary>
        /// Angle is a float. Its unit and sign convention belong to the server, because the wrapper
        /// passes it through unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispId(59)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Rotate(float Angle, bool Bicubic);
        /// <summary>
        /// Takes no size argument. Once a dimension passes 32767, it can no longer be given in full
        /// to Crop or Resize, whose sizes are shorts.
        /// </summary>
        [System.Runtime.InteropServices.DispId(60)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DoubleSize();
        /// <summary>
        /// Radius is I2 and Contrast a float, the same shape as the Radius and Weight of
        /// RankFilter.
        /// </summary>
        [System.Runtime.InteropServices.DispId(61)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void LocalAdaptiveFilter([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)] short Radius, float Contrast);
        [System.Runtime.InteropServices.DispId(62)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RemoveGradient();
        /// <summary>
        /// Returns nothing, so whatever is copied is not handed back to the caller through this
        /// call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(63)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Copy();
        /// <summary>
        /// XCenter and YCenter are required VARIANTs, so a center may be passed as an int or a
        /// double without a cast.
        /// </summary>
        [System.Runtime.InteropServices.DispId(67)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RotationalGradient(RotationalGradientType Type, float Angle, bool Bicubic, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object XCenter, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object YCenter);
        /// <summary>
        /// Returns the server's bool result. The wrapper keeps no state to change, so repeated
        /// calls each go to the server.
        /// </summary>
        [System.Runtime.InteropServices.DispId(68)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool BringToTop();
        /// <summary>
        /// Returns a bool from the server. Closing does not release this wrapper, which keeps its
        /// COM reference until Marshal.ReleaseComObject or garbage collection frees it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(69)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool Close();
        /// <summary>
        /// X and Y are plain shorts with no MarshalAs, which still marshal as 16-bit integers. The
        /// result is a VARIANT unpacked to an object whose type must be checked; a SAFEARRAY of
        /// VARIANTs arrives as object[].
        /// </summary>
        [System.Runtime.InteropServices.DispId(70)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object CalcInformation(short X, short Y, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Rings);
        /// <summary>
        /// (X0, Y0) and (X1, Y1) are two corners passed as shorts. Plane is optional, and the
        /// result is a boxed VARIANT handled the same way as the one from CalcInformation.
        /// </summary>
        [System.Runtime.InteropServices.DispId(71)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object CalcAreaInfo(short X0, short Y0, short X1, short Y1, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Plane);
        /// <summary>
        /// Takes a single float level, passed unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispId(72)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RemoveBloom(float SaturationLevel);
        /// <summary>
        /// The return is marshalled as an interface, so the caller gets a separate runtime callable
        /// wrapper typed as Document. It holds its own COM reference and is released independently
        /// of this one.
        /// </summary>
        [System.Runtime.InteropServices.DispId(73)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Document Duplicate();
        /// <summary>
        /// Factor is I2. The wrapper does not reject zero or negative factors, so those reach the
        /// server as given.
        /// </summary>
        [System.Runtime.InteropServices.DispId(74)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Bin([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)] short Factor);
        [System.Runtime.InteropServices.DispId(75)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void HalfSize();
        /// <summary>
        /// OddField selects one of two fields with a single bool.
        /// </summary>
        [System.Runtime.InteropServices.DispId(76)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Deinterlace(bool OddField);
        /// <summary>
        /// Unlike the VARIANT text arguments elsewhere, CurveName is a string marshalled directly
        /// as a BSTR, and null is sent as a null BSTR. Bits is a plain short.
        /// </summary>
        [System.Runtime.InteropServices.DispId(77)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Curve([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string CurveName, CurveType Type, short Bits);
        /// <summary>
        /// All four arguments are required VARIANTs. Leaving one unset is possible only by passing
        /// Type.Missing explicitly.
        /// </summary>
        [System.Runtime.InteropServices.DispId(80)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetNoise([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ElectronsPerADU, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Background, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object BlackLevelOffset, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Uniform);
        /// <summary>
        /// RadiusOrX holds either meaning in one VARIANT, and Y is required by the signature, so
        /// some value must be passed even when only a radius is meant.
        /// </summary>
        [System.Runtime.InteropServices.DispId(81)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetPSF(PSFType Type, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object RadiusOrX, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Y);
        /// <summary>
        /// Operation is an enum. This wrapper records nothing from earlier SetNoise or SetPSF
        /// calls, so any dependency on them lives in the server.
        /// </summary>
        [System.Runtime.InteropServices.DispId(82)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Deconvolve(DeconvOperation Operation);
        /// <summary>
        /// Eight optional, untyped VARIANTs. The wrapper gives them no meaning and no required
        /// count, so both are set entirely by the server.
        /// </summary>
        [System.Runtime.InteropServices.DispId(84)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void StarryNightCommand([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Arg1, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Arg2, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Arg3, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Arg4, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Arg5, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Arg6, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Arg7, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Arg8);
        /// <summary>
        /// All four arguments are optional, so the method can be called with none. YPixScale comes
        /// before XPixScale in parameter order, so positional calls must follow that order.
        /// </summary>
        [System.Runtime.InteropServices.DispId(90)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PinPointSolve([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object RA, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Dec, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object YPixScale, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object XPixScale);
        [System.Runtime.InteropServices.DispId(91)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PinPointStop();
        /// <summary>
        /// Plane is I2, an index whose valid range is defined by the server.
        /// </summary>
        [System.Runtime.InteropServices.DispId(92)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ExtractBayerPlane([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I2)] short Plane);
        /// <summary>
        /// Takes a single VARIANT operand, like Add. MaxPixels below has the same shape.
        /// </summary>
        [System.Runtime.InteropServices.DispId(93)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MinPixels([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Image);
        [System.Runtime.InteropServices.DispId(94)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void MaxPixels([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Image);
        /// <summary>
        /// Both arguments are floats passed unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispId(97)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RemoveBackgroundColor(float Threshold, float Feather);
        /// <summary>
        /// ScaleFactors is a single VARIANT, so several factors go in as an array: new object[] {
        /// 1.0, 0.5 } becomes a SAFEARRAY of two VARIANT doubles. Residual is a float.
        /// </summary>
        [System.Runtime.InteropServices.DispId(99)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void WaveletFilter(WaveletFilterType Type, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ScaleFactors, float Residual);
        /// <summary>
        /// No dispatch id is documented for DisplayName, so none is given.
        /// </summary>
        public virtual extern string DisplayName
        {
            // The getter receives a BSTR, which the runtime converts to a .NET string and frees.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            // The setter converts the assigned string to a BSTR, and assigning null sends a null
            // BSTR.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Adding the first handler makes the runtime connect to the server's connection point for
        /// _DocumentEvents, and removing the last handler disconnects it. The event accessors are
        /// runtime-supplied, like the methods.
        /// </summary>
        [method: System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern event _DocumentEvents_NotifyEventHandler Notify;
    }
}
