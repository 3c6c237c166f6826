/* Stand-in for Windows' imm32 (input method): there is no input method on this host. */
void *ImmGetContext(void *hwnd) { (void)hwnd; return 0; }
int ImmGetOpenStatus(void *himc) { (void)himc; return 0; }
int ImmSetOpenStatus(void *himc, int open) { (void)himc; (void)open; return 0; }
