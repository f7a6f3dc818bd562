// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
// Namespaces that the program only imports.
namespace Ragnarok.Button { }
namespace Ragnarok.Controls { }
namespace Ragnarok.Extra { }
namespace Ragnarok.IO { }
namespace Ragnarok.Input { }
namespace Ragnarok.OpenGL { }
namespace Ragnarok.ThreeDim { }
namespace Ragnarok.Usi { }
namespace Ragnarok.View { }
namespace Ragnarok.Win32 { }
