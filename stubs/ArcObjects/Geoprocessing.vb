' Stand-in for the desktop GIS SDK (ESRI.ArcGIS.Geoprocessing): tool, factory and parameter types.
Imports ESRI.ArcGIS.esriSystem
Imports ESRI.ArcGIS.Geodatabase

Namespace ESRI.ArcGIS.Geoprocessing
    Public Interface IGPFunction
        ReadOnly Property Name As String
        ReadOnly Property DisplayName As String
        ReadOnly Property FullName As IName
        ReadOnly Property ParameterInfo As IArray
        Sub Execute(paramvalues As IArray, trackcancel As ITrackCancel, envMgr As IGPEnvironmentManager, message As IGPMessages)
        ReadOnly Property MetadataFile As String
        Function IsLicensed() As Boolean
    End Interface

    Public Interface IGPFunction2
        Inherits IGPFunction
        Sub UpdateParameters(paramvalues As IArray, pEnvMgr As IGPEnvironmentManager)
        Sub UpdateMessages(paramvalues As IArray, pEnvMgr As IGPEnvironmentManager, Messages As IGPMessages)
    End Interface

    Public Interface IGPFunctionFactory
        ReadOnly Property Name As String
        ReadOnly Property [Alias] As String
        ReadOnly Property CLSID As UID
        Function GetFunction(name As String) As IGPFunction
        Function GetFunctionName(name As String) As IGPName
        Function GetFunctionNames() As IEnumGPName
        Function GetFunctionEnvironments() As IEnumGPEnvironment
    End Interface

    Public Interface IGPName
        Property Name As String
        Property Category As String
        Property Description As String
        Property DisplayName As String
        Property Factory As IGPFunctionFactory
    End Interface

    Public Class GPFunctionNameClass
        Implements IGPName, IName
        Public Property Name As String Implements IGPName.Name
        Public Property Category As String Implements IGPName.Category
        Public Property Description As String Implements IGPName.Description
        Public Property DisplayName As String Implements IGPName.DisplayName
        Public Property Factory As IGPFunctionFactory Implements IGPName.Factory
    End Class

    Public Interface IEnumGPName
        Function [Next]() As IGPName
        Sub Reset()
    End Interface

    ''' <summary>Filled through IArray, read through IEnumGPName.</summary>
    Public Class EnumGPNameClass
        Inherits ArrayClass
        Implements IEnumGPName
        Private m_Next As Integer

        Public Function [Next]() As IGPName Implements IEnumGPName.Next
            If m_Next >= Count Then Return Nothing
            m_Next += 1
            Return TryCast(Element(m_Next - 1), IGPName)
        End Function

        Public Sub Reset() Implements IEnumGPName.Reset
            m_Next = 0
        End Sub
    End Class

    Public Interface IEnumGPEnvironment
    End Interface

    Public Interface IGPEnvironment
        ReadOnly Property Name As String
    End Interface

    Public Interface IGPEnvironmentManager
        Function GetEnvironments() As IArray
        Function GetLocalEnvironments() As IArray
    End Interface

    Public Enum esriGPParameterDirection
        esriGPParameterDirectionInput
        esriGPParameterDirectionOutput
    End Enum

    Public Enum esriGPParameterType
        esriGPParameterTypeRequired
        esriGPParameterTypeDerived
    End Enum

    Public Interface IGPParameter
    End Interface

    Public Interface IGPParameter3
        Inherits IGPParameter
        ReadOnly Property Name As String
        ReadOnly Property Value As IGPValue
    End Interface

    Public Interface IGPParameterEdit3
        Property Name As String
        Property DisplayName As String
        Property DataType As IGPDataType
        Property Value As IGPValue
        Property ParameterType As esriGPParameterType
        Property Direction As esriGPParameterDirection
        Property Enabled As Boolean
    End Interface

    Public Class GPParameterClass
        Implements IGPParameter3, IGPParameterEdit3
        Public Property Name As String Implements IGPParameter3.Name, IGPParameterEdit3.Name
        Public Property DisplayName As String Implements IGPParameterEdit3.DisplayName
        Public Property DataType As IGPDataType Implements IGPParameterEdit3.DataType
        Public Property Value As IGPValue Implements IGPParameter3.Value, IGPParameterEdit3.Value
        Public Property ParameterType As esriGPParameterType Implements IGPParameterEdit3.ParameterType
        Public Property Direction As esriGPParameterDirection Implements IGPParameterEdit3.Direction
        Public Property Enabled As Boolean Implements IGPParameterEdit3.Enabled
    End Class

    Public Interface IGPUtilities2
        Function UnpackGPValue(value As Object) As IGPValue
        Sub PackGPValue(value As IGPValue, param As IGPParameter)
        Function GetEnvironment(environments As IArray, name As String) As IGPEnvironment
        Function OpenDataset(value As IGPValue) As Object
    End Interface

    Public Class GPUtilitiesClass
        Implements IGPUtilities2

        ''' <summary>A parameter gives its value; a value is its own.</summary>
        Public Function UnpackGPValue(value As Object) As IGPValue Implements IGPUtilities2.UnpackGPValue
            Dim param = TryCast(value, IGPParameter3)
            Return If(param Is Nothing, TryCast(value, IGPValue), param.Value)
        End Function

        Public Sub PackGPValue(value As IGPValue, param As IGPParameter) Implements IGPUtilities2.PackGPValue
            DirectCast(param, IGPParameterEdit3).Value = value
        End Sub

        Public Function GetEnvironment(environments As IArray, name As String) As IGPEnvironment Implements IGPUtilities2.GetEnvironment
            For i = 0 To environments.Count - 1
                Dim environment = TryCast(environments.Element(i), IGPEnvironment)
                If environment IsNot Nothing AndAlso String.Equals(environment.Name, name, StringComparison.OrdinalIgnoreCase) Then Return environment
            Next
            Return Nothing
        End Function

        ''' <summary>There is no geodatabase behind the stand-in.</summary>
        Public Function OpenDataset(value As IGPValue) As Object Implements IGPUtilities2.OpenDataset
            ' Every call throws here, whereas the desktop SDK opens the dataset that the value
            ' names.
            Throw New NotSupportedException("the SDK stand-in opens no datasets: " & value.GetAsText())
        End Function
    End Class
End Namespace
