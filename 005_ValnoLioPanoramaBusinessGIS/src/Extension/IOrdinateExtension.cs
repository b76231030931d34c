/*
 * Supplies spherical geodesy helpers on IOrdinate: great-circle distance in metres, initial
 * bearing in degrees, the point reached from a start given a bearing and distance, and a bounding
 * box built from four such points. Distance scales by a datum radius in metres, while
 * DestinationTo divides by a mean radius in kilometres, so its distance argument must be in
 * kilometres. calcRang converts from metres before calling it.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Panorama.Business.GIS.GeoSpatialEntity;

namespace ValnoLio.Panorama.Business.GIS.Extension
{
    public static class IOrdinateExtension
    {
        /// <summary>
        /// 地球平均半径，单位 千米
        /// </summary>
        private const double RE = 6371;

        /// <summary>
        /// 计算两点位置的距离，返回两点的距离，单位 米
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static double distVincenty(this IOrdinate p1, IOrdinate p2)
        {
            // Passes longitude before latitude and always selects the WGS84 radius.
            return DistanceOfTwoPoints(p1.Lon, p1.Lat, p2.Lon, p2.Lat, GaussSphere.WGS84);
        }

        /// <summary> 
        /// 计算两点位置的距离，返回两点的距离，单位 米 
        /// 该公式为GOOGLE提供，误差小于0.2米 
        /// </summary> 
        /// <param name="lng1">第一点经度</param> 
        /// <param name="lat1">第一点纬度</param> 
        /// <param name="lng2">第二点经度</param> 
        /// <param name="lat2">第二点纬度</param> 
        /// <returns></returns> 
        public static double DistanceOfTwoPoints(double lng1,
            double lat1, double lng2, double lat2, GaussSphere gs)
        {
            double radLat1 = Rad(lat1);
            double radLat2 = Rad(lat2);
            double a = radLat1 - radLat2;
            double b = Rad(lng1) - Rad(lng2);
            // Haversine central angle in radians. For two points one degree of latitude apart on
            // the same meridian, a is 0.0174533 and the angle equals a, which times 6378137 gives
            // about 111319.49 metres.
            double result = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2)
                + Math.Cos(radLat1) * Math.Cos(radLat2)
                * Math.Pow(Math.Sin(b / 2), 2)));
            // Each datum scales the angle by its own radius in metres. Any value outside the enum
            // falls back to the Beijing54 figure.
            switch (gs)
            {
                case GaussSphere.Beijing54:
                    result *= 6378245;
                    break;
                case GaussSphere.Xian80:
                    result *= 6378140;
                    break;
                case GaussSphere.WGS84:
                    result *= 6378137;
                    break;
                default:
                    result *= 6378245;
                    break;
            }
            // Rounds to four decimal places, e.g. 111319.49079 becomes 111319.4908. Math.Round
            // here sends exact midpoints to the even neighbour.
            result = Math.Round(result * 10000) / 10000;
            return result;
        }

        /// <summary>
        /// 度 --> 弧度
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        private static double Rad(double d)
        {
            return (d * Math.PI / 180.0);
        }

        private static double rad(double x)
        {
            return x * Math.PI / 180;
        }
        /// <summary>
        /// 计算两点位置的Bearing 单位度
        /// </summary>
        /// <param name="pointStart"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        public static double BearingTo(this IOrdinate pointStart, IOrdinate endPoint)
        {
            var lat1 = ToRad(pointStart.Lat);
            var lat2 = ToRad(endPoint.Lat);
            var lon = ToRad(endPoint.Lon - pointStart.Lon);

            var y = Math.Sin(lon) * Math.Cos(lat2);
            var x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(lon);
            // Atan2 of the east component y and the north component x gives the initial bearing
            // measured clockwise from north, in the range -180 to 180 degrees.
            var psi = Math.Atan2(y, x);

            // Adding 360 and taking the remainder maps the bearing into 0 up to 360, e.g. due west
            // gives -90 and returns 270, while due east along the equator gives 90.
            return (ToDeg(psi) + 360) % 360;
        }

        /// <summary>
        /// 计算终点位置
        /// 
        /// This methods computes the destination point given distance 
        /// and bearing from start point 
        /// </summary>
        /// <param name="pointStart"></param>
        /// <param name="bearing">方位</param>
        /// <param name="distance">距离 单位应该为千米</param>
        /// <returns></returns>
        public static IOrdinate DestinationTo(this IOrdinate pointStart,
            double bearing, double distance)
        {
            // Angular distance in radians. At 1 km this is 1/6371, about 0.000157.
            var d = distance / RE; // convert dist to angular distance in radians
            var brng = ToRad(bearing);
            var lat1 = ToRad(pointStart.Lat);
            var lon1 = ToRad(pointStart.Lon);
            var lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(d) +
            Math.Cos(lat1) * Math.Sin(d) * Math.Cos(brng));
            var lon2 = lon1 + Math.Atan2(Math.Sin(brng) * Math.Sin(d) * Math.Cos(lat1),
                                 Math.Cos(d) - Math.Sin(lat1) * Math.Sin(lat2));
            // Wraps the longitude into -π to π, e.g. a result of 190 degrees becomes (190 + 540)
            // mod 360 - 180 = -170 degrees.
            lon2 = (lon2 + 3 * Math.PI) % (2 * Math.PI) - Math.PI; // normalise to -180...+180
            // The point is built in degrees, with longitude passed first.
            IOrdinate point = new Ordinate(ToDeg(lon2), ToDeg(lat2));
            return point;
        }

        /// <summary> 
        /// 度 --> 弧度
        /// 
        /// Converts numeric degrees to radians 
        /// 
        /// </summary>
        /// <param name="degrees"></param>
        /// <returns></returns>
        public static double ToRad(this double degrees)
        {
            return degrees * Math.PI / (180);
        }

        /// <summary>
        /// 弧度 --> 度
        /// 
        /// Converts radians to numeric (signed) degrees 
        /// 
        /// </summary>
        /// <param name="radians"></param>
        /// <returns></returns>
        public static double ToDeg(this double radians)
        {
            return radians * (180) / Math.PI;
        }

        /// <summary>
        /// 计算范围：西侧经度、东侧经度、南侧纬度、北侧纬度
        /// </summary>
        /// <param name="point"></param>
        /// <param name="distance"></param>
        /// <returns></returns>
        public static List<double> calcRang(this IOrdinate point, double distance)
        {
            // The input distance is in metres, but DestinationTo expects kilometres. For example,
            // 1000 m at the equator moves north by about 0.008993 degrees of latitude.
            var dis = distance / 1000; // 米 - > 公里

            var northPoint = point.DestinationTo(0, dis).Lat;//正北方向上的坐标（纬度）
            var eastPoint = point.DestinationTo(90, dis).Lon;//正东方点的坐标（经度）
            var southPoint = point.DestinationTo(180, dis).Lat;//正南方点的坐标（纬度）
            var westPoint = point.DestinationTo(270, dis).Lon;//正西方点的坐标（经度）
            // The returned order is west, east, south, north, unlike the north, east, south, west
            // order of the calls above.
            List<double> lstCenterLatLng = new List<double>
                                               {
                                                   westPoint,
                                                   eastPoint,
                                                   southPoint,
                                                   northPoint
                                               };
            return lstCenterLatLng;
        }

        /// <summary>
        /// Selects which radius DistanceOfTwoPoints multiplies by.
        /// </summary>
        public enum GaussSphere
        {
            /// <summary>
            /// 北京54
            /// </summary>
            Beijing54,
            /// <summary>
            /// 西安80
            /// </summary>
            Xian80,
            /// <summary>
            /// WGS84坐标系
            /// </summary>
            WGS84
        }
    }
}
