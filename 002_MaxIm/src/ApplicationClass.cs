/*
 * Declares the application object of the MaxIm COM model as an imported class whose method bodies
 * the runtime supplies, forwarding each call to the running COM object under the DispId shown
 * above it. It gathers calibration setup through the Cal methods and CreateCalibrationGroups,
 * window and image display (tiling, comparing, blinking), color coefficients, autofocus and
 * logging, plus a Notify event for application-wide codes. Object parameters travel as VARIANTs
 * and string parameters as BSTRs.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MaxIm;

/// <summary>
/// new ApplicationClass() creates the COM class registered under this Guid, which FCanCreate
/// allows; no class interface is generated, so callers work through IApplication or Application.
/// </summary>
[TypeLibType(TypeLibTypeFlags.FCanCreate)]
[ClassInterface(ClassInterfaceType.None)]
[ComSourceInterfaces("MaxIm._ApplicEvents\0\0")]
[Guid("3BEEE75E-CEE3-11D3-8D21-006067661CE9")]
[ComImport]
public class ApplicationClass : IApplication, Application, _ApplicEvents_Event
{
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(13)]
	public virtual extern void CalClear();

	/// <summary>
	/// FilePath is a VARIANT, so a string path is wrapped on the way in, as for CalAddDark and
	/// CalAddFlat; each returns the bool the COM method gives back.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(14)]
	public virtual extern bool CalAddBias([MarshalAs(UnmanagedType.Struct)] [In] object FilePath);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(15)]
	public virtual extern bool CalAddDark([MarshalAs(UnmanagedType.Struct)] [In] object FilePath);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(16)]
	public virtual extern bool CalAddFlat([MarshalAs(UnmanagedType.Struct)] [In] object FilePath);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(17)]
	public virtual extern bool CalSet();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(18)]
	public virtual extern void TileHorizontal();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(19)]
	public virtual extern void TileVertical();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(20)]
	public virtual extern void CompareImages([MarshalAs(UnmanagedType.Struct)] [In] object LeftImage, [MarshalAs(UnmanagedType.Struct)] [In] object RightImage);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(21)]
	public virtual extern void SetRGBCoeffs([In] float RR, [In] float GG, [In] float BB);

	/// <summary>
	/// Nine floats in C, M and Y groups, each giving its R, G and B factor in that order, as the
	/// parameter names run.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(22)]
	public virtual extern void SetCMYCoeffs([In] float CR, [In] float CG, [In] float CB, [In] float MR, [In] float MG, [In] float MB, [In] float YR, [In] float YG, [In] float YB);

	/// <summary>
	/// Only Interval is required; Images and StartStop are optional VARIANTs and may be left out.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(23)]
	public virtual extern void Blink([In] int Interval, [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Images, [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object StartStop);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(28)]
	public virtual extern void Autofocus([MarshalAs(UnmanagedType.Struct)] [In] object ExposureDuration);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(32)]
	public virtual extern void CloseAll();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(35)]
	public virtual extern void LogMessage([MarshalAs(UnmanagedType.BStr)] [In] string Text, [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object MessageType);

	/// <summary>
	/// FilePaths is one BSTR, not an array; CombineMethod and DarkScaling take CombineType and
	/// DarkFrameScalingType values, for example mxMedianCombine is 2 and dfsAutoScale is 1.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(37)]
	public virtual extern int CreateCalibrationGroups([MarshalAs(UnmanagedType.BStr)] [In] string FilePaths, [In] CombineType CombineMethod, [In] DarkFrameScalingType DarkScaling, [In] bool Boxcar);

	[method: MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	public virtual extern event _ApplicEvents_NotifyEventHandler Notify;
}
