using System.Runtime.InteropServices;

namespace MaxIm;

/// <summary>
/// The coclass interface: code names CCDCamera and gets CCDCameraClass, whose members and Notify
/// event arrive through ICCDCamera and _CameraEvents_Event. The Guid is ICCDCamera's.
/// </summary>
[ComImport]
[Guid("26819E04-F8BA-11D2-AA9C-444553540000")]
[CoClass(typeof(CCDCameraClass))]
public interface CCDCamera : ICCDCamera, _CameraEvents_Event
{
}
