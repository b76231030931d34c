/*
 * Represents a rectangular map extent as four doubles: left, bottom, right and top. It can be
 * built from raw numbers, two corner points, a four-part comma string or a four-element array. A
 * static all-zero template backs both Empty and IsEmpty. Empty hands out a clone, so callers can
 * change it without changing what IsEmpty compares against. BoundsAdd grows a scope in place to
 * cover another, and ToString prints the sides in the same order the string constructor reads
 * them.
 */
using System;
using System.Globalization;

namespace ValnoLio.Panorama.DataEntity.Gis
{
    /// <summary>
    /// 获取或设置 一个范围边框
    /// </summary>
    public class GisScope : ICloneable
    {
        private double _left;
      
        private double _bottom;
      
        private double _right;
       
        private double _top;

        /// <summary>
        /// Shared template for the empty scope. It is only ever cloned, never returned, so its
        /// zeros stay fixed for IsEmpty.
        /// </summary>
        private static GisScope empty = new GisScope(0.0, 0.0, 0.0, 0.0);

        /// <summary>
        /// 构建一个空边界
        /// </summary>
        public static GisScope Empty { get { return (GisScope)empty.Clone(); } }

        /// <summary>
        /// 构造函数 （范围左下，右下，右上，左上坐标）
        /// </summary>
        /// <param name="left"></param>
        /// <param name="bottom"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        public GisScope(double left, double bottom, double right, double top)
        {
            // No ordering is checked, so a left greater than right, or a bottom greater than top,
            // is stored as given.
            Left = left;
            Bottom = bottom;
            Right = right;
            Top = top;
        }

        public GisScope(ILonLat minLonLat, ILonLat maxLonLat)
        {
            // The first point supplies the left and bottom sides and the second the right and top.
            // Passing them in swapped order gives an inverted scope without any error.
            this.Left = minLonLat.Lon;
            this.Bottom = minLonLat.Lat;
            Right = maxLonLat.Lon;
            Top = maxLonLat.Lat;
        }

        /// <summary>
        /// 通过用逗号分隔的经纬度范围值构建视口范围
        /// </summary>
        /// <param name="strLonLat">如： "90,32.12,120,34"：90经度，32.12纬度，120经度，34纬度，90和32.12构成的坐标在32.12和34构成的坐标的西南方向；120和34构成的坐标在32.12和130构成的坐标东北方向 如果出现 120,32.12,90,34组成范围，则会出现交叉123交叉地带或者它们的范围或出现最大值-120到120的情况 特别注意不要出现</param>
        public GisScope(string strLonLat)
        {
            string[] strArray = strLonLat.Split(',');
            // Exactly four parts are needed. "90,32" splits into two and throws, and a trailing
            // comma such as "90,32,120,34," gives five and also throws.
            if (!(strArray != null && strArray.Length == 4))
            {
                throw new ArgumentException("构建范围边框的字符串格式不正确", "strLonLat");
            }
            double[] lonlat = new double[4];
            double temp = 0.0;
            for (int i = 0; i < strArray.Length; i++)
            {
                // Each part is parsed with the invariant culture. Surrounding spaces are accepted,
                // but an empty or non-numeric part throws. "90,32.12,120,34" gives Left 90, Bottom
                // 32.12, Right 120, Top 34.
                if (double.TryParse(strArray[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp))
                {
                    lonlat[i] = temp;
                }
                else
                {
                    throw new ArgumentException("构建范围边框的字符串格式不正确，无法转换为数值", "strLonLat");
                }
            }
            this.Left = lonlat[0];
            this.Bottom = lonlat[1];
            this.Right = lonlat[2];
            this.Top = lonlat[3];
        }
        /// <summary>
        /// 通过数组构建视口范围
        /// </summary>
        /// <param name="arrayLonLat"></param>
        public GisScope(double [] arrayLonLat)
        {
            if (!(arrayLonLat!=null && arrayLonLat.Length==4))
            {
                throw new ArgumentException("构建范围边框的数组数量应为4个数值", "strLonLat");
            }
            
            // The values are copied out of the array, so later changes to the caller's array do
            // not affect this scope.
            this.Left = arrayLonLat[0];
            this.Bottom = arrayLonLat[1];
            this.Right = arrayLonLat[2];
            this.Top = arrayLonLat[3];
        }
        /// <summary>
        /// 范围左边坐标
        /// </summary>
        public double Left
        {
            get { return _left; }
            set { _left = value; }
        }
        /// <summary>
        /// 范围下边坐标
        /// </summary>
        public double Bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }
        /// <summary>
        /// 范围右边坐标
        /// </summary>
        public double Right
        {
            get { return _right; }
            set { _right = value; }
        }
        /// <summary>
        /// 范围上边坐标
        /// </summary>
        public double Top
        {
            get { return _top; }
            set { _top = value; }
        }

        /// <summary>
        /// 是否是空
        /// </summary>
        /// <param name="bounds"></param>
        /// <returns></returns>
        public static bool IsEmpty(GisScope bounds)
        {
            // Checks for exact equality with the all-zero template, and bounds must not be null. A
            // degenerate scope such as 5,5,5,5 is not empty.
            return bounds.Left == empty.Left && bounds.Bottom == empty.Bottom && bounds.Right == empty.Right && bounds.Top == empty.Top;
        }

        /// <summary>
        /// 复制一份新的
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The copy gets its own four sides, so the copy and the source can be changed
            // independently.
            GisScope gscope = new GisScope(0, 0, 0, 0);
            gscope.Top = this.Top;
            gscope.Left = this.Left;
            gscope.Right = this.Right;
            gscope.Bottom = this.Bottom;
            return gscope;
        }

        /// <summary>
        /// 用字符串“{0},{1},{2},{3}”描述范围，分别为范围左边坐标，下边坐标，右边坐标，上边坐标
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", this.Left, this.Bottom, this.Right, this.Top);
        }

        /// <summary>
        /// 相加范围使其合并取最大的范围的边框
        /// </summary>
        /// <param name="bounds">范围边框</param>
        public void BoundsAdd(GisScope bounds)
        {
            if (bounds != null)
            {
                // Keeps the smaller left and bottom and the larger right and top, so (0,0,10,10)
                // plus (5,-2,20,8) becomes (0,-2,20,10). A null argument changes nothing. Merging
                // into Empty keeps the origin, so Empty plus (5,5,10,10) gives (0,0,10,10).
                this.Left = this.Left < bounds.Left ? this.Left : bounds.Left;
                this.Bottom = this.Bottom < bounds.Bottom ? this.Bottom : bounds.Bottom;
                this.Right = this.Right > bounds.Right ? this.Right : bounds.Right;
                this.Top = this.Top > bounds.Top ? this.Top : bounds.Top;
            }
        }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            // The exact runtime type must match, so an instance of a derived type never equals a
            // GisScope.
            if (obj == null || obj.GetType() != GetType()) return false;

            GisScope Item = (GisScope)obj;
            return Item != null && (this.Left == Item.Left)
                && (this.Right == Item.Right)
                && (this.Top == Item.Top)
                && (this.Bottom == Item.Bottom);

        }

        public override int GetHashCode()
        {
            int hash = 57; int multiplier = hash;
            // Only Left feeds the hash, as 27 times 57 times the hash of Left. This keeps equal
            // scopes on equal hashes because Equals requires an equal Left. Scopes that differ
            // only in their other sides share a hash.
            hash = (27 * multiplier) * this.Left.GetHashCode();
            return hash;
        }
    }
}
