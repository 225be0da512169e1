// Stand-in for the platform's mathematics library: units, colours, paints and legends as plain data,
// geographic shapes, the relative UTM zone (projected with ProjNET) and the shapefile parser
// (read with NetTopologySuite.IO.Esri.Shapefile).
namespace Solribex.Mathematics.Model.Dimensions.Length
{
    public record Metre(double Value);
}

namespace Solribex.Mathematics.Model.Dimensions.PlaneAngle
{
    public record ArcDegree(double Value);
}

namespace Solribex.Mathematics.Infraestrutura.Math
{
    public record Segundos(double Value);
}

namespace Solribex.Mathematics.Model.Drawing
{
    public record Color(byte A, byte R, byte G, byte B);

    public static class Colors
    {
        public static Color Red { get; } = new(255, 255, 0, 0);
        public static Color Yellow { get; } = new(255, 255, 255, 0);
        public static Color Green { get; } = new(255, 0, 128, 0);
        public static Color Blue { get; } = new(255, 0, 0, 255);
    }

    public record Paint(float StrokeWidth, Color Color, bool IsAntialias);
}

namespace Solribex.Mathematics.Model.Legends
{
    using Solribex.Mathematics.Model.Drawing;

    /// <summary>How a map layer is painted.</summary>
    public abstract record LegendWithPaint;

    /// <summary>One colour and paint for every value.</summary>
    public record LegendaFixa(Color Color, Paint Paint) : LegendWithPaint;

    /// <summary>The colours spread over the values from minimum to maximum.</summary>
    public record LegendaCustomColorStrategy(Color[] Colors, double Minimo, double Maximo, float StrokeWidth, bool IsAntialias)
        : LegendWithPaint;
}

namespace Solribex.Mathematics.Model.Geographic
{
    using Solribex.Mathematics.Model.Dimensions.PlaneAngle;

    public record Position2D(ArcDegree Latitude, ArcDegree Longitude);

    public record GeoPolyLine2D(Position2D[] Positions);

    public record GeoPolygon2D(Position2D[] Positions);

    /// <summary>What is known of an imported polygon shape.</summary>
    public class InformacaoShapePoligono
    {
    }
}

namespace Solribex.Mathematics.Model.Geometry.DoublePrecision
{
    public record Point2D(double X, double Y)
    {
        public static Point2D Zero { get; } = new(0, 0);

        public double Distance(Point2D outro) => System.Math.Sqrt(System.Math.Pow(X - outro.X, 2) + System.Math.Pow(Y - outro.Y, 2));
    }

    public record PolyLine2D(Point2D[] Points);

    public record Polygon2D(PolyLine2D PolyLine2D);

    /// <summary>One record of a shapefile.</summary>
    public abstract record Shape;

    public record PolygonShape(Polygon2D[] Polygons) : Shape;

    public record PolyLineShape(PolyLine2D[] PolyLines) : Shape;

    public record ShapeFile(Shape[] Shapes);
}

namespace Solribex.Mathematics.Model.GeoMapping
{
    using ProjNet.CoordinateSystems;
    using ProjNet.CoordinateSystems.Transformations;
    using Solribex.Mathematics.Model.Geographic;
    using Solribex.Mathematics.Model.Geometry.DoublePrecision;

    /// <summary>A UTM position in metres, relative to the zone's origin.</summary>
    public record UtmPosition(double Easting, double Northing)
    {
        public Point2D ToMetrePoint() => new(Easting, Northing);
    }

    /// <summary>The UTM zone of an origin, measuring every position from that origin.</summary>
    public class UtmZoneRelative
    {
        private readonly ICoordinateTransformation transformacao;
        private readonly double origemX;
        private readonly double origemY;

        public UtmZoneRelative(Position2D origem)
        {
            var zona = (int)System.Math.Floor((origem.Longitude.Value + 180) / 6) % 60 + 1;
            var utm = ProjectedCoordinateSystem.WGS84_UTM(zona, origem.Latitude.Value >= 0);
            transformacao = new CoordinateTransformationFactory()
                .CreateFromCoordinateSystems(GeographicCoordinateSystem.WGS84, utm);
            (origemX, origemY) = transformacao.MathTransform.Transform(origem.Longitude.Value, origem.Latitude.Value);
        }

        public UtmPosition ConvertGeoToUtm(Position2D posicao)
        {
            var (x, y) = transformacao.MathTransform.Transform(posicao.Longitude.Value, posicao.Latitude.Value);
            return new UtmPosition(x - origemX, y - origemY);
        }
    }
}

namespace Solribex.Mathematics.Infraestrutura.Shapefile
{
    using NetTopologySuite.Geometries;
    using Solribex.Mathematics.Model.Geometry.DoublePrecision;

    /// <summary>Reads a shapefile's .shp and .dbf into polygon and polyline shapes, X longitude and Y latitude.</summary>
    public static class ShapefileParser
    {
        public static ShapeFile ReadShapeFile(Stream shp, Stream dbf)
        {
            var feicoes = NetTopologySuite.IO.Esri.Shapefile.ReadAllFeatures(shp, dbf);
            return new ShapeFile(feicoes.Select(f => Converter(f.Geometry)).Where(s => s != null).ToArray());
        }

        private static Shape Converter(Geometry geometria)
        {
            switch (geometria)
            {
                case Polygon or MultiPolygon:
                    return new PolygonShape(Partes(geometria)
                        .Select(p => new Polygon2D(Linha(((Polygon)p).ExteriorRing))).ToArray());
                case LineString or MultiLineString:
                    return new PolyLineShape(Partes(geometria).Select(Linha).ToArray());
                default:
                    return null;
            }
        }

        private static IEnumerable<Geometry> Partes(Geometry geometria) =>
            Enumerable.Range(0, geometria.NumGeometries).Select(geometria.GetGeometryN);

        private static PolyLine2D Linha(Geometry linha) =>
            new(linha.Coordinates.Select(c => new Point2D(c.X, c.Y)).ToArray());
    }
}
