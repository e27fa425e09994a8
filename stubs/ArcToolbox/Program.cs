// Stand-in for the desktop GIS's geoprocessing host. With no argument it lists each factory registered in the
// GP function factory category with its tools; `ArcToolbox.exe "<tool name>" [text...]` runs that tool with the
// texts as its input values (Ctrl+C cancels) and prints its messages and output values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using Microsoft.Win32;

namespace ArcToolbox
{
    static class Program
    {
        static int Main(string[] args)
        {
            List<IGPFunctionFactory> factories = RegisteredFactories();
            if (args.Length == 0)
            {
                foreach (IGPFunctionFactory factory in factories)
                {
                    Console.WriteLine(factory.Alias);
                    IEnumGPName names = factory.GetFunctionNames();
                    names.Reset();
                    for (IGPName name = names.Next(); name != null; name = names.Next())
                        Console.WriteLine("  {0} / {1} ({2})", name.Category, name.DisplayName, name.Name);
                }
                return 0;
            }
            IGPFunction tool = factories.Select(factory => FindTool(factory, args[0])).FirstOrDefault(found => found != null);
            if (tool == null)
            {
                Console.WriteLine("unknown tool: " + args[0]);
                return 1;
            }
            Console.WriteLine(XDocument.Load(tool.MetadataFile).Descendants("summary").Select(summary => summary.Value).FirstOrDefault());
            if (!tool.IsLicensed())
            {
                Console.WriteLine("the tool is not licensed");
                return 1;
            }
            IArray parameters = tool.ParameterInfo;
            int next = 1;
            for (int i = 0; i < parameters.Count; i++)
            {
                IGPParameterEdit3 parameter = (IGPParameterEdit3)parameters.get_Element(i);
                if (parameter.Direction == esriGPParameterDirection.esriGPParameterDirectionInput && next < args.Length)
                    parameter.Value = parameter.DataType.CreateValue(args[next++]);
            }
            IGPMessages messages = new GPMessagesClass();
            IGPFunction2 tool2 = tool as IGPFunction2;
            if (tool2 != null)
            {
                tool2.UpdateParameters(parameters, null);
                tool2.UpdateMessages(parameters, null, messages);
            }
            CancelTrackerClass tracker = new CancelTrackerClass();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; tracker.Cancel(); };
            // Passes null for the environment manager, here and in the update calls above. The
            // desktop host supplies one, so a tool that reads environment settings gets none in
            // this stub.
            tool.Execute(parameters, tracker, null, messages);
            for (int i = 0; i < messages.Count; i++)
                Console.WriteLine("{0}: {1}", messages.GetMessage(i).Type, messages.GetMessage(i).Description);
            for (int i = 0; i < parameters.Count; i++)
            {
                IGPParameterEdit3 parameter = (IGPParameterEdit3)parameters.get_Element(i);
                if (parameter.Direction == esriGPParameterDirection.esriGPParameterDirectionOutput)
                    Console.WriteLine("{0} {1}", parameter.Name, parameter.Value.GetAsText());
            }
            return 0;
        }

        /// <summary>Creates each class under HKCR\CLSID that implements the category, as COM would.</summary>
        static List<IGPFunctionFactory> RegisteredFactories()
        {
            List<IGPFunctionFactory> factories = new List<IGPFunctionFactory>();
            using (RegistryKey clsid = Registry.ClassesRoot.OpenSubKey("CLSID"))
                foreach (string guid in clsid == null ? new string[0] : clsid.GetSubKeyNames())
                    using (RegistryKey category = clsid.OpenSubKey(guid + @"\Implemented Categories\" + GPFunctionFactories.ID))
                    using (RegistryKey server = clsid.OpenSubKey(guid + @"\InprocServer32"))
                        if (category != null && server != null)
                        {
                            // Creates the class by loading the CodeBase file and looking up the
                            // Class value through reflection, not through COM activation as the
                            // desktop host does. Only classes registered with both values are
                            // found.
                            Assembly assembly = Assembly.LoadFrom(new Uri((string)server.GetValue("CodeBase")).LocalPath);
                            factories.Add((IGPFunctionFactory)Activator.CreateInstance(assembly.GetType((string)server.GetValue("Class"), true)));
                        }
            return factories;
        }

        /// <summary>A factory throws for a name that it does not hold.</summary>
        static IGPFunction FindTool(IGPFunctionFactory factory, string name)
        {
            try
            {
                return factory.GetFunction(name);
            }
            catch (NotImplementedException)
            {
                return null;
            }
        }
    }
}
