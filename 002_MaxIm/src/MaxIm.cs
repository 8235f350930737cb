/*
 * Declares the types .NET code needs to drive a camera-control and image-processing COM server:
 * enumerations whose numeric values are exchanged with the server, a creatable class standing for
 * a collection of documents, and IDispatch interfaces for the application and the camera. No
 * member has a managed body. Each extern method or accessor is carried out by the runtime, which
 * forwards the call to the underlying COM object, and the DispId picks the member on the server
 * side. Arguments cross as VARIANTs, BSTRs, shorts, floats and doubles as marked, so changing a
 * type, a value or an id breaks the binding without any compile error.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MaxIm
{
    /// <summary>
    /// Values begin at 0x40 instead of 0, so deNew is 64 and deSave is 67; code comparing raw
    /// integers from the server must use these numbers, not positions.
    /// </summary>
    [Guid("2C16573C-20B5-4D25-94D9-C15F8AC48875")]
    public enum DocumentEventCode
    {
        deNew = 0x40,
        deOpen = 0x41,
        deClose = 0x42,
        deSave = 0x43
    }

    /// <summary>
    /// No explicit values, so mxHighPassFF is 0 and mxLowPassFF is 1; reordering them would swap
    /// the filter the server applies.
    /// </summary>
    [Guid("00023A16-BCBE-4CA3-859B-62CDF58872C8")]
    public enum FFTFilterType
    {
        mxHighPassFF,
        mxLowPassFF
    }

    /// <summary>
    /// Each member's number is its position counted from 0, so gvASCOMDirect is 4 and
    /// gvShoestringGPUSB is 16; a new member must go at the end, or every later value shifts and
    /// the server reads a different guide output.
    /// </summary>
    [Guid("EEE58C85-4870-4EED-8D21-7E64BC88B04C")]
    public enum GuideViaType
    {
        gvGuiderRelays,
        gvMainCameraRelays,
        gvTelescopePulseGuide,
        gvTelescopeMicroGuide,
        gvASCOMDirect,
        gvLPT378,
        gvLPT278,
        gvLPT3BC,
        gvSXSerial,
        gvMtStromlo,
        gvCookbook,
        gvLX200Protocol,
        gvAstroHubDirect,
        gvShoestring378,
        gvShoestring278,
        gvShoestring3BC,
        gvShoestringGPUSB
    }

    /// <summary>
    /// Implicitly numbered in listed order, from gcsNeverRun = 0 to gcsFailed = 3.
    /// </summary>
    [Guid("07B77FC8-B4DD-4742-8297-7C7094C63F20")]
    public enum GuiderCalStateType
    {
        gcsNeverRun,
        gcsRunning,
        gcsComplete,
        gcsFailed
    }

    /// <summary>
    /// Names one direction for GuiderMove, numbered 0 to 3; unlike GuiderOutputEnableType these are
    /// not bits and cannot be combined.
    /// </summary>
    [Guid("9485E90D-8812-474A-9484-3B98B41A0CD5")]
    public enum GuiderDirectionType
    {
        gdPlusX,
        gdMinusX,
        gdPlusY,
        gdMinusY
    }

    /// <summary>
    /// Each member is a distinct bit, so several outputs can be ORed into one value without
    /// ambiguity: goPlusX | goPlusY is 5, all four together is 15, and each output is recovered by
    /// masking.
    /// </summary>
    [Guid("6A2050DB-C81F-4584-8DA9-7EAB8BE67066")]
    public enum GuiderOutputEnableType
    {
        goPlusX = 1,
        goMinusX = 2,
        goPlusY = 4,
        goMinusY = 8
    }

    /// <summary>
    /// Numbered 0 to 6 in listed order, so mxUserDefinedHS is 6; order matters for the same reason
    /// as the other enums.
    /// </summary>
    [Guid("3262589A-55EE-496F-B502-FF2D554B81B2")]
    public enum HistogramType
    {
        mxUniformHS,
        mxExponentialHS,
        mxLogNormalHS,
        mxGaussianHS,
        mxRayleighHS,
        mxStraightLineHS,
        mxUserDefinedHS
    }

    /// <summary>
    /// ComImport with ClassInterface None gives the class no interface of its own, so callers reach
    /// the object through IDocuments or Documents; the Guid is the class id, and with FCanCreate,
    /// new DocumentsClass() asks COM to create that class.
    /// </summary>
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("6995C965-5416-11D4-9131-0060676644C1")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class DocumentsClass : IDocuments, Documents
    {
        /// <summary>
        /// Index is passed as a VARIANT, so any boxed value reaches the server unconverted; the
        /// result is an IDispatch pointer wrapped as object, which the caller casts to the
        /// interface it expects.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern object Item([MarshalAs(UnmanagedType.Struct)] object Index);

        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int Count();

        /// <summary>
        /// Returns the enumerator as a bare IUnknown rather than a typed interface, so callers cast
        /// it to the enumeration interface they use before iterating.
        /// </summary>
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern object _NewEnum();
    }

    /// <summary>
    /// A late-bound dispinterface: every call goes through IDispatch::Invoke with the member's
    /// DispId, so the ids, not the declaration order, must match the server; they run from 13 to 37
    /// with gaps.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("3BEEE75D-CEE3-11D3-8D21-006067661CE9")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IApplication
    {
        [DispId(13)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void CalClear();

        /// <summary>
        /// FilePath is a VARIANT rather than a BSTR, so the value is boxed and passed as is;
        /// CalAddDark and CalAddFlat take it the same way.
        /// </summary>
        [DispId(14)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool CalAddBias([MarshalAs(UnmanagedType.Struct)] object FilePath);

        [DispId(15)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool CalAddDark([MarshalAs(UnmanagedType.Struct)] object FilePath);

        [DispId(16)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool CalAddFlat([MarshalAs(UnmanagedType.Struct)] object FilePath);

        [DispId(17)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool CalSet();

        [DispId(18)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void TileHorizontal();

        [DispId(19)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void TileVertical();

        [DispId(20)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void CompareImages([MarshalAs(UnmanagedType.Struct)] object LeftImage, [MarshalAs(UnmanagedType.Struct)] object RightImage);

        /// <summary>
        /// Three single-precision floats, so a double coefficient such as 0.299 is narrowed to the
        /// nearest float before it reaches the server.
        /// </summary>
        [DispId(21)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetRGBCoeffs(float RR, float GG, float BB);

        /// <summary>
        /// Nine floats in row order: CR, CG, CB first, then MR, MG, MB, then YR, YG, YB; since all
        /// share one type, swapped arguments compile and silently mix channels.
        /// </summary>
        [DispId(22)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetCMYCoeffs(float CR, float CG, float CB, float MR, float MG, float MB, float YR, float YG, float YB);

        /// <summary>
        /// Interval is a 32-bit int; Images and StartStop are optional VARIANTs, and a C# caller
        /// that omits them passes Type.Missing, which the server sees as a missing argument.
        /// </summary>
        [DispId(23)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Blink(int Interval, [Optional][MarshalAs(UnmanagedType.Struct)] object Images, [Optional][MarshalAs(UnmanagedType.Struct)] object StartStop);

        [DispId(28)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Autofocus([MarshalAs(UnmanagedType.Struct)] object ExposureDuration);

        [DispId(32)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void CloseAll();

        /// <summary>
        /// Text crosses as a BSTR; MessageType is an optional VARIANT that can be left out in the
        /// same way as Blink's.
        /// </summary>
        [DispId(35)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void LogMessage([MarshalAs(UnmanagedType.BStr)] string Text, [Optional][MarshalAs(UnmanagedType.Struct)] object MessageType);

        /// <summary>
        /// FilePaths is one BSTR, not an array, so several paths must be packed into a single
        /// string in whatever form the server parses; the int result is handed back unchanged.
        /// </summary>
        [DispId(37)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int CreateCalibrationGroups([MarshalAs(UnmanagedType.BStr)] string FilePaths, CombineType CombineMethod, DarkFrameScalingType DarkScaling, bool Boxcar);
    }

    /// <summary>
    /// Also a dispinterface, so each DispId must match the server; the methods use ids from 36 to
    /// 125 with gaps.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("26819E04-F8BA-11D2-AA9C-444553540000")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ICCDCamera
    {
        [DispId(36)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Quit();

        [DispId(37)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetFullFrame();

        [DispId(38)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void AbortExposure();

        [DispId(39)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SaveImage([MarshalAs(UnmanagedType.Struct)] object FilePath);

        /// <summary>
        /// Light is a 16-bit short rather than a bool, and Filter is an optional VARIANT; leaving
        /// Filter out passes Type.Missing.
        /// </summary>
        [DispId(40)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool Expose(double Duration, short Light, [Optional][MarshalAs(UnmanagedType.Struct)] object Filter);

        [DispId(41)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GuiderExpose(double Duration);

        [DispId(42)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GuiderCalibrate(double Duration);

        [DispId(43)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GuiderTrack(double Duration);

        [DispId(44)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GuiderStop();

        /// <summary>
        /// Takes whole-pixel shorts, while GuiderMoveStar takes doubles, so a fractional position
        /// such as 12.5 fits only GuiderMoveStar's signature.
        /// </summary>
        [DispId(45)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void GuiderSetStarPosition(short X, short Y);

        [DispId(46)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GuiderMoveStar(double X, double Y);

        [DispId(47)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetFITSKey([MarshalAs(UnmanagedType.Struct)] object Key, [MarshalAs(UnmanagedType.Struct)] object Value);

        [DispId(48)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Calibrate();

        [DispId(49)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void StartDownload();

        [DispId(53)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ShowWindow(bool Show);

        /// <summary>
        /// Direction is a single GuiderDirectionType value and Duration a float, for example
        /// gdMinusY (3) with 0.5f.
        /// </summary>
        [DispId(74)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GuiderMove(GuiderDirectionType Direction, float Duration);

        /// <summary>
        /// SequenceFile is optional; omitting it passes Type.Missing to the server.
        /// </summary>
        [DispId(77)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void StartSequence([Optional][MarshalAs(UnmanagedType.Struct)] object SequenceFile);

        /// <summary>
        /// Neither this method nor RestoreCachedExposureSettings takes arguments, so whatever is
        /// cached is held by the server object, not by this interface.
        /// </summary>
        [DispId(124)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void CacheCurrentExposureSettings();

        [DispId(125)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RestoreCachedExposureSettings();

        /// <summary>
        /// MaxIm DL's documentation gives no dispatch ids for the properties below, so they carry
        /// none. True links MaxIm DL to the camera; the other camera members need the link.
        /// </summary>
        bool LinkEnabled
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// A VARIANT holding an array of strings, one per filter wheel position, in slot order.
        /// </summary>
        object FilterNames
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        /// <summary>
        /// The filter wheel position, counted from 0 in FilterNames' order.
        /// </summary>
        short Filter
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// The X binning factor as a 16-bit short; every read and write is a call to the COM
        /// object, as no managed field backs it.
        /// </summary>
        short BinX
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            set;
        }

        short BinY
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// True when the camera bins X and Y independently, so BinY must be set on its own.
        /// </summary>
        bool XYBinning
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// False from Expose until the frame has been read out.
        /// </summary>
        bool ImageReady
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The document of the last frame read out.
        /// </summary>
        Document Document
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Getter and setter are separate extern accessors, so reading and writing each make their
        /// own call to the server.
        /// </summary>
        bool CoolerOn
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Degrees Celsius.
        /// </summary>
        double TemperatureSetpoint
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// The sensor temperature in degrees Celsius.
        /// </summary>
        double Temperature
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Percent of the cooler's full power.
        /// </summary>
        double CoolerPower
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only here; the CameraStatusCode value comes from the server on every read.
        /// </summary>
        CameraStatusCode CameraStatus
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            get;
        }
    }
}
