/*
 * Tests the factory's tool list and a full run of the Sleeper Tool: input text goes in, and
 * messages plus the SecondsCounted output text come back. It covers a normal run, a cancelled run
 * and an empty input.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using IxnoVia.GPContainer;
using Xunit;

namespace IxnoVia.Tests
{
    public class SleeperToolTests
    {
        [Fact]
        public void FactoryListsSleeperToolInTestingAndRefusesUnknownNames()
        {
            IGPFunctionFactory factory = new GPFactory();
            IEnumGPName names = factory.GetFunctionNames();
            IGPName name = names.Next();
            Assert.Equal("Sleeper Tool", name.Name);
            Assert.Equal("Testing", name.Category);
            Assert.Null(names.Next());
            // An unknown name throws NotImplementedException, the exception the ArcToolbox stub's
            // FindTool catches before it tries the next factory.
            Assert.Throws<NotImplementedException>(() => factory.GetFunction("Waker Tool"));
        }

        /// <summary>Runs the tool as the host does; returns its messages and SecondsCounted.</summary>
        static Tuple<IGPMessage[], string> Run(string seconds, ITrackCancel tracker)
        {
            // Follows the same steps as the ArcToolbox stub: set input 0 from text, call
            // UpdateParameters and UpdateMessages, then Execute with a null environment manager.
            IGPFunction2 tool = (IGPFunction2)new GPFactory().GetFunction("Sleeper Tool");
            IArray parameters = tool.ParameterInfo;
            IGPParameterEdit3 input = (IGPParameterEdit3)parameters.Element[0];
            input.Value = input.DataType.CreateValue(seconds);
            IGPMessages messages = new GPMessagesClass();
            tool.UpdateParameters(parameters, null);
            tool.UpdateMessages(parameters, null, messages);
            tool.Execute(parameters, tracker, null, messages);
            return Tuple.Create(Enumerable.Range(0, messages.Count).Select(messages.GetMessage).ToArray(),
                ((IGPParameter3)parameters.Element[1]).Value.GetAsText());
        }

        [Fact]
        public void RunCountsEachSecond()
        {
            Tuple<IGPMessage[], string> run = Run("2", new CancelTrackerClass());
            // Two seconds give one message naming the assembly file, then one message per second
            // counted from 0, and the output 2.
            Assert.Equal(new[] { typeof(GPFactory).Assembly.Location, "0", "1" }, run.Item1.Select(m => m.Description));
            Assert.Equal("2", run.Item2);
        }

        [Fact]
        public void CancelledRunAbortsWithTheCountSoFar()
        {
            CancelTrackerClass tracker = new CancelTrackerClass();
            // Cancelling before Execute stops the tool before its first count, so the output stays
            // 0 and the last message is an abort.
            tracker.Cancel();
            Tuple<IGPMessage[], string> run = Run("2", tracker);
            Assert.Equal(esriGPMessageType.esriGPMessageTypeAbort, run.Item1.Last().Type);
            Assert.Equal("trackcanceled", run.Item1.Last().Description);
            Assert.Equal("0", run.Item2);
        }

        [Fact]
        public void EmptySecondsIsAnError()
        {
            IGPMessage error = Run("", new CancelTrackerClass()).Item1.Single();
            Assert.Equal(esriGPMessageType.esriGPMessageTypeError, error.Type);
            // The empty input gets through validation to Execute and fails there, leaving this
            // error as the only message in the list.
            Assert.Equal("Unhandled exception: unable to parse Seconds from: ", error.Description);
        }
    }
}
