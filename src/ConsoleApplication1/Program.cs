/*
 * Registers or unregisters this program's own assembly by running ESRIRegAsm.exe, which it looks
 * for in two fixed Common Files locations. Main finds the tool, accepts exactly one argument,
 * REGISTER or UNREGISTER in any case, and passes the tool path and its own assembly path to
 * EsriRegAsm. EsriRegAsm starts the tool, prints its captured standard output and exit code, and
 * returns that code. Exceptions are printed with their whole inner chain, and the program then
 * waits for Enter before it exits.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace ConsoleApplication1
{

    class Program
    {
        static void Main(string[] args)
        {

            try
            {
                // The location of the assembly that holds Program is the file handed to the
                // registration tool.
                var exeLocation = typeof(Program).Assembly.Location;
                var exeFileInfo = new FileInfo(exeLocation);
                var usage = exeFileInfo.Name + " REGISTER | UNREGISTER";

                // The Program Files path is checked before the Program Files (x86) one, so if both
                // exist the first one is used.
                string searchPath = @"C:\Program Files\Common Files\ArcGIS\bin\ESRIRegAsm.exe";
                string searchPath2 = @"C:\Program Files (x86)\Common Files\ArcGIS\bin\ESRIRegAsm.exe";

                string esriRegasmpath = null;
                if (System.IO.File.Exists(searchPath))
                {
                    esriRegasmpath = searchPath;
                }
                else if (System.IO.File.Exists(searchPath2))
                {
                    esriRegasmpath = searchPath2;
                }
                else
                {
                    Console.WriteLine("unable to find EsriRegAsm.exe");
                }
                // int.MinValue means the tool was never run, which is the case for usage errors or
                // a missing tool.
                int result = int.MinValue;

                // The tool runs only with exactly one argument and a found path; for example, no
                // arguments or two arguments print only the usage line.
                if (args.Length == 1 & !string.IsNullOrEmpty(esriRegasmpath))
                {
                    // ToUpper makes the match case-insensitive, so "register" and "Register" also
                    // work.
                    if (args[0].ToUpper() == "REGISTER")
                    {
                        result = EsriRegAsm(esriRegasmpath, exeLocation, false);
                        // Any nonzero exit code from the tool adds a hint about admin rights.
                        if (result != 0)
                            Console.WriteLine("make sure you are running with admin privs, or on Win7 actually running as administrator");
                    }
                    else if (args[0].ToUpper() == "UNREGISTER")
                        EsriRegAsm(esriRegasmpath, exeLocation, true);
                    else
                    {
                        Console.WriteLine("unrecognized argument {0}", args[0]);
                        Console.WriteLine(usage);
                    }
                }
                else
                    Console.WriteLine(usage);
            }
            catch (Exception ex)
            {
                // Walks the InnerException chain so that wrapped errors are printed too, outermost
                // first.
                while (ex != null)
                {
                    Console.WriteLine(ex.Message);
                    Console.WriteLine(ex.StackTrace);
                    ex = ex.InnerException;
                }
            }
            // Keeps the console window open until the user presses Enter, including after an
            // exception.
            Console.WriteLine("press enter");
            Console.ReadLine();

        }

        private static int EsriRegAsm(string esriRegasmpath, string assemFile, bool bUninstall)
        {
            Process p = new Process();
            p.StartInfo.FileName = esriRegasmpath;
            // The assembly path is quoted so that a path with spaces stays one argument;
            // registering yields " /p:Desktop \"<path>\"" and unregistering yields "/u /p:Desktop
            // \"<path>\"".
            if (!bUninstall)
                p.StartInfo.Arguments = string.Format("{0} \"{1}\"", " /p:Desktop", assemFile);
            else
                p.StartInfo.Arguments = string.Format("{0} \"{1}\"", "/u /p:Desktop", assemFile);

            // Redirecting the standard streams requires UseShellExecute to be false.
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.ErrorDataReceived += new DataReceivedEventHandler(p_ErrorDataReceived);
            p.Start();
            // Standard error is read asynchronously through the handler while standard output is
            // read to its end, so neither pipe is left unread while the tool runs.
            p.BeginErrorReadLine();
            string stdOutput = p.StandardOutput.ReadToEnd();
            string stdErrorUnused = null;
            p.WaitForExit();
            if (!String.IsNullOrEmpty(stdOutput))
            {
                Console.WriteLine("std out");
                Console.WriteLine(stdOutput);
            }
            if (!String.IsNullOrEmpty(stdErrorUnused))
            {
                Console.WriteLine("std err");
                Console.WriteLine(stdErrorUnused);
            }
            Console.WriteLine("exit code {0}", p.ExitCode);
            // ExitCode is copied before Dispose because the Process object can't be queried after
            // it is disposed.
            int exitCode = p.ExitCode;
            p.Dispose();
            return exitCode;
        }

        static void p_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            Console.WriteLine("Output: {0}", e.Data);
        }

        /// <summary>
        /// This is attached to ErrorDataReceived, and its empty body discards each line of standard
        /// error.
        /// </summary>
        static void p_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
        }
    }
}
