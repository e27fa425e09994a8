' Stand-in for the desktop GIS SDK (ESRI.ArcGIS.esriSystem): arrays, cancel tracking, names and UIDs.
Imports System.Collections.Generic
Imports System.Runtime.InteropServices

Namespace ESRI.ArcGIS.esriSystem
    <ComImport, Guid("D9B544CA-E1C8-44BE-80B7-193802E747F9"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)>
    Public Interface IArray
        ReadOnly Property Count As Integer
        ReadOnly Property Element(index As Integer) As Object
        Sub Add(unk As Object)
    End Interface

    Public Class ArrayClass
        Implements IArray
        Private ReadOnly m_Items As New List(Of Object)

        Public ReadOnly Property Count As Integer Implements IArray.Count
            Get
                Return m_Items.Count
            End Get
        End Property

        Public ReadOnly Property Element(index As Integer) As Object Implements IArray.Element
            Get
                Return m_Items(index)
            End Get
        End Property

        Public Sub Add(unk As Object) Implements IArray.Add
            m_Items.Add(unk)
        End Sub
    End Class

    Public Interface ITrackCancel
        Function [Continue]() As Boolean
    End Interface

    Public Class CancelTrackerClass
        Implements ITrackCancel
        Private m_Cancelled As Boolean

        Public Sub Cancel()
            m_Cancelled = True
        End Sub

        ''' <summary>
        ''' Continue reflects only calls to Cancel, unlike the desktop SDK's cancel tracker, which
        ''' can also stop on a key press or click.
        ''' </summary>
        Public Function [Continue]() As Boolean Implements ITrackCancel.Continue
            Return Not m_Cancelled
        End Function
    End Class

    Public Interface IName
    End Interface

    Public Interface UID
        Property Value As Object
    End Interface

    Public Class UIDClass
        Implements UID
        Public Property Value As Object Implements UID.Value
    End Class
End Namespace
