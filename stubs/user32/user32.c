/* Stand-in for Windows' user32 in the tests (built with gcc into their output folder as
   libuser32.dll.so, where .NET looks for "user32.dll"): the system double-click time the map
   reads, Windows' default of 500 ms. Any other user32 entry point is missing. */
unsigned int GetDoubleClickTime(void)
{
    return 500;
}
