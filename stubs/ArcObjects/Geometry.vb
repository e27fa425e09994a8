' Stand-in for the desktop GIS SDK (ESRI.ArcGIS.Geometry): WGS 1984 and its UTM zones, projected through ProjNET.
Imports ProjNet.CoordinateSystems
Imports ProjNet.CoordinateSystems.Transformations

Namespace ESRI.ArcGIS.Geometry
    Public Enum esriSRGeoCSType
        esriSRGeoCS_WGS1984 = 4326
    End Enum

    Public Interface ISpatialReference
    End Interface

    Public Interface IGeographicCoordinateSystem
        Inherits ISpatialReference
    End Interface

    Public Interface IProjectedCoordinateSystem
        Inherits ISpatialReference
    End Interface

    Friend MustInherit Class ReferenceSystem
        Implements ISpatialReference
        Friend ReadOnly System As CoordinateSystem

        Protected Sub New(system As CoordinateSystem)
            Me.System = system
        End Sub
    End Class

    Friend Class GeographicReferenceSystem
        Inherits ReferenceSystem
        Implements IGeographicCoordinateSystem

        Friend Sub New(system As CoordinateSystem)
            MyBase.New(system)
        End Sub
    End Class

    Friend Class ProjectedReferenceSystem
        Inherits ReferenceSystem
        Implements IProjectedCoordinateSystem

        Friend Sub New(system As CoordinateSystem)
            MyBase.New(system)
        End Sub
    End Class

    Public Interface ISpatialReferenceFactory3
        Function CreateGeographicCoordinateSystem(gcsType As Integer) As IGeographicCoordinateSystem
        Function CreateProjectedCoordinateSystem(pcsType As Integer) As IProjectedCoordinateSystem
    End Interface

    Public Class SpatialReferenceEnvironmentClass
        Implements ISpatialReferenceFactory3

        Public Function CreateGeographicCoordinateSystem(gcsType As Integer) As IGeographicCoordinateSystem Implements ISpatialReferenceFactory3.CreateGeographicCoordinateSystem
            ' Only WGS 1984 (4326) is accepted and any other code throws, unlike the desktop SDK,
            ' whose factory builds many predefined geographic systems.
            If gcsType <> esriSRGeoCSType.esriSRGeoCS_WGS1984 Then Throw New ArgumentException("unknown geographic coordinate system: " & gcsType)
            Return New GeographicReferenceSystem(GeographicCoordinateSystem.WGS84)
        End Function

        ''' <summary>WGS 1984 UTM zones: 32601 to 32660 north, 32701 to 32760 south.</summary>
        Public Function CreateProjectedCoordinateSystem(pcsType As Integer) As IProjectedCoordinateSystem Implements ISpatialReferenceFactory3.CreateProjectedCoordinateSystem
            Dim zone = pcsType Mod 100
            ' Only WGS 1984 UTM codes pass and any other projected system throws, unlike the
            ' desktop SDK; for 32633, zone is 33 and the prefix 326 selects the northern
            ' hemisphere.
            If zone < 1 OrElse zone > 60 OrElse (pcsType \ 100 <> 326 AndAlso pcsType \ 100 <> 327) Then Throw New ArgumentException("unknown projected coordinate system: " & pcsType)
            Return New ProjectedReferenceSystem(ProjectedCoordinateSystem.WGS84_UTM(zone, pcsType \ 100 = 326))
        End Function
    End Class

    Public Interface IPoint
        Property X As Double
        Property Y As Double
        Property SpatialReference As ISpatialReference
        Sub Project(newReferenceSystem As ISpatialReference)
    End Interface

    Public Class PointClass
        Implements IPoint
        Public Property X As Double Implements IPoint.X
        Public Property Y As Double Implements IPoint.Y
        Public Property SpatialReference As ISpatialReference Implements IPoint.SpatialReference

        ''' <summary>Converts X and Y into the new system; a point with no system only takes it on.</summary>
        Public Sub Project(newReferenceSystem As ISpatialReference) Implements IPoint.Project
            Dim source = TryCast(SpatialReference, ReferenceSystem)
            Dim target = DirectCast(newReferenceSystem, ReferenceSystem)
            If source IsNot Nothing Then
                Dim transform = New CoordinateTransformationFactory().CreateFromCoordinateSystems(source.System, target.System)
                Dim xy = transform.MathTransform.Transform(New Double() {X, Y})
                X = xy(0)
                Y = xy(1)
            End If
            SpatialReference = newReferenceSystem
        End Sub
    End Class
End Namespace
