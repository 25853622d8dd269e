/* Stand-in for the one user32.dll function the launcher calls (Program.Main), so that it starts
   under Mono on Linux. Built into libuser32.so by native.targets. */

/* X11 has no per-process DPI mode to switch on: the call succeeds with nothing to set. */
int SetProcessDPIAware(void)
{
    return 1;
}
