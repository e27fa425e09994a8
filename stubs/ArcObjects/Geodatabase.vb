' Stand-in for the desktop GIS SDK (ESRI.ArcGIS.Geodatabase): geoprocessing messages and whole-number values.
Imports System.Collections.Generic

Namespace ESRI.ArcGIS.Geodatabase
    Public Enum esriGPMessageType
        esriGPMessageTypeInformative
        esriGPMessageTypeWarning
        esriGPMessageTypeError
        esriGPMessageTypeAbort
    End Enum

    Public Interface IGPMessage
        Property Type As esriGPMessageType
        Property Description As String
        Property ErrorCode As Integer
    End Interface

    Public Class GPMessageClass
        Implements IGPMessage
        Public Property Type As esriGPMessageType Implements IGPMessage.Type
        Public Property Description As String Implements IGPMessage.Description
        Public Property ErrorCode As Integer Implements IGPMessage.ErrorCode
    End Class

    Public Interface IGPMessages
        Sub Add(message As IGPMessage)
        Sub AddError(errorCode As Integer, text As String)
        Sub AddWarning(text As String)
        Sub AddMessage(text As String)
        ReadOnly Property Count As Integer
        Function GetMessage(index As Integer) As IGPMessage
    End Interface

    Public Class GPMessagesClass
        Implements IGPMessages
        Private ReadOnly m_Messages As New List(Of IGPMessage)

        Public Sub Add(message As IGPMessage) Implements IGPMessages.Add
            m_Messages.Add(message)
        End Sub

        Public Sub AddError(errorCode As Integer, text As String) Implements IGPMessages.AddError
            Add(New GPMessageClass With {.Type = esriGPMessageType.esriGPMessageTypeError, .ErrorCode = errorCode, .Description = text})
        End Sub

        Public Sub AddWarning(text As String) Implements IGPMessages.AddWarning
            Add(New GPMessageClass With {.Type = esriGPMessageType.esriGPMessageTypeWarning, .Description = text})
        End Sub

        Public Sub AddMessage(text As String) Implements IGPMessages.AddMessage
            Add(New GPMessageClass With {.Type = esriGPMessageType.esriGPMessageTypeInformative, .Description = text})
        End Sub

        Public ReadOnly Property Count As Integer Implements IGPMessages.Count
            Get
                Return m_Messages.Count
            End Get
        End Property

        Public Function GetMessage(index As Integer) As IGPMessage Implements IGPMessages.GetMessage
            Return m_Messages(index)
        End Function
    End Class

    Public Interface IGPValue
        Function GetAsText() As String
        Sub SetAsText(text As String)
    End Interface

    ''' <summary>A whole number kept as its text; empty text is an empty value.</summary>
    Public Class GPLongClass
        Implements IGPValue
        Private m_Text As String = ""

        Public Function GetAsText() As String Implements IGPValue.GetAsText
            Return m_Text
        End Function

        Public Sub SetAsText(text As String) Implements IGPValue.SetAsText
            m_Text = If(String.IsNullOrEmpty(text), "", Integer.Parse(text).ToString())
        End Sub
    End Class

    Public Interface IGPDataType
        Function CreateValue(text As String) As IGPValue
    End Interface

    Public Class GPLongTypeClass
        Implements IGPDataType

        Public Function CreateValue(text As String) As IGPValue Implements IGPDataType.CreateValue
            Dim value As New GPLongClass()
            value.SetAsText(text)
            Return value
        End Function
    End Class

    Public Interface ITable
    End Interface

    Public Interface IFeatureClass
    End Interface
End Namespace
