// Stand-in for the desktop GIS's ESRIRegAsm.exe: `ESRIRegAsm.exe [/u] /p:Desktop "assembly"` registers each
// public class with a [Guid] under HKCR\CLSID\{guid} and calls its [ComRegisterFunction] methods; /u calls
// its [ComUnregisterFunction] methods and removes the key.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ESRIRegAsm
{
    static class Program
    {
        static int Main(string[] args)
        {
            // Only /u and the last argument are read, so /p:Desktop has no effect in this stub.
            // The real utility needs it to pick the product to register with.
            bool unregister = args.Contains("/u", StringComparer.OrdinalIgnoreCase);
            string path = args.LastOrDefault();
            Assembly assembly;
            try
            {
                assembly = Assembly.LoadFrom(path);
            }
            catch (Exception e)
            {
                Console.WriteLine("unable to load assembly {0}: {1}", path, e.Message);
                return 1;
            }
            foreach (Type type in assembly.GetExportedTypes().Where(t => t.IsClass && t.IsDefined(typeof(GuidAttribute), false)))
            {
                string key = @"CLSID\" + type.GUID.ToString("B").ToUpperInvariant();
                if (!unregister)
                    using (RegistryKey server = Registry.ClassesRoot.CreateSubKey(key + @"\InprocServer32"))
                    {
                        server.SetValue("Class", type.FullName);
                        server.SetValue("Assembly", assembly.FullName);
                        server.SetValue("CodeBase", assembly.CodeBase);
                    }
                Type attribute = unregister ? typeof(ComUnregisterFunctionAttribute) : typeof(ComRegisterFunctionAttribute);
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.IsDefined(attribute, false)))
                    method.Invoke(null, new object[] { @"HKEY_CLASSES_ROOT\" + key });
                if (unregister)
                    Registry.ClassesRoot.DeleteSubKeyTree(key, false);
                Console.WriteLine("{0} {1} as {2}", unregister ? "unregistered" : "registered", type.FullName, key);
            }
            return 0;
        }
    }
}
