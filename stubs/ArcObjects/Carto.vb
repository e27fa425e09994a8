' Stand-in for the desktop GIS SDK (ESRI.ArcGIS.Carto and ESRI.ArcGIS.Display): maps that raise draw events
' without rendering, feature layers, and map documents read from a small XML file:
' <MapDocument><Map><Layer Name="Points"/></Map><PageLayout><Text Name="Title"/><Group><Text/></Group></PageLayout></MapDocument>
Imports System.Collections.Generic
Imports System.Runtime.InteropServices
Imports System.Xml.Linq
Imports ESRI.ArcGIS.Display

Namespace ESRI.ArcGIS.Display
    Public Interface IDisplay
    End Interface

    Public Enum esriDrawPhase
        esriDPGeography = 1
        esriDPAnnotation = 2
        esriDPSelection = 4
    End Enum
End Namespace

Namespace ESRI.ArcGIS.Carto
    Public Interface ILayer
        Property Name As String
    End Interface

    <ComImport, Guid("88349781-B478-4C1B-864B-2A944B3B389A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)>
    Public Interface ILayerExtensions
        ReadOnly Property ExtensionCount As Integer
        ReadOnly Property Extension(index As Integer) As Object
        Sub AddExtension(ext As Object)
        Sub RemoveExtension(index As Integer)
    End Interface

    Public Interface IDataLayer
    End Interface

    Public Interface IBasemapSubLayer
    End Interface

    Public Interface IIMSMapLayer
    End Interface

    Public Interface IMapServerLayer
    End Interface

    Public Interface IWCSLayer
    End Interface

    Public Class FeatureLayerClass
        Implements ILayer, ILayerExtensions, IDataLayer
        Private ReadOnly m_Extensions As New List(Of Object)
        Public Property Name As String Implements ILayer.Name

        Public ReadOnly Property ExtensionCount As Integer Implements ILayerExtensions.ExtensionCount
            Get
                Return m_Extensions.Count
            End Get
        End Property

        Public ReadOnly Property Extension(index As Integer) As Object Implements ILayerExtensions.Extension
            Get
                Return m_Extensions(index)
            End Get
        End Property

        Public Sub AddExtension(ext As Object) Implements ILayerExtensions.AddExtension
            m_Extensions.Add(ext)
        End Sub

        Public Sub RemoveExtension(index As Integer) Implements ILayerExtensions.RemoveExtension
            m_Extensions.RemoveAt(index)
        End Sub
    End Class

    <ComImport, Guid("8BA7CEFC-17DD-4CC7-A0D7-479DEA352236"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)>
    Public Interface IMap
        ReadOnly Property LayerCount As Integer
        ReadOnly Property Layer(index As Integer) As ILayer
        Sub AddLayer(layer As ILayer)
    End Interface

    Public Interface IViewManager
        Property VerboseEvents As Boolean
    End Interface

    Public Delegate Sub IActiveViewEvents_AfterItemDrawEventHandler(Index As Short, display As IDisplay, phase As esriDrawPhase)

    Public Interface IActiveViewEvents_Event
        Event AfterItemDraw As IActiveViewEvents_AfterItemDrawEventHandler
    End Interface

    Public Interface IActiveView
        Sub Refresh()
    End Interface

    Public Class MapClass
        Implements IMap, IViewManager, IActiveViewEvents_Event, IActiveView
        Private ReadOnly m_Layers As New List(Of ILayer)
        Public Property VerboseEvents As Boolean Implements IViewManager.VerboseEvents
        Public Event AfterItemDraw As IActiveViewEvents_AfterItemDrawEventHandler Implements IActiveViewEvents_Event.AfterItemDraw

        Public ReadOnly Property LayerCount As Integer Implements IMap.LayerCount
            Get
                Return m_Layers.Count
            End Get
        End Property

        Public ReadOnly Property Layer(index As Integer) As ILayer Implements IMap.Layer
            Get
                Return m_Layers(index)
            End Get
        End Property

        Public Sub AddLayer(layer As ILayer) Implements IMap.AddLayer
            m_Layers.Add(layer)
        End Sub

        ''' <summary>Draws phase by phase, bottom layer first; each drawn item is reported only in verbose mode.</summary>
        Public Sub Refresh() Implements IActiveView.Refresh
            For Each phase In {esriDrawPhase.esriDPGeography, esriDrawPhase.esriDPAnnotation, esriDrawPhase.esriDPSelection}
                For index = m_Layers.Count - 1 To 0 Step -1
                    ' The display argument is always Nothing here, unlike the desktop SDK, which
                    ' passes the display being drawn to, so handlers must not use it.
                    If VerboseEvents Then RaiseEvent AfterItemDraw(CShort(index), Nothing, phase)
                Next
            Next
        End Sub
    End Class

    Public Interface IElement
    End Interface

    Public Interface ITextElement
    End Interface

    Public Interface IElementProperties
        Property Name As String
    End Interface

    <ComImport, Guid("922AB85C-FB35-4975-B140-9DB48BE5515B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)>
    Public Interface IGroupElement
        ReadOnly Property ElementCount As Integer
        ReadOnly Property Element(index As Integer) As IElement
    End Interface

    Public Class TextElementClass
        Implements IElement, ITextElement, IElementProperties
        Public Property Name As String Implements IElementProperties.Name
    End Class

    Public Class GroupElementClass
        Implements IElement, IGroupElement
        Friend ReadOnly Elements As New List(Of IElement)

        Public ReadOnly Property ElementCount As Integer Implements IGroupElement.ElementCount
            Get
                Return Elements.Count
            End Get
        End Property

        Public ReadOnly Property Element(index As Integer) As IElement Implements IGroupElement.Element
            Get
                Return Elements(index)
            End Get
        End Property
    End Class

    Public Interface IPageLayout
    End Interface

    Public Interface IGraphicsContainer
        Function [Next]() As IElement
        Sub Reset()
    End Interface

    Public Class PageLayoutClass
        Implements IPageLayout, IGraphicsContainer
        Friend ReadOnly Elements As New List(Of IElement)
        Private m_Next As Integer

        Public Function [Next]() As IElement Implements IGraphicsContainer.Next
            If m_Next >= Elements.Count Then Return Nothing
            m_Next += 1
            Return Elements(m_Next - 1)
        End Function

        Public Sub Reset() Implements IGraphicsContainer.Reset
            m_Next = 0
        End Sub
    End Class

    <ComImport, Guid("20C4B2B9-C08B-46D6-A622-C3441935A51E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)>
    Public Interface IMapDocument
        Sub Open(sDocument As String, bsPassword As String)
        Sub Close()
        ReadOnly Property PageLayout As IPageLayout
        ReadOnly Property Layer(mapIndex As Integer, layerIndex As Integer) As ILayer
        ReadOnly Property Map(mapIndex As Integer) As IMap
    End Interface

    Public Class MapDocumentClass
        Implements IMapDocument
        Private m_Maps As New List(Of IMap)
        Private m_PageLayout As PageLayoutClass

        ''' <summary>
        ''' bsPassword is ignored and sDocument is read as the small XML layout described above,
        ''' unlike the desktop SDK, which opens binary map documents and uses the password for
        ''' protected ones.
        ''' </summary>
        Public Sub Open(sDocument As String, bsPassword As String) Implements IMapDocument.Open
            Dim document = XDocument.Load(sDocument)
            m_Maps.Clear()
            For Each mapElement In document.Root.<Map>
                Dim map As New MapClass()
                For Each layerElement In mapElement.<Layer>
                    map.AddLayer(New FeatureLayerClass With {.Name = layerElement.@Name})
                Next
                m_Maps.Add(map)
            Next
            m_PageLayout = New PageLayoutClass()
            For Each element In document.Root.<PageLayout>.Elements()
                m_PageLayout.Elements.Add(ReadElement(element))
            Next
        End Sub

        Private Shared Function ReadElement(element As XElement) As IElement
            If element.Name = "Text" Then Return New TextElementClass With {.Name = element.@Name}
            Dim group As New GroupElementClass()
            For Each child In element.Elements()
                group.Elements.Add(ReadElement(child))
            Next
            Return group
        End Function

        Public Sub Close() Implements IMapDocument.Close
            m_Maps.Clear()
            m_PageLayout = Nothing
        End Sub

        Public ReadOnly Property PageLayout As IPageLayout Implements IMapDocument.PageLayout
            Get
                Return m_PageLayout
            End Get
        End Property

        Public ReadOnly Property Layer(mapIndex As Integer, layerIndex As Integer) As ILayer Implements IMapDocument.Layer
            Get
                Return m_Maps(mapIndex).Layer(layerIndex)
            End Get
        End Property

        Public ReadOnly Property Map(mapIndex As Integer) As IMap Implements IMapDocument.Map
            Get
                Return m_Maps(mapIndex)
            End Get
        End Property
    End Class
End Namespace
