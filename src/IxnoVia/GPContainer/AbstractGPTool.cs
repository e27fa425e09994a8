/*
 * Supplies a base for geoprocessing tools: subclasses must provide Execute, Name, DisplayName,
 * ParameterInfo and FullName, and the other IGPFunction2 members get fixed defaults. Those
 * defaults are no renderer, no help file or context, no custom dialog, always licensed, and a
 * metadata file named after the tool. Each instance holds its own GPUtilities object, which
 * subclasses use to pack and unpack parameter values.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;

namespace IxnoVia.GPContainer
{
    public abstract class AbstractGPTool : IGPFunction2
    {
        /// <summary>
        /// Created once per tool instance; SleeperTool uses it in Execute to write its derived
        /// output value into the parameter array.
        /// </summary>
        protected readonly IGPUtilities2 m_GPUtilities = new GPUtilitiesClass();

        protected AbstractGPTool()
        { }

        #region IGPFunction2 Members
        public abstract void Execute(ESRI.ArcGIS.esriSystem.IArray paramvalues, ESRI.ArcGIS.esriSystem.ITrackCancel trackcancel, ESRI.ArcGIS.Geoprocessing.IGPEnvironmentManager envMgr, ESRI.ArcGIS.Geodatabase.IGPMessages message);

        public abstract string Name { get; }

        public abstract string DisplayName { get; }

        public abstract ESRI.ArcGIS.esriSystem.IArray ParameterInfo { get; }

        public virtual void UpdateMessages(ESRI.ArcGIS.esriSystem.IArray paramvalues, ESRI.ArcGIS.Geoprocessing.IGPEnvironmentManager pEnvMgr, ESRI.ArcGIS.Geodatabase.IGPMessages Messages)
        { }

        public virtual void UpdateParameters(IArray paramvalues, IGPEnvironmentManager pEnvMgr)
        { }
        
        public virtual string MetadataFile
        {
            // Builds a bare file name from Name, so a tool named Clip yields Clip.xml; SleeperTool
            // overrides this with a full path.
            get { return this.Name + ".xml"; }
        }

        public virtual object GetRenderer(IGPParameter pParam)
        {
            return null;
        }

        public virtual int HelpContext
        {
            get { return 0; }
        }

        public virtual string HelpFile
        {
            get { return string.Empty; }
        }

        public virtual bool IsLicensed()
        {
            return true;
        }

        public virtual ESRI.ArcGIS.esriSystem.UID DialogCLSID
        {
            get { return null; }
        }

        public abstract ESRI.ArcGIS.esriSystem.IName FullName { get; }
        #endregion

        #region IGPFunction2 Members
        /// <summary>
        /// Returns null without reading its arguments; tools that react to input override
        /// UpdateParameters or UpdateMessages instead, as SleeperTool does.
        /// </summary>
        [Obsolete]
        public IGPMessages Validate(IArray paramvalues, bool updateValues, IGPEnvironmentManager envMgr)
        {
            return null;
        }
        #endregion
    }
}
