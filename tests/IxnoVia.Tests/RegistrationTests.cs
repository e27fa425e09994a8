/*
 * Runs the built IxnoVia.exe under Mono as a separate process and checks that REGISTER and
 * UNREGISTER drive the registration utility and that any other argument prints the usage. The test
 * then reads the registry that the child processes wrote.
 */
using System;
using System.Diagnostics;
using System.IO;
using ESRI.ArcGIS.ADF.CATIDs;
using Microsoft.Win32;
using Xunit;

namespace IxnoVia.Tests
{
    public class RegistrationTests
    {
        const string FactoryKey = @"CLSID\{CFDE339A-D63C-4753-A3C8-B6D0B19BA491}";

        /// <summary>
        /// The variable is set before any registry access in this process, and the processes
        /// started by Run inherit it. The test and the programs it starts therefore share one fresh
        /// registry.
        /// </summary>
        static RegistrationTests()
        {
            // Mono keeps the registry in files: this run's keys go to a folder of its own.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewFolder());
        }

        static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }

        static string Run(string file, string arguments, string folder)
        {
            ProcessStartInfo start = new ProcessStartInfo(file, arguments)
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(start))
            {
                // Closing standard input ends the wait at the program's press enter prompt.
                // Reading all output before WaitForExit keeps a full output pipe from stalling the
                // child.
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        static string IxnoVia(string argument, string folder)
        {
            // The built exe beside the tests, not the copy that the test runner loads.
            return Run("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IxnoVia.exe") + "\" " + argument, folder);
        }

        [Fact]
        public void RegisterAndUnregisterRunTheUtilityOnTheExe()
        {
            string folder = NewFolder();
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder until it reaches the folder that holds
            // stubs/ESRIRegAsm/lay.sh.
            while (!File.Exists(Path.Combine(root, "stubs/ESRIRegAsm/lay.sh")))
                root = Path.GetDirectoryName(root);
            Run("bash", "\"" + Path.Combine(root, "stubs/ESRIRegAsm/lay.sh") + "\"", folder);

            string output = IxnoVia("REGISTER", folder);
            Assert.Contains("registered IxnoVia.GPContainer.GPFactory", output);
            Assert.Contains("exit code 0", output);
            Assert.EndsWith("press enter" + Environment.NewLine, output);
            using (RegistryKey server = Registry.ClassesRoot.OpenSubKey(FactoryKey + @"\InprocServer32"))
                Assert.Equal("IxnoVia.GPContainer.GPFactory", server.GetValue("Class"));
            // The stub utility writes only InprocServer32, so this category key has to come from
            // the factory's own [ComRegisterFunction] method.
            Assert.NotNull(Registry.ClassesRoot.OpenSubKey(FactoryKey + @"\Implemented Categories\" + GPFunctionFactories.ID));

            output = IxnoVia("UNREGISTER", folder);
            Assert.Contains("unregistered IxnoVia.GPContainer.GPFactory", output);
            Assert.Null(Registry.ClassesRoot.OpenSubKey(FactoryKey));

            output = IxnoVia("FOO", folder);
            Assert.Contains("unrecognized argument FOO" + Environment.NewLine + "IxnoVia.exe REGISTER | UNREGISTER", output);
        }

        [Fact]
        public void WithoutTheUtilityItPrintsTheUsage()
        {
            // A new, empty working folder holds no utility. The trailing empty string makes the
            // expected text end with a line break.
            Assert.Equal(string.Join(Environment.NewLine, "unable to find EsriRegAsm.exe", "IxnoVia.exe REGISTER | UNREGISTER", "press enter", ""),
                IxnoVia("REGISTER", NewFolder()));
        }
    }
}
