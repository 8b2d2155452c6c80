/* The same stand-in under the name User32.DLL / User32.dll that some callers use (file names are case-sensitive here). */
#include "user32.c"
