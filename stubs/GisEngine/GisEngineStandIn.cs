/*
 * Stand-in for the GIS engine (IGISEngine), the outside GIS host that can't be had here. It is
 * built into ValnoLio.Panorama.Business.GIS and chosen by GisConfig.xml's GISEngine value
 * "ValnoLio.Stubs.GisEngine.GisEngineStandIn, ValnoLio.Panorama.Business.GIS". It keeps the
 * features it is given in memory for the life of the process, one layer per GeoSpatialTable, each
 * feature as its [GeoSpatial] field values plus its coordinates; a feature whose key fields
 * (MI_PRINX) match a kept one replaces it. DeleteByCondition and GetExtent take the conditions the
 * code writes, "FIELD = value" (e.g. PANORAMATASKID = 42, PANORAMAPOINTID = 5, MI_PRINX = 5).
 * GetPrintBox draws the kept features inside the box into a PNG.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using ValnoLio.Panorama.Business.GIS;
using ValnoLio.Panorama.Business.GIS.Core;
using ValnoLio.Panorama.Business.GIS.GeoSpatialEntity;
using ValnoLio.Panorama.Business.GIS.GeoSpatialHelper;

namespace ValnoLio.Stubs.GisEngine
{
    public class GisEngineStandIn : IGISEngine
    {
        /// <summary>A kept feature: its layer, field values and coordinates.</summary>
        public class Feature
        {
            public string Layer;
            public Dictionary<string, object> Fields = new Dictionary<string, object>();
            public List<IOrdinate> Ordinates = new List<IOrdinate>();
        }

        private static readonly List<Feature> features = new List<Feature>();

        /// <summary>The features kept in one layer (table name), copied.</summary>
        public static List<Feature> Layer(string layer)
        {
            lock (features) return features.Where(f => f.Layer == layer).ToList();
        }

        public void Init()
        {
        }

        public void CreateFeature(IGeoSpatialBaseInfo feature)
        {
            var kept = new Feature { Layer = LayerOf(feature.GetType()) };
            var keys = new List<string>();
            foreach (var field in GeoSpatialHelper.GetGeoSpatialProperty(feature))
            {
                kept.Fields[field.Key] = field.Value.GetValue(feature, null);
                var mapping = (GeoSpatialAttribute)field.Value.GetCustomAttributes(typeof(GeoSpatialAttribute), true)[0];
                if (mapping.IsKey) keys.Add(field.Key);
            }
            kept.Ordinates.AddRange(feature.OrdinateCollection);
            lock (features)
            {
                features.RemoveAll(f => f.Layer == kept.Layer && keys.All(k => Equals(f.Fields[k], kept.Fields[k])));
                features.Add(kept);
            }
        }

        public bool DeleteByCondition(Type geoEntityType, string condition)
        {
            string layer = LayerOf(geoEntityType);
            lock (features)
            {
                var matched = Select(layer, condition);
                if (matched == null) return false;
                features.RemoveAll(matched.Contains);
                return true;
            }
        }

        public Bounds GetExtent<T>(string sqlWhere) where T : IGeoSpatialBaseInfo
        {
            List<Feature> matched;
            lock (features) matched = Select(LayerOf(typeof(T)), sqlWhere) ?? new List<Feature>();
            var points = matched.SelectMany(f => f.Ordinates).ToList();
            if (points.Count == 0) return Bounds.Empty;
            return new Bounds(points.Min(p => p.Lon), points.Min(p => p.Lat), points.Max(p => p.Lon), points.Max(p => p.Lat));
        }

        /// <summary>
        /// The box is bbox ("minLon,minLat,maxLon,maxLat") or, when that is empty, boxList[pageIndex];
        /// lines are drawn blue, points red, on a white width × height PNG.
        /// </summary>
        public byte[] GetPrintBox(List<Bounds> boxList, string bbox, float width, float height, int pageIndex)
        {
            Bounds box = string.IsNullOrEmpty(bbox) ? boxList[pageIndex] : new Bounds(bbox);
            Func<IOrdinate, PointF> toPixel = p => new PointF(
                (float)((p.Lon - box.Left) / (box.Right - box.Left) * width),
                (float)((box.Top - p.Lat) / (box.Top - box.Bottom) * height));
            List<Feature> all;
            lock (features) all = features.ToList();
            using (var image = new Bitmap((int)width, (int)height))
            using (var g = Graphics.FromImage(image))
            using (var stream = new MemoryStream())
            {
                g.Clear(Color.White);
                foreach (var f in all.Where(f => f.Ordinates.Count > 1))
                    g.DrawLines(new Pen(Color.Blue, 2), f.Ordinates.Select(toPixel).ToArray());
                foreach (var f in all.Where(f => f.Ordinates.Count == 1))
                {
                    PointF p = toPixel(f.Ordinates[0]);
                    g.FillEllipse(Brushes.Red, p.X - 4, p.Y - 4, 8, 8);
                }
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        public void CloseAllLayer()
        {
        }

        public void Dispose()
        {
        }

        private static string LayerOf(Type geoEntityType)
        {
            return GeoSpatialHelper.GetGeoSpatialTable(geoEntityType).GeoSpatialTableName;
        }

        /// <summary>The layer's features meeting "FIELD = value"; null when the condition can't be read.</summary>
        private static List<Feature> Select(string layer, string condition)
        {
            string[] parts = condition.Split('=');
            if (parts.Length != 2) return null;
            string field = parts[0].Trim().ToUpperInvariant();
            string value = parts[1].Trim().Trim('\'');
            var inLayer = features.Where(f => f.Layer == layer).ToList();
            if (inLayer.Count > 0 && !inLayer[0].Fields.ContainsKey(field)) return null;
            return inLayer.Where(f => Convert.ToString(f.Fields[field], CultureInfo.InvariantCulture) == value).ToList();
        }
    }
}
