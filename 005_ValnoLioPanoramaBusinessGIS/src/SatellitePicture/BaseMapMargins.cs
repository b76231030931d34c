/*
 * Holds the four decimal margins used when cutting a base map. All four default to zero, and they
 * are settable individually or all at once.
 */
namespace ValnoLio.Panorama.Business.GIS.SatellitePicture
{
    /// <summary>
    /// 切图边距
    /// </summary>
    public class BaseMapMargins
    {
        #region 【Fields】

        /// <summary>
        /// Margins left unset stay zero, and no range or sign checks are made anywhere.
        /// </summary>
        private decimal _Bottom = 0;
        private decimal _Left = 0;
        private decimal _Right = 0;
        private decimal _Top = 0;

        #endregion

        #region 【Properties】

        public decimal Bottom
        {
            get { return _Bottom; }
            set { _Bottom = value; }
        }
        public decimal Left
        {
            get { return _Left; }
            set { _Left = value; }
        }
        public decimal Right
        {
            get { return _Right; }
            set { _Right = value; }
        }
        public decimal Top
        {
            get { return _Top; }
            set { _Top = value; }
        }
        #endregion

        #region 【构造函数】

        public BaseMapMargins()
        {
        }

        /// <summary>
        /// The argument order is left, right, top, bottom, which differs from the field order
        /// above. Positional calls must follow this order.
        /// </summary>
        public BaseMapMargins(decimal left, decimal right, decimal top, decimal bottom)
        {
            this.Left = left;
            this.Right = right;
            this.Top = top;
            this.Bottom = bottom;
        }
        #endregion
    }
}
