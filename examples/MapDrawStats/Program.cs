// Example: times the drawing of a map document's layers and reads its page layout through IxnoVia's public
// classes. `MapDrawStats.exe <map document> <log file>`
using System;
using System.Diagnostics;
using ESRI.ArcGIS.Carto;
using IxnoVia.GPContainer;

namespace MapDrawStats
{
    static class Program
    {
        static void Main(string[] args)
        {
            IMapDocument doc = new MapDocumentClass();
            doc.Open(args[0], "");
            IMap map = doc.get_Map(0);
            IMessages msgs = new Messages(args[1], null, null);
            msgs.WireListener(map);
            ((IActiveView)map).Refresh();
            ((IActiveView)map).Refresh();
            msgs.UnWireListener(map);
            foreach (Message message in msgs.MessageList)
                Console.WriteLine("{0}: {1}", message.MessageLevel, message.Msg);

            // Util.GetLayout is left out: the stand-in document is no COM object to release.
            foreach (string name in Util.GetNamedTextElements(doc.PageLayout).Keys)
                Console.WriteLine("named text element: " + name);
            doc.Close();

            Debug.Listeners.Add(new TextWriterTraceListener(Console.Out));
            LayerExtension.Testbing(args[0]);
            Console.WriteLine("available disk on /: {0} bytes", Messages.AvailableDisk("/"));
        }
    }
}
