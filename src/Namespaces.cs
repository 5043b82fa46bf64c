/*
 * Namespaces that the scripts name only in using directives (plug-in and shared-library names);
 * nothing in them is used.
 */
namespace Core { }
namespace Core.Data { }
namespace KXSGCodec { }
namespace Lang { }
namespace CProcess { }
namespace ES2Internal { }
namespace ES2Load { }
