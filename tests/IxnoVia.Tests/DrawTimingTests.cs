/*
 * Checks that wiring a Messages object to a two-layer map logs a timing line for each layer draw
 * over two refreshes. Unwiring must then write a per-layer summary, take the layer extensions off
 * and detach the draw handler.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using IxnoVia.GPContainer;
using Xunit;

namespace IxnoVia.Tests
{
    public class DrawTimingTests
    {
        [Fact]
        public void WiredMapLogsDrawTimesAndSummaryUntilUnwired()
        {
            IMap map = new MapClass();
            map.AddLayer(new FeatureLayerClass { Name = "Points" });
            map.AddLayer(new FeatureLayerClass { Name = "Roads" });
            Messages msgs = new Messages(null);

            msgs.WireListener(map);
            ((IActiveView)map).Refresh();
            ((IActiveView)map).Refresh();
            msgs.UnWireListener(map);

            List<string> lines = msgs.MessageList.Select(m => m.Msg).ToList();
            Assert.Contains("pointsdraw esriDPGeography", lines);
            Assert.Contains(lines, l => l.StartsWith("2 Points ") && l.EndsWith(" millisecs"));
            Assert.Contains(lines, l => l.StartsWith("1 Roads ") && l.EndsWith(" millisecs"));
            Assert.Contains("Drawing Stats Summary", lines);
            Assert.Contains(lines, l => l.StartsWith("Points n=2 Max="));
            // The timing started for Roads after the last draw is still open and stays out of the summary.
            string roads = lines.Single(l => l.StartsWith("Roads n=1 Max="));
            Assert.DoesNotContain("-", roads);

            // Only layer 0 is checked, and unwiring has to leave it with no extensions.
            Assert.Equal(0, ((ILayerExtensions)map.Layer[0]).ExtensionCount);
            ((IActiveView)map).Refresh();
            // A refresh after unwiring must add nothing to the list, which shows the AfterItemDraw
            // handler is gone.
            Assert.Equal(lines.Count, msgs.MessageList.Count);
        }
    }
}
