// Stand-in for MaxIm DL and the camera it drives: the COM object the program makes by ProgID
// "MaxIm.CCDCamera" (Microsoft.VisualBasic.Interaction.CreateObject) and uses as MaxIm.CCDCamera.
// Under Mono, CreateObject makes the class of a loaded assembly whose [ProgId] fits, so this class
// answers there. It simulates a 1024 x 768 sensor of 9 um pixels behind a 1000 mm focal length, a
// seven-slot filter wheel (L, R, G, B, H, O, S), binning, a cooler that pulls the sensor toward its
// set point at 1 degree C a second, and exposures that take their duration on the wall clock. Each
// frame read out becomes a Document whose FITS keys SaveImage writes as a real FITS file.
// Members the program never calls throw NotImplementedException.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using MaxIm;

namespace Stubs;

[ComVisible(true)]
[ProgId("MaxIm.CCDCamera")]
public class MaxImCamera : CCDCamera
{
	const int SensorWidth = 1024;
	const int SensorHeight = 768;
	const double PixelSize = 9.0; // um, unbinned
	const double FocalLength = 1000.0; // mm
	const double Ambient = 15.0; // degrees C
	const double MaxCooling = 40.0; // the cooler holds at most this far below ambient
	const double CoolingRate = 1.0; // degrees C a second

	static readonly string[] Wheel = { "L", "R", "G", "B", "H", "O", "S" };
	// Sky background in ADU a second per unbinned pixel, slot by slot; narrowband lets through less.
	static readonly double[] SkyRate = { 20, 8, 8, 8, 2, 2, 2 };

	bool linked;
	short filter;
	short binX = 1;
	short binY = 1;

	bool coolerOn;
	double setpoint = Ambient;
	double tempFrom = Ambient;
	DateTime tempSince = DateTime.UtcNow;

	bool exposing;
	bool ready;
	DateTime exposureStart;
	double exposureDuration;
	short exposureLight;
	short exposureFilter;
	short exposureBinX;
	short exposureBinY;
	FitsDocument document;
	int frames;

	public bool LinkEnabled
	{
		get => linked;
		set
		{
			linked = value;
			if (!linked) exposing = false;
		}
	}

	public object FilterNames => Wheel.Clone();

	public short Filter
	{
		get => filter;
		set
		{
			if (value < 0 || value >= Wheel.Length) throw new ArgumentOutOfRangeException(nameof(Filter), value, "MaxIm stand-in: no such filter slot");
			filter = value;
		}
	}

	public short BinX { get => binX; set => binX = value; }

	public short BinY { get => binY; set => binY = value; }

	public bool XYBinning => true;

	public bool ImageReady
	{
		get
		{
			Poll();
			return ready;
		}
	}

	/// <summary>The document of the last frame read out; null before the first.</summary>
	public Document Document
	{
		get
		{
			Poll();
			return document?.Face;
		}
	}

	public bool CoolerOn
	{
		get => coolerOn;
		set
		{
			Rebase();
			coolerOn = value;
		}
	}

	public double TemperatureSetpoint
	{
		get => setpoint;
		set
		{
			Rebase();
			setpoint = value;
		}
	}

	/// <summary>Moves from the temperature at the last change toward the target at CoolingRate.</summary>
	public double Temperature
	{
		get
		{
			double target = coolerOn ? Math.Max(Math.Min(setpoint, Ambient), Ambient - MaxCooling) : Ambient;
			double step = CoolingRate * (DateTime.UtcNow - tempSince).TotalSeconds;
			double gap = target - tempFrom;
			return Math.Abs(gap) <= step ? target : tempFrom + Math.Sign(gap) * step;
		}
	}

	/// <summary>Percent: the share of the cooler's full reach below ambient that is held now.</summary>
	public double CoolerPower => coolerOn ? Math.Max(0, Math.Min(100, (Ambient - Temperature) / MaxCooling * 100)) : 0;

	public CameraStatusCode CameraStatus
	{
		get
		{
			if (!linked) return CameraStatusCode.csNoCamera;
			Poll();
			return exposing ? CameraStatusCode.csExposing : CameraStatusCode.csIdle;
		}
	}

