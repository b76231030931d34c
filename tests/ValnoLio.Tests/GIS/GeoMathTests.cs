/*
 * Checks the geographic helpers against known figures. It covers Vincenty distance, bearing and
 * destination on Ordinate, and Google and Baidu tile indices for a point. It also covers a round
 * trip through Web Mercator, the tiles covering a range, and the zoom chosen to fit a range into a
 * picture. Tolerances are given to Assert.Equal as decimal places, so each figure must match to
 * that many digits.
 */
using System.Linq;
using ValnoLio.Panorama.Business.GIS;
using ValnoLio.Panorama.Business.GIS.Extension;
using ValnoLio.Panorama.Business.GIS.SatellitePicture;
using Xunit;

namespace ValnoLio.Tests.GIS
{
    public class GeoMathTests
    {
        [Fact]
        public void Distance_bearing_destination_and_range_of_ordinates()
        {
            var start = new Ordinate(116.391, 39.907);

            // One degree of latitude comes to 111319.4908 m, which is 6378137 × π / 180, one
            // degree of arc on the WGS84 equatorial radius.
            Assert.Equal(111319.4908, start.distVincenty(new Ordinate(116.391, 40.907)), 4);
            // Due east along the equator is bearing 90.
            Assert.Equal(90, new Ordinate(0, 0).BearingTo(new Ordinate(1, 0)), 6);
            IOrdinate north = start.DestinationTo(0, 1);
            // Going 1 km north raises latitude by 1 / 6371 rad, about 0.008993°.
            Assert.Equal(39.907 + 1 / 6371.0 * 180 / System.Math.PI, north.Lat, 9);
            // DestinationTo takes kilometres on the mean radius (6371 km), the distance is on the WGS84 radius.
            Assert.Equal(1000 * 6378137.0 / 6371000, start.distVincenty(start.DestinationTo(45, 1)), 1);
            var range = start.calcRang(1000); // west, east, south, north
            Assert.True(range[0] < 116.391 && range[1] > 116.391 && range[2] < 39.907 && range[3] > 39.907);
        }

        [Fact]
        public void Wgs84_mercator_pixel_and_tile_conversions()
        {
            var beijing = new WGS84Datum(116.391m, 39.907m);
            // Zoom 10 has 1024 columns, and (116.391 + 180) / 360 × 1024 = 843.07 gives column
            // 843; the Mercator y of 39.907° gives row 388, counted from the north.
            TileInfo google = GoogleTileSystem.Wgs84ToGoogleTile(beijing, 10);
            Assert.Equal(new[] { 843, 388 }, new[] { google.TX, google.TY });
            TileInfo baidu = BaiduTileSystem.Wgs84ToBaiduTile(beijing, 18);
            Assert.Equal(new[] { 50611, 18954 }, new[] { baidu.TX, baidu.TY });

            // Converting to Web Mercator and back must return the same point to six decimals.
            WGS84Datum back = EarthMercator.WebMercatorToWgs84(EarthMercator.Wgs84ToWebMercator(beijing));
            Assert.Equal(116.391, (double)back.Longitude, 6);
            Assert.Equal(39.907, (double)back.Latitude, 6);

            var range = new WGS84DatumRange(new WGS84Datum(116.3m, 39.8m), new WGS84Datum(116.5m, 40.0m));
            var tiles = EarthMercator.Wgs84RangeToGooogleTiles(range, 12);
            // Columns 3371..3373 and rows 1550..1553 (counted from the north), listed from the south-west.
            Assert.Equal("3371-1553 3372-1553 3373-1553 3371-1552 3372-1552 3373-1552 3371-1551 3372-1551 3373-1551 3371-1550 3372-1550 3373-1550",
                string.Join(" ", tiles.Select(t => t.TX + "-" + t.TY)));
        }

        [Fact]
        public void Tile_maths_at_the_zoom_edges()
        {
            var world = new WGS84DatumRange(new WGS84Datum(-179.9m, -85m), new WGS84Datum(179.9m, 85m));
            // At zoom 0 a single tile covers the world.
            Assert.Equal(new[] { "0-0" }, EarthMercator.Wgs84RangeToGooogleTiles(world, 0).Select(t => t.TX + "-" + t.TY));
            // At zoom 1 the world is 2 × 2 tiles, listed from the south row (1) up and from west
            // to east within a row.
            Assert.Equal(new[] { "0-1", "1-1", "0-0", "1-0" }, EarthMercator.Wgs84RangeToGooogleTiles(world, 1).Select(t => t.TX + "-" + t.TY));

            // Google rows count from the north: the top row is 0 and the bottom one 2^z - 1.
            TileInfo northWest = GoogleTileSystem.Wgs84ToGoogleTile(new WGS84Datum(-179.9m, 85m), 3);
            TileInfo southEast = GoogleTileSystem.Wgs84ToGoogleTile(new WGS84Datum(179.9m, -85m), 3);
            Assert.Equal(new[] { 0, 0, 7, 7 }, new[] { northWest.TX, northWest.TY, southEast.TX, southEast.TY });

            // The zoom chosen for a picture stays within 0..19.
            Assert.Equal(0, EarthMercator.GetZoom(world, 256, 256, false).zoom);
            var tiny = new WGS84DatumRange(new WGS84Datum(116.391m, 39.907m), new WGS84Datum(116.3911m, 39.9071m));
            // A range 0.0001° across drawn 4000 pixels wide would need a finer zoom than 19, and
            // is held at 19.
            Assert.Equal(19, EarthMercator.GetZoom(tiny, 4000, 4000).zoom);

            // There is no parent above zoom 0 to rebuild a tile from.
            Assert.Null(GoogleTileSystem.GetZoomGoogleTiteBytes(0, 0, 0));
        }

        [Fact]
        public void Zoom_0_reports_its_own_resolution()
        {
            // A base map divides by this resolution.
            var world = new WGS84DatumRange(new WGS84Datum(-179.9m, -85m), new WGS84Datum(179.9m, 85m));
            Zoom coarsest = EarthMercator.GetZoom(world, 256, 256, false);
            // The Zoom for level 0 must carry the same Resolution that GetTileResolutionByZoom(0)
            // gives.
            Assert.Equal((0, EarthMercator.GetTileResolutionByZoom(0)), (coarsest.zoom, coarsest.Resolution));
        }
    }
}
