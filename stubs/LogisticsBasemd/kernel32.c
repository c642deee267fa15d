/* Stand-in for kernel32.dll's RtlMoveMemory (LogisticsAPI.CopyMemory) on Linux: copies len bytes,
 * the ranges may overlap. len is an int, as the caller declares it. */
#include <string.h>

void RtlMoveMemory(void *dst, const void *src, int len)
{
    memmove(dst, src, (size_t)len);
}
