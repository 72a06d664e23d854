// Plain stand-in for the CAD host's SDK: lets the newer SDK stand-in share the document, the
// native-handle table and the typed command line.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("RhinoCommon")]
[assembly: InternalsVisibleTo("RhinoWindows")]
