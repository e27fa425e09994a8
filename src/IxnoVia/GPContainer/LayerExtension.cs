/*
 * Times layer drawing: a LayerExtension attached to a layer keeps a list of draw records, where
 * each before-draw call opens a record with a start time and each after-draw call stamps the end
 * time on the newest record and writes its duration. Static helpers attach exactly one such
 * extension per map layer after removing any earlier ones, find it again by layer, and report
 * per-layer maximum, minimum and mean durations. AfterDrawHack ends timing on one layer and starts
 * it on the layer before it, wrapping from the first layer to the last.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;

using System.Diagnostics;

namespace IxnoVia.GPContainer
{
    /// <summary>
    /// One instance is attached to each layer by AddExtensions, and all instances write to the same
    /// IMessages passed in there.
    /// </summary>
    public class LayerExtension
    {
        public LayerExtension(IMessages msgs)
        {
            m_Messages = msgs;
        }
        /// <summary>
        /// Records in call order; only the last one is ever given an end time, so each after-draw
        /// call pairs with the most recent before-draw call.
        /// </summary>
        List<DrawStat> m_drawStats = new List<DrawStat>();

        IMessages m_Messages = null;

        public SummaryStat Summarize()
        {
            // Min starts at double.MaxValue so the first duration always replaces it, while Max
            // starts at 0; for durations 120 and 80 the result is Max 120, Min 80, Mean 100, Count
            // 2.
            SummaryStat summary = new SummaryStat() { Min = double.MaxValue };
            double total = 0;
            int count = 0;

            foreach (DrawStat stat in m_drawStats)
            {
                // An entry still waiting for its end time has no duration yet and is left out.
                if (stat.EndTime == DateTime.MinValue)
                    continue;
                summary.Max = Math.Max(summary.Max, stat.Millisecs);
                summary.Min = Math.Min(summary.Min, stat.Millisecs);
                total += stat.Millisecs;
                count++;
            }

            // With no finished records Mean stays 0, Max stays 0 and Min stays at double.MaxValue,
            // which avoids a division by zero.
            if (count > 0)
                summary.Mean = total / count;

            summary.Count = count;

            return summary;
        }

        public void BeforeLayerDrawDeprecated(ILayer pLayer, esriDrawPhase DrawPhase, IDisplay pDisplay, ITrackCancel pTrackCancel)
        {
            m_Messages.Write(MessageLevel.inform, "before draw " + pLayer.Name + ", " + DrawPhase.ToString());
            // Every phase is logged, but only the geography phase opens a timing record.
            switch (DrawPhase)
            {
                case esriDrawPhase.esriDPGeography:
                    m_drawStats.Add(new DrawStat() { StartTime = DateTime.Now }); break;
            }
        }
        /// <summary>
        /// Opens a record on every call; the layer name is not stored, so records are told apart
        /// only by their order.
        /// </summary>
        public void BeforeLayerDraw(string layerName)
        {
            m_drawStats.Add(new DrawStat() { StartTime = DateTime.Now });
        }

        public void AfterLayerDraw(string layerName)
        {
            // With no records yet, nothing is stamped or written; otherwise the message reads like
            // 3 Roads 45.2 millisecs, where 3 is the record count.
            int idx = m_drawStats.Count;
            if (idx > 0)
            {
                m_drawStats[idx - 1].EndTime = DateTime.Now;
                string msg = string.Format("{0} {1} {2} millisecs", m_drawStats.Count, layerName, m_drawStats[idx - 1].Millisecs);
                m_Messages.Write(MessageLevel.inform, msg);
            }
        }

        public void AfterLayerDrawDeprecated(ILayer pLayer, esriDrawPhase DrawPhase, IDisplay pDisplay, ITrackCancel pTrackCancel)
        {
            m_Messages.Write(MessageLevel.inform, "after draw " + pLayer.Name + ", " + DrawPhase.ToString());
            // As in the before-draw handler, only the geography phase closes a record, so the
            // other phases are logged without being timed.
            switch (DrawPhase)
            {
                case esriDrawPhase.esriDPGeography:
                {
                    int idx = m_drawStats.Count;
                    if (idx > 0)
                    {
                        m_drawStats[idx - 1].EndTime = DateTime.Now;
                        string msg = string.Format("{0} {1} {2} millisecs", m_drawStats.Count,
                            pLayer.Name, m_drawStats[idx - 1].Millisecs);
                        m_Messages.Write(MessageLevel.inform, msg);
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Clearing before adding keeps exactly one LayerExtension per layer across repeated calls,
        /// which FindExtension depends on; layers without extension support only get a warning.
        /// </summary>
        public static void AddExtensions(IMap map, IMessages msgs)
        {
            for(int i = 0; i < map.LayerCount; i++)
            {
                ILayerExtensions exts = map.Layer[i] as ILayerExtensions;
                if (exts != null)
                {
                    ClearExtensions(exts);
                    exts.AddExtension(new LayerExtension(msgs));
                }
                else
                    msgs.Write(MessageLevel.warn, "layer doesn't support layerextensions: " + map.Layer[i].Name);
            }
        }

        /// <summary>
        /// Closes timing on the layer at index and opens timing on the layer just before it; for
        /// index 0 the previous layer wraps to the last one in the map.
        /// </summary>
        public static void AfterDrawHack(IMap map, short index, IMessages msgs)
        {
            ILayer curr = map.Layer[index];
            LayerExtension ext = FindExtension(curr);
            LayerExtension ext2 = null;
            ILayer prev = null;
            if (index > 0)
                prev = map.Layer[index - 1];
            else
                prev = map.Layer[map.LayerCount - 1];

            ext2 = FindExtension(prev);

            // Both lookups go through FindExtension, so either layer lacking exactly one
            // LayerExtension throws before any timing is recorded.
            ext.AfterLayerDraw(curr.Name);
            ext2.BeforeLayerDraw(prev.Name);
        }

        public static void ClearExtensions(IMap map)
        {
            for (int i = 0; i < map.LayerCount; i++)
            {
                ILayerExtensions exts = map.Layer[i] as ILayerExtensions;
                if (exts == null)
                    continue;
                ClearExtensions(exts);
            }
        }

        static void ClearExtensions(ILayerExtensions exts)
        {
            // Runs from the last extension down, so removing one does not shift the indexes still
            // to be visited; extensions of other types are left in place.
            for (int i = exts.ExtensionCount - 1; i > -1; i--)
            {
                if (exts.get_Extension(i) is LayerExtension)
                    exts.RemoveExtension(i);
            }
        }

        /// <summary>
        /// Throws unless exactly one LayerExtension is attached, so a layer with none also throws
        /// even though the message speaks of more than one.
        /// </summary>
        public static LayerExtension FindExtension(ILayer layer)
        {
            List<LayerExtension> exts = FindExtensions(layer);
            if (exts.Count == 1)
                return exts[0];
            else
                throw new Exception("Layer " + layer.Name + " has more than one extension");
        }

        static List<LayerExtension> FindExtensions(ILayer layer)
        {
            ILayerExtensions exts = layer as ILayerExtensions;
            List<LayerExtension> found = new List<LayerExtension>();
            if (exts != null)
            {
                for (int i = 0; i < exts.ExtensionCount; i++)
                {
                    // Collects only extensions of this class, in attachment order, and returns an
                    // empty list for layers that do not support extensions.
                    if (exts.get_Extension(i) is LayerExtension)                        
                        found.Add(exts.get_Extension(i) as LayerExtension);
                }
            }
            return found;
        }

        public static void Summarize(IMap map, IMessages msgs)
        {
            msgs.Write(MessageLevel.inform, "Drawing Stats Summary");

            for(int i = 0; i < map.LayerCount; i++)
            {                
                ILayer lyr = map.Layer[i];
                List<LayerExtension> exts = FindExtensions(lyr);
                if (exts.Count == 0)
                    msgs.Write(MessageLevel.inform, lyr.Name + " has no layerextension");
                else
                {
                    // With several attached, the count is reported as a warning but only the first
                    // extension's timings are summarized.
                    if (exts.Count > 1)
                        msgs.Write(MessageLevel.warn, String.Concat(lyr.Name, " has ", exts.Count.ToString(), " layerextensions"));
                    SummaryStat summary = exts[0].Summarize();
                    string text = string.Format("{0} n={1} Max={2} Min={3} Mean={4}", lyr.Name, summary.Count, summary.Max, summary.Min, summary.Mean);
                    msgs.Write(MessageLevel.inform, text);
                }
            }
        }

        /// <summary>
        /// Opens a layer file through a map document, takes the first layer of the first map, and
        /// prints each listed layer interface it implements, so one layer can print several lines.
        /// </summary>
        public static void Testbing(string lyrFile)
        {
            ILayer lyr = null;
            IMapDocument mdoc = new MapDocumentClass();
            mdoc.Open(lyrFile, "");
            // The layer reference is taken before the document is closed and is still used for the
            // type checks after closing.
            lyr = mdoc.get_Layer(0, 0);
            mdoc.Close();

            if (lyr is IBasemapSubLayer)
                Debug.Print("basemapsublayer");
            if (lyr is IIMSMapLayer)
                Debug.Print("ims map layer");
            if (lyr is IMapServerLayer)
                Debug.Print("mapserverlayer");
            if (lyr is IWCSLayer)
                Debug.Print("wcs layer");
            if (lyr is IDataLayer)
                Debug.Print("data layer");
        }
    }

    public class DrawStat
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Duration in milliseconds from start to end; while EndTime still holds its default
        /// DateTime.MinValue the result is a large negative number.
        /// </summary>
        public double Millisecs { get { return EndTime.Subtract(StartTime).TotalMilliseconds; } }
    }

    /// <summary>
    /// Results of LayerExtension.Summarize; Summarize fills Max, Min, Count and Mean.
    /// </summary>
    public class SummaryStat
    {
        public double Max { get; set; }
        public double Min { get; set; }
        public int Count { get; set; }
        public double Mean { get; set; }
        public double Median { get; set; }
    }

}
