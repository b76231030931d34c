/*
 * Serializable latitude/longitude pair that always reports EPSG:4326 as its coordinate system,
 * whatever values it holds.
 */
using System;

namespace ValnoLio.Panorama.Business.GIS
{
    [Serializable]
    public class Ordinate:IOrdinate
    {
         #region 【Fields】
	
	    private double _Lat;
        private double _Lon;
	
	    #endregion

        #region【Properties】
        public double Lat
        {
            get { return _Lat; }
            set { _Lat = value; }
        }
        public double Lon
        {
            get { return _Lon; }
            set { _Lon = value; }
        }
        public string CoordSys
        {
            get { return "EPSG:4326"; }
        }
        #endregion

        #region【构造函数】
        /// <summary>
        /// Longitude comes first here, then latitude, which is the reverse of the property order.
        /// Positional callers must follow this order.
        /// </summary>
        public Ordinate(double lon,double lat)
        {
            this.Lat = lat;
            this.Lon = lon;
        }
        public Ordinate()
        {
        }
        #endregion
    }
}
