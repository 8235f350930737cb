using System.Runtime.InteropServices;

namespace MaxIm;

/// <summary>
/// The coclass interface for ApplicationClass; it carries IApplication's Guid.
/// </summary>
[ComImport]
[Guid("3BEEE75D-CEE3-11D3-8D21-006067661CE9")]
[CoClass(typeof(ApplicationClass))]
public interface Application : IApplication, _ApplicEvents_Event
{
}
