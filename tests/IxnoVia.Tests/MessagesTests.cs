/*
 * Tests how Messages writes to a geoprocessing message list, a log file and its own list, and how
 * Continue reports cancellation. It also tests the name lookup of text elements on a page layout,
 * the refusal of a layer without an extension and the free-space query.
 */
using System;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using IxnoVia.GPContainer;
using Xunit;

namespace IxnoVia.Tests
{
    public class MessagesTests
    {
        [Fact]
        public void WriteGoesToGPMessagesLogAndListAndContinueStopsOnCancel()
        {
            string log = Path.GetTempFileName();
            IGPMessages gpMessages = new GPMessagesClass();
            CancelTrackerClass tracker = new CancelTrackerClass();
            Messages msgs = new Messages(log, gpMessages, tracker);

            msgs.Write(MessageLevel.inform, "a");
            msgs.Write(MessageLevel.warn, "b");
            msgs.Write(MessageLevel.error, "c");
            Assert.True(msgs.Continue());
            // Once the tracker is cancelled, Continue returns false and also records a warning,
            // which is why four messages are expected below.
            tracker.Cancel();
            Assert.False(msgs.Continue());

            Assert.Equal(new[] { esriGPMessageType.esriGPMessageTypeInformative, esriGPMessageType.esriGPMessageTypeWarning, esriGPMessageType.esriGPMessageTypeError, esriGPMessageType.esriGPMessageTypeWarning },
                Enumerable.Range(0, gpMessages.Count).Select(i => gpMessages.GetMessage(i).Type).ToArray());
            Assert.Equal(-1, gpMessages.GetMessage(2).ErrorCode);
            string[] lines = File.ReadAllLines(log);
            Assert.EndsWith("warn: trackcancel canceled", lines[3]);
            Assert.EndsWith("error: c", lines[2]);
            Assert.Equal(new[] { "a", "b", "c", "trackcancel canceled" }, msgs.MessageList.Select(m => m.Msg));
            Assert.Equal(MessageLevel.warn, msgs.MessageList[1].MessageLevel);
        }

        [Fact]
        public void NamedTextElementsAreFoundInGroupsOnceEachIgnoringCase()
        {
            string file = Path.GetTempFileName();
            // The layout holds two elements named Title in different case, one unnamed element and
            // two elements inside a group. The lookup must search the group, skip the unnamed one
            // and keep one entry per name.
            File.WriteAllText(file, "<MapDocument><PageLayout><Text Name='Title'/><Text/><Group><Text Name='Author'/><Text Name='TITLE'/></Group></PageLayout></MapDocument>");
            IMapDocument doc = new MapDocumentClass();
            doc.Open(file, "");
            IGraphicsContainer container = (IGraphicsContainer)doc.PageLayout;
            IElement title = container.Next();
            // Next moved the container's cursor past the first element, and Reset rewinds it so
            // the lookup below walks the container from its start.
            container.Reset();

            var elements = Util.GetNamedTextElements(doc.PageLayout);
            Assert.Equal(new[] { "Author", "Title" }, elements.Keys);
            // The lookup ignores case, and the first Title in document order is kept rather than
            // the grouped TITLE.
            Assert.Same(title, elements["title"]);
        }

        [Fact]
        public void LayerWithoutExtensionIsRefused()
        {
            Exception e = Assert.Throws<Exception>(() => LayerExtension.FindExtension(new FeatureLayerClass { Name = "Points" }));
            Assert.Contains("Points", e.Message);
        }

        [Fact]
        public void AvailableDiskIsMinusOneForANameThatIsNoDrive()
        {
            Assert.Equal(-1, Messages.AvailableDisk("no such drive"));
            Assert.True(Messages.AvailableDisk(Path.GetPathRoot(Path.GetTempPath())) > 0);
        }
    }
}
