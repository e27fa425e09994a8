using ESRI.ArcGIS.Carto;

namespace IxnoVia.GPContainer
{
    public partial class Messages
    {
        /// <summary>
        /// The mirror of UnWireListener: adds a LayerExtension to each layer and attaches the
        /// AfterItemDraw handler. VerboseEvents is set because per-item draw events are only raised
        /// in verbose mode.
        /// </summary>
        public void WireListener(IMap map)
        {
            m_Map = map;
            IViewManager vm = (IViewManager)map;
            vm.VerboseEvents = true;
            IActiveViewEvents_Event avEvents = map as IActiveViewEvents_Event;
            LayerExtension.AddExtensions(map, this);
            m_ActiveViewEventsAfterItemDraw = new IActiveViewEvents_AfterItemDrawEventHandler(OnActiveViewEventsItemDraw);
            avEvents.AfterItemDraw += m_ActiveViewEventsAfterItemDraw;
        }
    }
}
