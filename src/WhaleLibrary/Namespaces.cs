// Namespaces that the program's files import but take no type from.
namespace WhaleLibrary.View { }
namespace WhaleLibrary.Usi.Engine { }
namespace WhaleLibrary.Properties { }
namespace WhaleLibrary.Property { }
namespace WhaleLibrary.Setting { }
namespace WhaleWatcher.Setting { }
