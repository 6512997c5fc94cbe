/*
 * Starts the application after hooking assembly resolution, so that a dependency the runtime
 * cannot find is loaded from a DLL embedded as a manifest resource of this executable.
 * OnResolveAssembly returns null whenever no usable resource exists, letting the runtime report
 * its usual load failure.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;

namespace Network_Parameter_Utility
{
    class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // The handler must be attached before App.Main runs, because the first use of a type
            // from an embedded DLL triggers resolution.
            AppDomain.CurrentDomain.AssemblyResolve += OnResolveAssembly;
            App.Main();
        }

        private static Assembly OnResolveAssembly(object sender, ResolveEventArgs e)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyName = new AssemblyName(e.Name);
            string dllName = assemblyName.Name + ".dll";
            
            var names = executingAssembly.GetManifestResourceNames().Where(s => s.EndsWith(dllName));

            if (names.Any())
            {
                string resourceName = names.First();
                using (Stream stream = executingAssembly.GetManifestResourceStream(resourceName))
                {
                    if (stream == null) return null;
                    byte[] block = new byte[stream.Length];

                    try
                    {
                        stream.Read(block, 0, block.Length);
                        return Assembly.Load(block);
                    }
                    catch (IOException)
                    {
                        // A read error or a resource that is not a valid assembly image is treated
                        // as not found.
                        return null;
                    }
                    catch (BadImageFormatException)
                    {
                        return null;
                    }
                }
            }
            return null;
        }
    }
}