	/// <summary>Light is 1 for a light frame, 0 for a dark; Filter, when given, moves the wheel first.</summary>
	public bool Expose(double Duration, short Light, object Filter)
	{
		if (!linked) throw new InvalidOperationException("MaxIm stand-in: camera not linked");
		if (Filter != null && !(Filter is Missing)) this.Filter = Convert.ToInt16(Filter);
		exposureStart = DateTime.UtcNow;
		exposureDuration = Duration;
		exposureLight = Light;
		exposureFilter = filter;
		exposureBinX = binX;
		exposureBinY = binY;
		exposing = true;
		ready = false;
		return true;
	}

	public void AbortExposure()
	{
		exposing = false;
	}

	/// <summary>Frames are always read out whole, so there is no subframe to reset.</summary>
	public void SetFullFrame()
	{
	}

	public bool SaveImage(object FilePath)
	{
		Poll();
		if (document == null) return false;
		document.Save(FilePath.ToString());
		return true;
	}

	// Before the cooler's target changes, the temperature reached so far becomes the new start.
	void Rebase()
	{
		tempFrom = Temperature;
		tempSince = DateTime.UtcNow;
	}

	// Reads the frame out once its exposure time has passed.
	void Poll()
	{
		if (!exposing || (DateTime.UtcNow - exposureStart).TotalSeconds < exposureDuration) return;
		exposing = false;
		document = Readout();
		ready = true;
	}

	FitsDocument Readout()
	{
		int width = SensorWidth / exposureBinX;
		int height = SensorHeight / exposureBinY;
		var doc = new FitsDocument(width, height, "Image" + ++frames);
		doc.Set("NAXIS1", width);
		doc.Set("NAXIS2", height);
		doc.Set("OBJECT", document?.Get("OBJECT") ?? "");
		doc.Set("TELESCOP", "SimCam");
		doc.Set("OBSERVER", "SimScope");
		doc.Set("DATE-OBS", exposureStart.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
		doc.Set("EXPTIME", exposureDuration);
		doc.Set("IMAGETYP", exposureLight == 0 ? "Dark Frame" : "Light Frame");
		doc.Set("FILTER", Wheel[exposureFilter]);
		doc.Set("XBINNING", (int)exposureBinX);
		doc.Set("XPIXSZ", PixelSize * exposureBinX);
		doc.Set("FOCALLEN", FocalLength);

		// Bias, plus sky (none in a dark) growing with time, filter and binned area, a gradient
		// across the frame, and noise of about the square root of the signal.
		var random = new Random();
		double sky = (exposureLight == 0 ? 0 : SkyRate[exposureFilter]) * exposureDuration * exposureBinX * exposureBinY;
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				double signal = 1000 + sky * (1 + 0.3 * x / width + 0.1 * y / height);
				double value = signal + (random.NextDouble() - 0.5) * 3.5 * Math.Sqrt(signal);
				doc.Pixels[y * width + x] = (short)Math.Max(0, Math.Min(short.MaxValue, value));
			}
		}
		return doc;
	}

	public event _CameraEvents_NotifyEventHandler Notify
	{
		add => throw new NotImplementedException();
		remove => throw new NotImplementedException();
	}

	public void Quit() => throw new NotImplementedException();

	public bool GuiderExpose(double Duration) => throw new NotImplementedException();

	public bool GuiderCalibrate(double Duration) => throw new NotImplementedException();

	public bool GuiderTrack(double Duration) => throw new NotImplementedException();

	public bool GuiderStop() => throw new NotImplementedException();

	public void GuiderSetStarPosition(short X, short Y) => throw new NotImplementedException();

	public bool GuiderMoveStar(double X, double Y) => throw new NotImplementedException();

	public bool SetFITSKey(object Key, object Value) => throw new NotImplementedException();

	public void Calibrate() => throw new NotImplementedException();

	public void StartDownload() => throw new NotImplementedException();

	public void ShowWindow(bool Show) => throw new NotImplementedException();

	public bool GuiderMove(GuiderDirectionType Direction, float Duration) => throw new NotImplementedException();

	public void StartSequence(object SequenceFile) => throw new NotImplementedException();

	public void CacheCurrentExposureSettings() => throw new NotImplementedException();

	public void RestoreCachedExposureSettings() => throw new NotImplementedException();
}

/// <summary>
/// One frame read out: its pixels, its FITS keys in the order they were first set, and its display
/// name. The program sees it as MaxIm.Document through this proxy, which answers DisplayName,
/// SetFITSKey and GetFITSKey and throws NotImplementedException for every other member.
/// </summary>
sealed class FitsDocument : RealProxy
{
	const int Block = 2880;

