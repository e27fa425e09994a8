using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;

//gp
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace IxnoVia.GPContainer
{
    /// <summary>
    /// The COM identity under which the geoprocessing framework creates this factory. Changing it
    /// turns it into a different factory for the registry.
    /// </summary>
    [ComVisible(true), Guid("CFDE339A-D63C-4753-A3C8-B6D0B19BA491")]
    public class GPFactory : IGPFunctionFactory
    {
        #region COM Registration Function(s)
        /// <summary>
        /// Called by regasm when registering, so the class is listed in the geoprocessing function
        /// factory component category.
        /// </summary>
        [ComRegisterFunction()]
        [ComVisible(false)]
        static void Reg(string regKey)
        {
            ESRI.ArcGIS.ADF.CATIDs.GPFunctionFactories.Register(regKey);
        }
        
        /// <summary>
        /// Called by regasm /u to remove the category entry added by Reg.
        /// </summary>
        [ComUnregisterFunction()]
        [ComVisible(false)]
        static void Unreg(string regKey)
        {
            ESRI.ArcGIS.ADF.CATIDs.GPFunctionFactories.Unregister(regKey);
        }
        #endregion

        //sorted list of tools, statically loaded
        static bool m_Initialized = false;
        /// <summary>
        /// Shared by every factory instance and keyed by each tool's Name. SortedList keeps
        /// GetFunctionNames in name order.
        /// </summary>
        static SortedList<string, IGPFunction> m_Functions = null;

        #region Overridden Tool Functions

        private string m_Name = "IxnoVia_Tools"; // Name of the function factory. This will be seen programmatically.
        private string m_Alias = "IxnoVia Tools"; // Non-localizable alias

        /// <summary>
        /// The framework may build many factories; for example, every SleeperTool.FullName call
        /// makes one. The tool list is loaded only by the first.
        /// </summary>
        public GPFactory() //constructor
        {
            // The constructor is where you should list what functions will be available through this factory.
            List<string> progIDs = new List<string>();
            // Resolved with Type.GetType, so it must be an assembly-qualified-free type name that
            // lives in this assembly.
            progIDs.Add("IxnoVia.GPContainer.SleeperTool");

            //adapted from http://blogs.esri.com/searchcenter/archive/2006/05/03/Using-Generics-to-.NET-GP-Tools-and-a-Lazy-Instantiation-Helper-Func.aspx
            try
            {
                // The flag is set before loading. If LoadTools throws, later instances do not
                // retry and m_Functions stays null.
                if (m_Functions == null && m_Initialized == false)
                {
                    m_Initialized = true;
                    m_Functions = LoadTools(progIDs);
                }
            }
            catch (Exception e)
            {
                // Errors are shown rather than rethrown, so a failed load does not stop the
                // factory from being constructed.
                System.Diagnostics.Debug.Print(e.Message);
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Creates one instance of each listed type. It throws on the first type that cannot be
        /// found, cannot be created as IGPFunction, or repeats a key.
        /// </summary>
        static SortedList<string, IGPFunction> LoadTools(List<string> progIDs)
        {
            SortedList<string, IGPFunction> _funcs = new SortedList<string, IGPFunction>();

            foreach (string progId in progIDs)
            {
                // Type.GetType without an assembly name searches only the calling assembly and
                // mscorlib, and returns null if the type is not found.
                Type funcType = Type.GetType(progId);
                if (funcType != null)
                {
                    IGPFunction GPFunc = Activator.CreateInstance(funcType) as IGPFunction;
                    if (GPFunc != null)
                    {
                        //make sure we don't have duplicates
                        if (!_funcs.ContainsKey(GPFunc.Name))
                            _funcs.Add(GPFunc.Name, GPFunc);
                        else
                            throw new Exception("tool name collision : " + GPFunc.Name);
                    }
                    else
                        throw new Exception("unable to create IGPFunction from type: " + funcType.Name);
                }
                else
                    throw new Exception("unable to get Type for Progid: " + progId);
            }

            return _funcs;
        }

        /// <summary>
        /// Must stay fixed once tools are in use, because scripts and models refer to tools through
        /// it.
        /// </summary>
        public string Name // the internal, and to a tool, unchangeable, name of this Function factory
        {
            get { return m_Name; }
        }

        public string Alias // the (can be localized) display name of this factory. this name is displayed in the ArcToolbox window.
        {
            get { return m_Alias; }
        }

        public ESRI.ArcGIS.esriSystem.UID CLSID // Not sure what these are really used for...
        {
            get
            {
                UID guid = new UIDClass();
                // "B" format gives the braced GUID string that UID.Value expects. It matches the
                // Guid attribute on this class.
                guid.Value = this.GetType().GUID.ToString("B"); // The CLSID of our function factory class.
                return guid;
            }
        }

        public IEnumGPEnvironment GetFunctionEnvironments()
        {
            // Null means this factory supplies no tool-specific environments.
            return null;
        }

        public IEnumGPName GetFunctionNames() // This function returns the individual functions in this factory.
        {
            // EnumGPNameClass is filled through IArray and then handed back as the enumeration
            // interface.
            IArray functionNames = new EnumGPNameClass();

            // go through our cache of functions and load them
            foreach (KeyValuePair<string, IGPFunction> kvp in m_Functions)
                functionNames.Add(kvp.Value.FullName);

            return (IEnumGPName)functionNames;
        }

        /// <summary>
        /// The name is matched exactly against IGPFunction.Name, because SortedList keys are
        /// case-sensitive. Unknown names throw.
        /// </summary>
        public IGPFunction GetFunction(string name) // This function returns a function by name (instantiates a geoprocessing function object based on the string).
        {
            if (m_Functions.ContainsKey(name))
                return m_Functions[name];
            else
                throw new NotImplementedException();
        }

        public IGPName GetFunctionName(string name) // This gets a function based on it's name.
        {
            if (m_Functions.ContainsKey(name))
            {
                // FullName builds a new name object on each call, so setting Factory does not
                // change the cached tool.
                IGPName fname = m_Functions[name].FullName as IGPName;
                fname.Factory = this;
                return fname;
            }
            else
                throw new NotImplementedException();
        }
        #endregion
    }
}
