/*
 * Decides before a normal start whether the launch only asks for console output. For --help or
 * invalid arguments, it prints help or an error to the parent's console, or to a newly allocated
 * one, and returns false. Any other arguments return true.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using LorbeRel.Launch;
using LorbeRel.Shared;

namespace LorbeRel.Views.Launch
{
    public static class Win32ConsoleInfoOutput
    {
        /// <summary>
        /// The Win32 ATTACH_PARENT_PROCESS value, which makes AttachConsole use the console of the
        /// process that started this one.
        /// </summary>
        private const uint AttachParentProcess = 0xFFFFFFFF;

        [DllImport("kernel32")]
        private static extern bool AllocConsole();

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool AttachConsole(uint dwProcessId);

        [DllImport("kernel32.dll", SetLastError = true, ExactSpelling = true)]
        static extern bool FreeConsole();

        public static bool ConsoleWindowNotInvoked(String[] args)
        {
            var cmdParser = new StartupArgsParser();
            var startupArgs = cmdParser.Parse(args);
            // When both apply, the invalid-command message is printed instead of the help.
            if (args.Any(item => item.EqualsIgnoringCase("--help")) || startupArgs.IsArgumentsInvalid())
            {
                bool isAlreadyAllocated = false;
                // Started from a terminal, attaching succeeds and the output lands there;
                // otherwise a new console window is opened.
                if(!AttachConsole(AttachParentProcess))
                {
                    AllocConsole();
                    isAlreadyAllocated = true;
                }
                if (startupArgs.IsArgumentsInvalid())
                    Console.WriteLine("Command that you have used has not been recognized. Use \"LorbeRel.exe --help\" to see available commands.");
                else
                    Console.WriteLine(cmdParser.GetHelpText(args));

                // Only a console this process opened waits for a key press, so the text stays
                // visible before the window is freed.
                if (isAlreadyAllocated)
                {
                    Console.ReadKey();
                    FreeConsole();
                }
                return false;
            }
            return true;
        }
    }
}
