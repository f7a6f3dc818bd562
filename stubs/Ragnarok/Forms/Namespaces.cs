// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
// Namespaces that the program imports but takes no type from. An empty namespace leaves no trace in
// the compiled assembly, so each holds one internal marker type for the importing project to see.
namespace Ragnarok.Forms.Control { internal static class NamespaceMarker { } }
namespace Ragnarok.Forms.Drawing { internal static class NamespaceMarker { } }
namespace Ragnarok.Forms.Shogi.Control { internal static class NamespaceMarker { } }
namespace Ragnarok.Forms.Shogi.Dialog { internal static class NamespaceMarker { } }
