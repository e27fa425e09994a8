/*
 * Defines a geoprocessing tool that sleeps for a requested number of seconds, one second at a
 * time, and checks for cancellation after each second. It declares a required input count of
 * seconds with a default of 10 and a derived output that Execute fills with the number of
 * completed seconds. Progress goes to the tool messages, and its name and metadata are exposed
 * through the base class and GPFactory.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Display;

using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;


namespace IxnoVia.GPContainer
{
    public class SleeperTool : AbstractGPTool 
    {
        /// <summary>
        /// GPFactory uses this text as the key for storing and finding the tool, so it must stay
        /// unique among the tools loaded there.
        /// </summary>
        public override string Name
        {
            get { return "Sleeper Tool"; }
        }

        public override string DisplayName
        {
            get { return "SleeperTool"; }
        }

        public override IName FullName
        {
            get
            {
                IGPName gpname = new GPFunctionNameClass();
                gpname.Name = Name;
                gpname.Description = DisplayName;
                gpname.Category = "Testing";
                // Description is set a second time here, so the earlier DisplayName text is
                // replaced and the sleep text is what ends up stored.
                gpname.Description = "Sleeps for specified seconds";
                gpname.DisplayName = DisplayName;
                // Constructing GPFactory loads its static tool list only on the first
                // construction, so later calls here do not reload the tools.
                gpname.Factory = new GPFactory();

                return gpname as IName;
            }
        }

        /// <summary>
        /// Builds a new array on every read, with the input Seconds at index 0 and the output
        /// SecondsCounted at index 1.
        /// </summary>
        public override IArray ParameterInfo
        {
            get
            {
                IArray parameters = new ESRI.ArcGIS.esriSystem.ArrayClass();
                IGPParameterEdit3 param = CommonGPUtils.CreateParameterEdit("Seconds", "Number of seconds to sleep",
                    esriGPParameterDirection.esriGPParameterDirectionInput, esriGPParameterType.esriGPParameterTypeRequired,
                    new GPLongTypeClass(), true);
                // Replaces the empty value from CreateParameterEdit so the tool opens with 10
                // seconds filled in.
                GPLongClass default_seconds = new GPLongClass();
                default_seconds.SetAsText("10");
                param.Value = default_seconds;
                parameters.Add(param);
                // Derived output: the user does not enter it, and Execute writes it through
                // GetParameterByName.
                param = CommonGPUtils.CreateParameterEdit("SecondsCounted", "Number of seconds actually counted (before a cancel, if there was one)",
                    esriGPParameterDirection.esriGPParameterDirectionOutput, esriGPParameterType.esriGPParameterTypeDerived,
                    new GPLongTypeClass(), true);
                parameters.Add(param);
                return parameters;
            }
        }

        public IGPMessage MakeMsg(string desc)
        {
            IGPMessage msg = new GPMessageClass();
            msg.Type = esriGPMessageType.esriGPMessageTypeInformative;
            msg.Description = desc;
            return msg;
        }

        public override void Execute(IArray paramvalues, ITrackCancel trackcancel, IGPEnvironmentManager envMgr, IGPMessages message)
        {
            IMessages msgs = null;
            try
            {
                // A non-numeric Seconds value throws here and is caught below, so the tool reports
                // an error instead of sleeping.
                string seconds_str = CommonGPUtils.GetParameterValueByName(paramvalues, "Seconds").GetAsText();
                int seconds;
                if (!int.TryParse(seconds_str, out seconds))
                    throw new Exception("unable to parse Seconds from: " + seconds_str);
                    
                // The first message is the path of the loaded assembly.
                message.Add(MakeMsg(this.GetType().Assembly.Location));
                int i;
                // Seconds of zero or less skip the loop, leaving i at 0 as the output.
                for (i = 0; i < seconds; i++)
                {
                    // The sleep comes before the cancel check, so a cancel is noticed only after
                    // the current second has passed.
                    System.Threading.Thread.Sleep(1000);
                    IGPMessage msg = new GPMessageClass();
                    // On cancel the loop breaks before i is increased, so with Seconds 5 and a
                    // cancel noticed in the second pass the output is 1; a full run of 3 writes
                    // messages 0, 1 and 2 and outputs 3.
                    if (!trackcancel.Continue())
                    {
                        msg.Description = "trackcanceled";
                        msg.Type = esriGPMessageType.esriGPMessageTypeAbort;
                        message.Add(msg);
                        break;
                    }
                    else
                    {
                        msg.Type = esriGPMessageType.esriGPMessageTypeInformative;
                        msg.Description = i.ToString();
                        Debug.Print("{0} seconds counted", i);
                        message.Add(msg);
                    }
                }
                //output c/o cancel
                IGPParameter3 output = CommonGPUtils.GetParameterByName(paramvalues, "SecondsCounted");
                GPLongClass long_obj = new GPLongClass();
                long_obj.SetAsText(i.ToString());
                Debug.Print("output value: " + long_obj.GetAsText());

                // Stores the count in the SecondsCounted parameter; the next line reads it back
                // from that parameter.
                m_GPUtilities.PackGPValue(long_obj, output);
                Debug.Print("output packed val: " + output.Value.GetAsText());

            }
            catch (Exception e)
            {
                if (msgs != null)
                    msgs.Write(MessageLevel.error, "Unhandled exception: " + e.Message + Environment.NewLine + e.StackTrace);
                else
                    message.AddError(-1, "Unhandled exception: " + e.Message);
            }
            finally
            {
                if (msgs != null)
                    msgs.Close();
            }
        }

        public override void UpdateParameters(IArray paramvalues, IGPEnvironmentManager pEnvMgr)
        {
            // Prints each parameter's index and text; parameters that are not IGPParameter3 are
            // skipped.
            for (int i = 0; i < paramvalues.Count; i++)
            {
                IGPParameter3 val = paramvalues.get_Element(i) as IGPParameter3;
                if (val != null)
                {
                    Debug.Print(String.Format("{0} {1}", i, val.Value.GetAsText()));
                }
            }
                
            base.UpdateParameters(paramvalues, pEnvMgr);
        }

        public override void UpdateMessages(IArray paramvalues, IGPEnvironmentManager pEnvMgr, IGPMessages Messages)
        {
            // Reads the derived output parameter and prints its current text without adding any
            // messages.
            IGPParameter3 val = CommonGPUtils.GetParameterByName(paramvalues, "SecondsCounted");
            Debug.Print(val.Value.GetAsText());
        }

        string m_metadatafile = "Sleeper_Tool.xml";

        /// <summary>
        /// Returns a full path next to this assembly, Sleeper_Tool.xml, instead of the base
        /// default, which would give the bare name Sleeper Tool.xml.
        /// </summary>
        public override string MetadataFile
        {
            get
            {
                string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                return Path.Combine(dir, m_metadatafile);
            }
        }
    }
}