	// Written from the image itself, ahead of the document's own keys.
	static readonly string[] Structural = { "SIMPLE", "BITPIX", "NAXIS", "NAXIS1", "NAXIS2", "END" };

	public readonly int Width;
	public readonly int Height;
	public readonly short[] Pixels;
	public readonly Document Face;
	string displayName;
	readonly List<string> order = new List<string>();
	readonly Dictionary<string, object> keys = new Dictionary<string, object>();

	public FitsDocument(int width, int height, string name) : base(typeof(Document))
	{
		Width = width;
		Height = height;
		Pixels = new short[width * height];
		displayName = name;
		Face = (Document)GetTransparentProxy();
	}

	public void Set(string key, object value)
	{
		lock (keys)
		{
			key = key.ToUpperInvariant();
			if (!keys.ContainsKey(key)) order.Add(key);
			keys[key] = value;
		}
	}

	public object Get(string key)
	{
		lock (keys)
		{
			keys.TryGetValue(key.ToUpperInvariant(), out object value);
			return value;
		}
	}

	public override IMessage Invoke(IMessage msg)
	{
		var call = (IMethodCallMessage)msg;
		object result = null;
		switch (call.MethodName)
		{
			case "get_DisplayName":
				result = displayName;
				break;
			case "set_DisplayName":
				displayName = (string)call.Args[0];
				break;
			case "SetFITSKey":
				Set(call.Args[0].ToString(), call.Args[1]);
				result = true;
				break;
			case "GetFITSKey":
				result = Get(call.Args[0].ToString());
				break;
			default:
				return new ReturnMessage(new NotImplementedException("MaxIm stand-in: Document." + call.MethodName), call);
		}
		return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
	}

	/// <summary>
	/// A FITS file: 80-character header cards (the structural ones, then every key set, then END)
	/// padded with spaces to 2880 bytes, then 16-bit big-endian pixels padded with zeros to 2880.
	/// The folder must exist; the path is used as given.
	/// </summary>
	public void Save(string path)
	{
		var header = new StringBuilder();
		header.Append(Card("SIMPLE", true)).Append(Card("BITPIX", 16)).Append(Card("NAXIS", 2));
		header.Append(Card("NAXIS1", Width)).Append(Card("NAXIS2", Height));
		lock (keys)
		{
			foreach (string key in order)
			{
				if (Array.IndexOf(Structural, key) < 0) header.Append(Card(key, keys[key]));
			}
		}
		header.Append("END".PadRight(80));
		while (header.Length % Block != 0) header.Append(' ');

		int dataLength = Pixels.Length * 2;
		var bytes = new byte[header.Length + (dataLength + Block - 1) / Block * Block];
		Encoding.ASCII.GetBytes(header.ToString(), 0, header.Length, bytes, 0);
		for (int i = 0; i < Pixels.Length; i++)
		{
			bytes[header.Length + 2 * i] = (byte)(Pixels[i] >> 8);
			bytes[header.Length + 2 * i + 1] = (byte)Pixels[i];
		}
		File.WriteAllBytes(path, bytes);
	}

	// A fixed-format card: strings quoted from column 11 (at least 8 characters inside), other
	// values right-aligned to column 30.
	static string Card(string key, object value)
	{
		string text;
		switch (value)
		{
			case null:
				text = "";
				break;
			case string s:
				text = Quote(s);
				break;
			case bool b:
				text = (b ? "T" : "F").PadLeft(20);
				break;
			case double _:
			case float _:
				text = Convert.ToDouble(value).ToString("0.0##########", CultureInfo.InvariantCulture).PadLeft(20);
				break;
			default:
				text = Convert.ToString(value, CultureInfo.InvariantCulture).PadLeft(20);
				break;
		}
		string card = key.PadRight(8) + "= " + text;
		return card.Length > 80 ? card.Substring(0, 80) : card.PadRight(80);
	}

	// Only printable ASCII may stand in a header; quotes are doubled and the text cut to fit a card.
	static string Quote(string s)
	{
		var ascii = new StringBuilder();
		foreach (char c in s) ascii.Append(c >= ' ' && c <= '~' ? c : '?');
		string text = ascii.ToString();
		string quoted = text.Replace("'", "''");
		while (quoted.Length > 68)
		{
			text = text.Substring(0, text.Length - 1);
			quoted = text.Replace("'", "''");
		}
		return "'" + quoted.PadRight(8) + "'";
	}
}
