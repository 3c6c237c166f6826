/* Stand-in for the two Windows kernel32 calls that the client makes. */
#define _GNU_SOURCE
#include <stdint.h>
#include <unistd.h>
#include <sys/syscall.h>
static uint32_t last_error;
void SetLastError(uint32_t code) { last_error = code; }
uint32_t GetCurrentThreadId(void) { return (uint32_t)syscall(SYS_gettid); }
