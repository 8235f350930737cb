using System.Runtime.InteropServices;

namespace MaxIm;

/// <summary>
/// The coclass interface for DocumentClass; it carries IDocument's Guid.
/// </summary>
[ComImport]
[Guid("B4955EC8-F7F2-11D2-AA9C-444553540000")]
[CoClass(typeof(DocumentClass))]
public interface Document : IDocument, _DocumentEvents_Event
{
}
