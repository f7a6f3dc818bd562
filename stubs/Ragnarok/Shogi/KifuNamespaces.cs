// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
// The program imports these namespaces without using a type from them; a namespace reaches another
// assembly only through a type it holds, hence the markers.
namespace Ragnarok.Shogi.File
{
    internal static class NamespaceMarker { }
}

namespace Ragnarok.Shogi.Sfen
{
    internal static class NamespaceMarker { }
}
