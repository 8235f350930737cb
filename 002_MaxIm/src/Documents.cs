using System.Runtime.InteropServices;

namespace MaxIm;

/// <summary>
/// The coclass interface for DocumentsClass; it carries IDocuments's Guid. The collection raises
/// no events, so there is no events interface to extend.
/// </summary>
[ComImport]
[Guid("6995C963-5416-11D4-9131-0060676644C1")]
[CoClass(typeof(DocumentsClass))]
public interface Documents : IDocuments
{
}
