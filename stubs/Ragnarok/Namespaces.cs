// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
// Namespaces that the program only imports. An empty namespace leaves no trace in the compiled
// assembly, so each holds one internal marker type for the importing project to see.
namespace Ragnarok.Button { internal static class NamespaceMarker { } }
namespace Ragnarok.Controls { internal static class NamespaceMarker { } }
namespace Ragnarok.Extra { internal static class NamespaceMarker { } }
namespace Ragnarok.IO { internal static class NamespaceMarker { } }
namespace Ragnarok.Input { internal static class NamespaceMarker { } }
namespace Ragnarok.OpenGL { internal static class NamespaceMarker { } }
namespace Ragnarok.ThreeDim { internal static class NamespaceMarker { } }
namespace Ragnarok.Usi { internal static class NamespaceMarker { } }
namespace Ragnarok.View { internal static class NamespaceMarker { } }
namespace Ragnarok.Win32 { internal static class NamespaceMarker { } }
