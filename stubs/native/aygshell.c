/*
 * Stand-in for aygshell.dll, the Windows Mobile shell library, with the one function the program
 * calls. Mono finds it as libaygshell.so through the <dllmap> lines of dllmap.config.
 */
#include <stdint.h>

/* Tells the Today screen that the plug-in clsid has new data to show. The desktop has no Today
 * screen; the data stays in the registry for whoever reads it. Returns S_OK. */
int32_t SHOnPluginDataChange(const void *clsid)
{
	return 0;
}
