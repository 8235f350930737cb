/*
 * Declares the camera object of the MaxIm COM model as an imported class: the runtime supplies
 * every method and accessor body and forwards each call to the running COM object, with the DispId
 * above a method naming its dispatch number. A client sets LinkEnabled first, then drives work
 * through Expose, the Guider methods or StartSequence, follows progress through ImageReady,
 * CameraStatus or the Notify event, and takes the result from Document or writes it with
 * SaveImage. Cooling, binning and the filter wheel are plain properties on the same object.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MaxIm;

/// <summary>
/// With FCanCreate and the Guid, new CCDCameraClass() creates the COM class registered under that
/// id; no class interface is generated, so callers use ICCDCamera or CCDCamera.
/// </summary>
[TypeLibType(TypeLibTypeFlags.FCanCreate)]
[ClassInterface(ClassInterfaceType.None)]
[ComSourceInterfaces("MaxIm._CameraEvents\0\0")]
[Guid("26819E05-F8BA-11D2-AA9C-444553540000")]
[ComImport]
public class CCDCameraClass : ICCDCamera, CCDCamera, _CameraEvents_Event
{
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(36)]
	public virtual extern void Quit();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(37)]
	public virtual extern void SetFullFrame();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(38)]
	public virtual extern void AbortExposure();

	/// <summary>
	/// FilePath is a VARIANT, so a string path is wrapped on the way in; the bool is whatever the
	/// COM method returns.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(39)]
	public virtual extern bool SaveImage([MarshalAs(UnmanagedType.Struct)] [In] object FilePath);

	/// <summary>
	/// Filter is an optional VARIANT and may be omitted; Duration and Light are passed by value as
	/// double and short.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(40)]
	public virtual extern bool Expose([In] double Duration, [In] short Light, [MarshalAs(UnmanagedType.Struct)] [Optional] [In] object Filter);

	/// <summary>
	/// Here DispId comes before MethodImpl; the order of attributes has no effect.
	/// </summary>
	[DispId(41)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	public virtual extern bool GuiderExpose([In] double Duration);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(42)]
	public virtual extern bool GuiderCalibrate([In] double Duration);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(43)]
	public virtual extern bool GuiderTrack([In] double Duration);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(44)]
	public virtual extern bool GuiderStop();

	/// <summary>
	/// X and Y are whole numbers (short) here, while GuiderMoveStar below takes doubles.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(45)]
	public virtual extern void GuiderSetStarPosition([In] short X, [In] short Y);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(46)]
	public virtual extern bool GuiderMoveStar([In] double X, [In] double Y);

	/// <summary>
	/// Key and Value are both VARIANTs, so string or numeric values go through the same parameters.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(47)]
	public virtual extern bool SetFITSKey([MarshalAs(UnmanagedType.Struct)] [In] object Key, [MarshalAs(UnmanagedType.Struct)] [In] object Value);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(48)]
	public virtual extern void Calibrate();

	[DispId(49)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	public virtual extern void StartDownload();

	[DispId(53)]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	public virtual extern void ShowWindow([In] bool Show);

	/// <summary>
	/// Duration is a float here, while the other guider calls take a double; Direction takes a
	/// GuiderDirectionType value.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(74)]
	public virtual extern bool GuiderMove([In] GuiderDirectionType Direction, [In] float Duration);

	/// <summary>
	/// SequenceFile is an optional VARIANT; the call returns no result.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(77)]
	public virtual extern void StartSequence([MarshalAs(UnmanagedType.Struct)] [Optional] [In] object SequenceFile);

	/// <summary>
	/// Paired by name with RestoreCachedExposureSettings (DispId 125); neither takes arguments.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(124)]
	public virtual extern void CacheCurrentExposureSettings();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	[DispId(125)]
	public virtual extern void RestoreCachedExposureSettings();

	/// <summary>
	/// MaxIm DL's documentation gives no dispatch ids for the properties below, so they carry none.
	/// True links MaxIm DL to the camera; the other camera members need the link.
	/// </summary>
	public virtual extern bool LinkEnabled
	{
		// Each accessor carries its own MethodImpl, since the runtime supplies get and set as
		// separate calls.
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		get;
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		set;
	}

	/// <summary>
	/// A VARIANT holding an array of strings, one per filter wheel position, in slot order.
	/// </summary>
	public virtual extern object FilterNames
	{
		// The VARIANT comes back typed as object, so callers cast it to an array before indexing
		// it with Filter.
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		get;
	}

	/// <summary>
	/// The filter wheel position, counted from 0 in FilterNames' order.
	/// </summary>
	public virtual extern short Filter
	{
		// Example: with FilterNames holding three names, the valid positions are 0, 1 and 2.
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		get;
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		set;
	}

	/// <summary>
	/// Binning factor on X; read XYBinning before deciding whether BinY needs its own set.
	/// </summary>
	public virtual extern short BinX
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		get;
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		set;
	}

	public virtual extern short BinY
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		get;
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		set;
	}

	/// <summary>
	/// True when the camera bins X and Y independently, so BinY must be set on its own.
	/// </summary>
	public virtual extern bool XYBinning
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		get;
	}

	/// <summary>
	/// False from Expose until the frame has been read out.
	/// </summary>
	public virtual extern bool ImageReady
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		get;
	}

	/// <summary>
	/// The document of the last frame read out.
	/// </summary>
	public virtual extern Document Document
	{
		// Marshaled as a COM interface pointer and handed back typed as Document.
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		get;
	}

	public virtual extern bool CoolerOn
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		get;
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		set;
	}

	/// <summary>
	/// Degrees Celsius.
	/// </summary>
	public virtual extern double TemperatureSetpoint
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		get;
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		set;
	}

	/// <summary>
	/// The sensor temperature in degrees Celsius.
	/// </summary>
	public virtual extern double Temperature
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		get;
	}

	/// <summary>
	/// Percent of the cooler's full power.
	/// </summary>
	public virtual extern double CoolerPower
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		get;
	}

	/// <summary>
	/// Read-only; values come from CameraStatusCode, for example 2 is csIdle and 3 is csExposing.
	/// </summary>
	public virtual extern CameraStatusCode CameraStatus
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		get;
	}

	/// <summary>
	/// Handlers receive a single short event code for each raised event.
	/// </summary>
	[method: MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	public virtual extern event _CameraEvents_NotifyEventHandler Notify;
}
