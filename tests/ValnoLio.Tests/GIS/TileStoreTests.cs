/*
 * Checks that map tiles can be stored, read back, stitched into a base map and downloaded. The
 * stitching test stores only some tiles and expects the rest to be rebuilt from their parent
 * tiles. The download tests cover storage, plain files and a redownload of failed tiles, including
 * tiles lost while the tile server is stopped. Every test instance forces one shared
 * TileServerStandIn to start, and the server-down test stops and restarts that same instance.
 * Stored tiles are read back with GetGoogleTiteBytes, and Wait polls for up to about 30 seconds
 * for downloads to finish.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using ValnoLio.Panorama.Business.GIS;
using ValnoLio.Panorama.Business.GIS.SatellitePicture;
using ValnoLio.Panorama.Business.GIS.SatellitePicture.DownloadService;
using ValnoLio.Stubs.TileServer;
using Xunit;

namespace ValnoLio.Tests.GIS
{
    /// <summary>
    /// Tiles kept in the MongoDB stand-in of the "Mongo" collection (whose FileStorage.xml names it), and
    /// downloaded from the tile stand-in on the port of the GoogleServerUrl setting.
    /// </summary>
    [Collection("Mongo")]
    public class TileStoreTests
    {
        /// <summary>
        /// A region of 0.02° of longitude by 0.01° of latitude, shared by the stitching test and
        /// the storage download test.
        /// </summary>
        private static readonly WGS84DatumRange Area = new WGS84DatumRange(new WGS84Datum(116.38m, 39.90m), new WGS84Datum(116.40m, 39.91m));
        /// <summary>
        /// Lazy, so the server is built and started only once for the process, although xunit
        /// builds a new class instance for each test.
        /// </summary>
        private static readonly Lazy<TileServerStandIn> TileServer = new Lazy<TileServerStandIn>(() =>
        {
            var server = new TileServerStandIn(28480);
            server.Start();
            return server;
        });

        public TileStoreTests()
        {
            // Reading Value starts the server before any test body runs, and the result is
            // discarded.
            _ = TileServer.Value;
        }

        /// <summary>
        /// Decodes a PNG and samples the pixel at x 200, y 30 as a colour fingerprint of that tile.
        /// The image must be at least 201 by 31 pixels, and the Bitmap is disposed before the
        /// colour is returned.
        /// </summary>
        private static Color Centre(byte[] png)
        {
            using (var image = new Bitmap(new MemoryStream(png))) return image.GetPixel(200, 30);
        }

        private static bool Wait(Func<bool> done)
        {
            // Checks up to 300 times, 100 ms apart, and stops early once done holds. The check
            // after the loop makes the result reflect the final state.
            for (int i = 0; i < 300 && !done(); i++) Thread.Sleep(100);
            return done();
        }

        [Fact]
        public void Base_map_stitched_from_stored_tiles_and_tiles_rebuilt_from_parents()
        {
            // The test takes the first tile's zoom for every tile.
            var tiles = GoogleTileSystem.GetGoogleTileInfos(Area, 600, 400);
            int zoom = tiles[0].Zoom;
            // Tiles at even indexes are stored at their own zoom, and tiles at odd indexes get
            // only their parent one zoom level up, which has half the tile coordinates. For
            // example, tile 1687,776 has the parent 843,388 at zoom - 1.
            var stored = tiles.Where((t, i) => i % 2 == 0).ToList();
            var missing = tiles.Where((t, i) => i % 2 == 1).ToList();
            foreach (var t in stored) GoogleTileSystem.SaveGoogleTite(t.TX, t.TY, zoom, TileServerStandIn.Tile(t.TX, t.TY, zoom));
            foreach (var t in missing) GoogleTileSystem.SaveGoogleTite(t.TX / 2, t.TY / 2, zoom - 1, TileServerStandIn.Tile(t.TX / 2, t.TY / 2, zoom - 1));

            // The map can only fill the odd-index tiles from the parents saved above, because
            // those tiles have no bytes of their own.
            Image map = SatellistePicService.GetSingleImage(new Bounds(116.38, 39.90, 116.40, 39.91), new SizeF(600, 400), null);

            Assert.Equal(new Size(600, 400), map.Size);
            var colours = new HashSet<Color>();
            // Samples every 5th pixel in each direction, which gives 120 × 80 colours.
            using (var bitmap = new Bitmap(map))
                for (int x = 0; x < 600; x += 5)
                    for (int y = 0; y < 400; y += 5) colours.Add(bitmap.GetPixel(x, y));
            // Pure white would mean part of the map was left unfilled.
            Assert.DoesNotContain(Color.FromArgb(255, 255, 255), colours);
            // The first stored tile and the first rebuilt tile must both appear, shown by their
            // fingerprint colours.
            Assert.Contains(Centre(TileServerStandIn.Tile(stored[0].TX, stored[0].TY, zoom)), colours);
            Assert.Contains(Centre(TileServerStandIn.Tile(missing[0].TX / 2, missing[0].TY / 2, zoom - 1)), colours);
        }

        /// <summary>
        /// Draws every requested tile with TileServerStandIn.Tile, with no storage or network, so
        /// the edge test depends only on how GetGoogleBaseMap places tiles.
        /// </summary>
        private class GeneratedTiles : ITileImageProvider
        {
            public List<TileImage> GetTileImages(List<TileInfo> tileInfos)
            {
                return tileInfos.Select(t => new TileImage(TileServerStandIn.Tile(t.TX, t.TY, t.Zoom), t)).ToList();
            }
        }

        [Fact]
        public void A_base_map_starting_on_a_tile_edge_starts_with_that_tile()
        {
            // Longitude 0.001 lies in the first pixel column of tile 1 at zoom 1.
            var range = new WGS84DatumRange(new WGS84Datum(0.001m, 10m), new WGS84Datum(90m, 40m));
            // Column 0 at mid-height must come from a drawn tile rather than from white
            // background, and the map is disposed afterwards.
            using (Bitmap map = GoogleTileSystem.GetGoogleBaseMap(range, 1, new GeneratedTiles()))
                Assert.NotEqual(Color.White.ToArgb(), map.GetPixel(0, map.Height / 2).ToArgb());
        }

        [Fact]
        public void Tiles_of_a_region_downloaded_into_MongoDB_and_into_files()
        {
            // Two work items download zooms 12 and 13 into tile storage, with two retries for each
            // tile.
            var toStore = new GoogleMapService(new DownloadParam { WGS84DatumRange = Area, MinZoom = 12, MaxZoom = 13, WorkItemCount = 2, RetryCount = 2, DownloadInterval = 250, SaveType = SaveType.FileStorage });
            toStore.Start();
            // Zoom 12 is listed first, so expected[0] is a zoom 12 tile, as the fingerprint check
            // below assumes.
            var expected = EarthMercator.Wgs84RangeToGooogleTiles(Area, 12).Concat(EarthMercator.Wgs84RangeToGooogleTiles(Area, 13)).ToList();
            Assert.True(Wait(() => expected.All(t => GoogleTileSystem.GetGoogleTiteBytes(t.TX, t.TY, t.Zoom) != null)));
            // Matching fingerprints show that the stored bytes are the tile the server produced.
            Assert.Equal(Centre(TileServerStandIn.Tile(expected[0].TX, expected[0].TY, 12)), Centre(GoogleTileSystem.GetGoogleTiteBytes(expected[0].TX, expected[0].TY, 12)));

            // The same region again: its tiles are stored, and every item finishes with each tile counted once.
            var again = new GoogleMapService(new DownloadParam { WGS84DatumRange = Area, MinZoom = 12, MaxZoom = 13, WorkItemCount = 2, RetryCount = 2, DownloadInterval = 250, SaveType = SaveType.FileStorage });
            again.Start();
            // The second run must end inactive with every item at 100, which it can only do if
            // tiles that are already stored still count towards progress.
            Assert.True(Wait(() => !again.IsActive && again.GetGoogleMapWorkItemInfos().All(i => i.Progress == 100)));

            // The folder is resolved against the current directory.
            string folder = Path.GetFullPath("GIS-tiles");
            var toFiles = new GoogleMapService(new DownloadParam { WGS84DatumRange = Area, MinZoom = 11, MaxZoom = 11, WorkItemCount = 1, RetryCount = 2, DownloadInterval = 250, SaveType = SaveType.File, SavePath = folder, IsOverwrite = true });
            toFiles.Start();
            // The expected layout is folder/SMap/GMap{zoom}/{TX}-{TY}.png.
            var file = EarthMercator.Wgs84RangeToGooogleTiles(Area, 11).Select(t => Path.Combine(folder, "SMap", "GMap11", t.TX + "-" + t.TY + ".png")).ToList();
            Assert.True(Wait(() => file.All(File.Exists)));
            toFiles.Stop();

            // Tiles that failed are fetched again by the redownload.
            toStore.ErrorTiles = new List<TileInfo> { new TileInfo(843, 388, 10), new TileInfo(844, 388, 10) };
            toStore.StartReDownload();
            Assert.True(Wait(() => GoogleTileSystem.GetGoogleTiteBytes(843, 388, 10) != null && GoogleTileSystem.GetGoogleTiteBytes(844, 388, 10) != null));
            // Both the redownload and the first download are stopped, so no work outlives the
            // test.
            toStore.StopReDownload();
            toStore.Stop();
        }

        [Fact]
        public void Tiles_lost_while_the_tile_server_was_down_are_all_fetched_by_the_redownload()
        {
            // A small area at zoom 17 with a single retry, so tiles fail quickly once the server
            // is down.
            var area = new WGS84DatumRange(new WGS84Datum(116.380m, 39.900m), new WGS84Datum(116.388m, 39.905m));
            var service = new GoogleMapService(new DownloadParam { WGS84DatumRange = area, MinZoom = 17, MaxZoom = 17, WorkItemCount = 2, RetryCount = 1, DownloadInterval = 250, SaveType = SaveType.FileStorage });
            var tiles = EarthMercator.Wgs84RangeToGooogleTiles(area, 17);
            service.Start();
            // Waits for at least one stored tile, so the run is under way before the server stops.
            Assert.True(Wait(() => tiles.Any(t => GoogleTileSystem.GetGoogleTiteBytes(t.TX, t.TY, 17) != null)));
            // Stopping the shared server mid-run makes the remaining tiles fail.
            TileServer.Value.Dispose();
            try
            {
                // Failed tiles still count towards progress: the run must finish with every item
                // at 100 even though some tiles are missing.
                Assert.True(Wait(() => !service.IsActive && service.GetGoogleMapWorkItemInfos().All(i => i.Progress == 100)));
                Assert.Contains(tiles, t => GoogleTileSystem.GetGoogleTiteBytes(t.TX, t.TY, 17) == null);
            }
            finally
            {
                // Restarts the server in finally, so later tests find it running even if the
                // asserts above fail.
                TileServer.Value.Start();
            }

            // No ErrorTiles are set here, so the redownload must use the failures collected by the
            // run above.
            service.StartReDownload();
            Assert.True(Wait(() => tiles.All(t => GoogleTileSystem.GetGoogleTiteBytes(t.TX, t.TY, 17) != null)));
            service.StopReDownload();
        }

        [Fact]
        public void A_redownload_that_has_finished_leaves_a_later_download_running()
        {
            var service = new GoogleMapService(new DownloadParam { WGS84DatumRange = Area, MinZoom = 9, MaxZoom = 9, WorkItemCount = 1, RetryCount = 2, DownloadInterval = 250, SaveType = SaveType.FileStorage });
            // The redownload runs on a service that has never been started.
            service.ErrorTiles = new List<TileInfo> { new TileInfo(420, 193, 9) };
            service.StartReDownload();
            Assert.True(Wait(() => GoogleTileSystem.GetGoogleTiteBytes(420, 193, 9) != null));

            // A normal download started after the redownload has finished must still run to the
            // end.
            service.Start();
            var tiles = EarthMercator.Wgs84RangeToGooogleTiles(Area, 9);
            Assert.True(Wait(() => tiles.All(t => GoogleTileSystem.GetGoogleTiteBytes(t.TX, t.TY, 9) != null)));
            service.Stop();
        }
    }
}
