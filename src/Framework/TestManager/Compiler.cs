using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace LORREVEX.Framework.TestManager
{
    /// <summary>
    /// Registers and unregisters an assembly's COM types. A failure (Mono has no COM) is printed
    /// and ends the program with exit code 1.
    /// </summary>
    public static class Compiler
    {
        /// <summary>
        /// Registers the assembly's COM types.
        /// </summary>
        /// <param name="assemblyPath">Path of the assembly.</param>
        /// <param name="codeBase">Register the code base, so the assembly needs no global cache.</param>
        public static void Register(string assemblyPath, bool codeBase)
        {
            Run("register", () => new RegistrationServices().RegisterAssembly(Assembly.LoadFrom(assemblyPath), codeBase ? AssemblyRegistrationFlags.SetCodeBase : AssemblyRegistrationFlags.None));
        }

        /// <summary>
        /// Unregisters the assembly's COM types.
        /// </summary>
        /// <param name="assemblyPath">Path of the assembly.</param>
        public static void Unregister(string assemblyPath)
        {
            Run("unregister", () => new RegistrationServices().UnregisterAssembly(Assembly.LoadFrom(assemblyPath)));
        }

        private static void Run(string what, Func<bool> action)
        {
            try
            {
                if (!action())
                {
                    throw new Exception("no COM types found");
                }
                Console.WriteLine("Done: " + what);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Can't " + what + " the assembly: " + e.Message);
                Environment.ExitCode = 1;
            }
        }
    }
}
