/*
 * Collects progress and diagnostic messages for geoprocessing work and offers ArcObjects helpers
 * for page layouts and drives. Messages.Write sends each message to debug output, appends it with
 * a timestamp to a log file when one was given, forwards it by level to the IGPMessages sink, and
 * keeps it in an in-memory list. Continue polls an optional ITrackCancel and records a warning
 * when work is cancelled. The after-draw handler reacts only to the geography phase and passes
 * in-range layer indexes to LayerExtension. Util gathers named text elements from a layout,
 * recursing into groups, and opens a map document to get its layout.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace IxnoVia.GPContainer
{
    /// <summary>
    /// Contract for a message sink: callers write leveled messages, poll Continue for cancellation,
    /// and read everything written back through MessageList.
    /// </summary>
    public interface IMessages
    {
        void Write(MessageLevel level, string msg);
        void Close();
        void WireListener(IMap map);
        void UnWireListener(IMap map);
        bool Continue();
        List<Message> MessageList { get;  }

        ITrackCancel TrackCancel { get; }

    }
    public enum MessageLevel
    {
        inform,
        warn,
        error
    }
    /// <summary>
    /// One entry in MessageList, pairing a level with its text.
    /// </summary>
    public class Message
    {
        private MessageLevel _msgLevel;
        public MessageLevel MessageLevel
        {
            set { _msgLevel = value; }
            get { return _msgLevel; }
        }

        private string _msg;

        public string Msg
        {
            get { return _msg; }
            set { _msg = value; }
        }


    }
    public partial class Messages : IMessages
    {
        /// <summary>
        /// An empty string turns off file logging in Write.
        /// </summary>
        string m_logFilename;
        IGPMessages m_gpMessages;
        /// <summary>
        /// UnWireListener removes this exact delegate instance from the map's AfterItemDraw event,
        /// so the handler must be attached through this same field.
        /// </summary>
        IActiveViewEvents_AfterItemDrawEventHandler m_ActiveViewEventsAfterItemDraw;
        IMap m_Map;

        ITrackCancel m_tc;
            
        public ITrackCancel TrackCancel {
            get { return m_tc; }
        }
        /// <summary>
        /// With no ITrackCancel attached, this returns true and work goes on.
        /// </summary>
        public bool Continue()
        {
            bool result;
            if (m_tc != null)
            {
                result = m_tc.Continue();
                if (!result)
                    Write(MessageLevel.warn, "trackcancel canceled");
            }
            else
                result = true;
            return result;
        }
        private List<Message> m_myMessages = new List<Message>();
        /// <summary>
        /// This constructor sets no log file and no cancel tracker, so Continue always returns
        /// true.
        /// </summary>
        public Messages(IGPMessages gpMessages)
        {
            m_logFilename = string.Empty;
            m_gpMessages = gpMessages;
        }
        public Messages(string fileName, IGPMessages gpMessages, ITrackCancel tc)
        {
            m_tc = tc;
            m_logFilename = fileName;
            m_gpMessages = gpMessages;           
        }

        public List<Message> MessageList
        {
            get { return m_myMessages; }
        }

        public void Write(MessageLevel level, string msg)
        {

            System.Diagnostics.Debug.Print("{0} : {1}", level, msg);
            // Each call opens the log, appends one line and closes it; AppendAllText creates the
            // file if it doesn't exist.
            if (!String.IsNullOrEmpty(m_logFilename))
                File.AppendAllText(m_logFilename, string.Format("{0} {1}: {2}{3}", DateTime.Now, level, msg, Environment.NewLine));

            if (m_gpMessages != null)
            {

                // Error messages are added with code -1.
                if (level == MessageLevel.inform)
                    m_gpMessages.AddMessage(msg);
                else if (level == MessageLevel.warn)
                    m_gpMessages.AddWarning(msg);
                else if (level == MessageLevel.error)
                    m_gpMessages.AddError(-1, msg);
            }
            if (m_myMessages != null)
                m_myMessages.Add(new Message() { MessageLevel = level, Msg = msg });
        }
        public void Close()
        {
            // Only writes a "closing" message through Write.
            Write(MessageLevel.inform, "closing");
        }

        public void UnWireListener(IMap map)
        {
            IViewManager vm = (IViewManager)map;
            vm.VerboseEvents = true;
            IActiveViewEvents_Event avEvents = map as IActiveViewEvents_Event;
            // LayerExtension gets the map and this sink; Summarize runs before ClearExtensions,
            // and both run before the handler is detached.
            LayerExtension.Summarize(map, this);
            LayerExtension.ClearExtensions(map);
            avEvents.AfterItemDraw -= m_ActiveViewEventsAfterItemDraw;
        }

        /// <summary>
        /// Index is the layer's position in m_Map; any exception is caught and written as an error
        /// message, so it doesn't leave the draw event.
        /// </summary>
        private void OnActiveViewEventsItemDraw(short Index, IDisplay display, esriDrawPhase phase)
        {            
            
            try
            {
                //vary verbose - for debugging
                if (m_Map.get_Layer(Index).Name == "Points")
                    Write(MessageLevel.inform, "pointsdraw " + phase.ToString());            
                if (phase != esriDrawPhase.esriDPGeography) // this is the data, which we don't want to interfere with drawing, but rather later, we want to count what was drawn
                    return;
                // An index at or past LayerCount is logged as a warning and not processed.
                if (Index < m_Map.LayerCount)
                {
                    LayerExtension.AfterDrawHack(m_Map,Index, this);
                }
                else
                    Write(MessageLevel.warn, "unexpected after drawing index out of range " + Index.ToString());                

            }
            catch (Exception ex)
            {
               Write(MessageLevel.error, ex.Message);
            }
        }
        /// <summary>
        /// Returns the free bytes available to the current user on the ready drive whose root name
        /// matches case-insensitively, so "c:\" matches "C:\"; DriveInfo names end with a
        /// backslash, so "C:" alone doesn't match.
        /// </summary>
        public static Int64 AvailableDisk(string driveName)
        {
            DriveInfo[] drives = DriveInfo.GetDrives();
            for (int i = 0; i < drives.Length; i++)
            {
                DriveInfo drive = drives[i];
                if (drive.IsReady && (drive.Name.ToUpper() == driveName.ToUpper()))
                {
                    return drive.AvailableFreeSpace;
                }
            }
            // -1 means no ready drive matched.
            return -1;
        }
    }
    public class Util
    {

        /// <summary>
        /// Dictionary of textelements
        ///
        /// </summary>
        public static SortedList<string, IElement> GetNamedTextElements(IPageLayout layout)
        {
            // Need a case-insensive collection,
            SortedList<string, IElement> list = new SortedList<string, IElement>(
                        StringComparer.CurrentCultureIgnoreCase);

            // Next walks the container's top-level elements, and Reset after the loop rewinds the
            // cursor for the next caller.
            IGraphicsContainer gContainer = layout as IGraphicsContainer;
            IElement el;
            while ((el = gContainer.Next()) != null)
            {
                GetTextElements(el, list);
            }
            gContainer.Reset();
            return list;

        }
        private static void GetTextElements(IElement elem, SortedList<string, IElement> list)
        {

            // The first name found wins: a later duplicate, compared case-insensitively, is
            // ignored, and unnamed text elements are skipped.
            if (elem is ITextElement)
            {
                string name = ((IElementProperties)elem).Name;
                if (!String.IsNullOrEmpty(name))
                {
                    if (!list.ContainsKey(name))
                        list.Add(name, elem);
                }
            }
            // Groups are searched recursively, so text nested at any depth is found; each element
            // is tested both as text and as a group.
            if (elem is IGroupElement)
            {
                IGroupElement gElement = elem as IGroupElement;
                for (int i = 0; i < gElement.ElementCount; i++)
                {
                    GetTextElements(gElement.get_Element(i), list);
                }
            }
        }
        /// <summary>
        /// The document is opened with an empty password, and the layout is read before the
        /// document is closed and its COM object released.
        /// </summary>
        public static IPageLayout GetLayout(string mxdFile)
        {
            IPageLayout layout = null;
            IMapDocument doc = new MapDocumentClass();
            doc.Open(mxdFile, "");
            layout = doc.PageLayout;
            doc.Close();
            System.Runtime.InteropServices.Marshal.FinalReleaseComObject(doc);
            return layout;
        }
    }


}
