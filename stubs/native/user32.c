/* Stand-in for Windows' user32: this host has no windows, no window procedures and no keyboard
   hook. Each call answers "none", so KeyInput reads the keys from the engine's Input. */
#include <stdint.h>
typedef int (*enumproc)(void *hwnd, uint32_t lparam);
int EnumWindows(enumproc proc, uint32_t lparam) { (void)proc; (void)lparam; return 1; }
void *GetParent(void *hwnd) { (void)hwnd; return 0; }
uint32_t GetWindowThreadProcessId(void *hwnd, uint32_t *pid) { (void)hwnd; if (pid) *pid = 0; return 0; }
int SetWindowText(void *hwnd, const uint16_t *title) { (void)hwnd; (void)title; return 0; }
int SetWindowTextW(void *hwnd, const uint16_t *title) { (void)hwnd; (void)title; return 0; }
void *SetWindowLong(void *hwnd, int index, void *proc) { (void)hwnd; (void)index; (void)proc; return 0; }
void *CallWindowProc(void *proc, void *hwnd, int msg, void *w, void *l) { (void)proc; (void)hwnd; (void)msg; (void)w; (void)l; return 0; }
void *GetForegroundWindow(void) { return 0; }
int SetWindowsHookEx(int id, void *proc, void *inst, uint32_t thread) { (void)id; (void)proc; (void)inst; (void)thread; return 0; }
int UnhookWindowsHookEx(int hook) { (void)hook; return 0; }
int CallNextHookEx(int hook, int code, int w, void *l) { (void)hook; (void)code; (void)w; (void)l; return 0; }
