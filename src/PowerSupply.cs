/*
 * Entry point: a single argument of "-Embedding" (case-sensitive) runs the COM server. A single
 * "-r" or "-u" (any case) registers or unregisters the running assembly's file. Anything else
 * starts the main program loop.
 */
using LORREVEX.POWERSUPPLY;

namespace LORREVEX
{
    public static class PowerSupply
    {
        [System.STAThread]
        public static void Main(string[] args)
        {
            if (args.Length == 1)
            {
                if (args[0] == "-Embedding")
                {
                    PowerSupplyComServer.Instance.Run();
                    return;
                }
                else if (args[0].ToLower() == "-r")
                {
                    LORREVEX.Framework.TestManager.Compiler.Register(System.Reflection.Assembly.GetExecutingAssembly().Location, true);
                    return;
                }
                else if (args[0].ToLower() == "-u")
                {
                    LORREVEX.Framework.TestManager.Compiler.Unregister(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    return;
                }
            }
            // Also reached with one unrecognised argument, which is passed on in args.
            new PowerSupplyProgram(args).MainLoop();
        }
    }
}
