' Stand-in for the desktop GIS SDK (ESRI.ArcGIS.ADF.CATIDs, and the namespaces ESRI.ArcGIS.Controls and
' ESRI.ArcGIS.DataSourcesGDB, of which nothing is called): the GP function factory component category.
Imports Microsoft.Win32

Namespace ESRI.ArcGIS.ADF.CATIDs
    Public NotInheritable Class GPFunctionFactories
        ''' <summary>The category that the geoprocessing host looks for under Implemented Categories.</summary>
        Public Const ID As String = "{E831D30B-2CAF-459D-9ABB-0605953F2E5A}"

        ''' <summary>regKey is HKEY_CLASSES_ROOT\CLSID\{guid}.</summary>
        Public Shared Sub Register(regKey As String)
            Registry.ClassesRoot.CreateSubKey(CategoryKey(regKey)).Close()
        End Sub

        Public Shared Sub Unregister(regKey As String)
            Registry.ClassesRoot.DeleteSubKey(CategoryKey(regKey), False)
        End Sub

        Private Shared Function CategoryKey(regKey As String) As String
            Return regKey.Substring(regKey.IndexOf("\"c) + 1) & "\Implemented Categories\" & ID
        End Function
    End Class
End Namespace

Namespace ESRI.ArcGIS.Controls
    Friend Class Placeholder
    End Class
End Namespace

Namespace ESRI.ArcGIS.DataSourcesGDB
    Friend Class Placeholder
    End Class
End Namespace
