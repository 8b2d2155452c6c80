/* The user32 stand-in (user32.c) under the name that [DllImport("User32.DLL")] (006's WindowsMessageHandler) looks
 * for here: Mono keeps an upper-case .DLL suffix, so it loads libUser32.DLL.so. */
#include "user32.c"
