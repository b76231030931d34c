/*
 * Holds an axis-aligned map extent as four doubles and offers several ways to build one: from
 * numbers, coordinate pairs, a comma string or an array, all in the order minLon, minLat, maxLon,
 * maxLat. ToString writes the same order the string constructor reads, and BoundsAdd widens an
 * extent in place to cover another. The all-zero Empty value is shared through clones, and IsEmpty
 * tests against it.
 */
using System;

namespace ValnoLio.Panorama.Business.GIS
{
    /// <summary>
    /// 范围边框结构
    /// </summary>
    public class Bounds : ICloneable
    {
        /// <summary>
        /// Shared template for Empty; it is only handed out as clones, so callers changing a
        /// returned Empty cannot alter what IsEmpty compares against.
        /// </summary>
        private static Bounds empty = new Bounds(0d, 0d, 0d, 0d);

        //通过构造函数传递的参数，为采用4326编码的经度和纬度值
        //Left为minLon，Bottom为minLat，Right为maxLon，Top为maxLat
        /// <summary>
        /// 实例化地图边框
        /// </summary>
        /// <param name="left">范围的左边界</param>
        /// <param name="bottom">范围的底边界</param>
        /// <param name="right">范围的右边界</param>
        /// <param name="top">范围的顶边界</param>
        public Bounds(double left, double bottom, double right, double top)
        {
            this.Left = left;
            this.Bottom = bottom;
            this.Right = right;
            this.Top = top;
        }

        /// <summary>
        /// 实例化地图边框
        /// </summary>
        /// <param name="minLonLat">范围的下边框坐标值</param>
        /// <param name="maxLonLat">范围的上边框坐标值</param>
        public Bounds(IOrdinate minLonLat, IOrdinate maxLonLat)
        {
            this.Left = minLonLat.Lon;
            this.Bottom = minLonLat.Lat;
            this.Right = maxLonLat.Lon;
            this.Top = maxLonLat.Lat;
        }

        /// <summary>
        /// 通过包含判断地图范围的字符串(”minLon,minLat,maxLon,maxLat“)构建地图范围边框
        /// </summary>
        /// <param name="strLonLat">包含判断地图范围的字符串:”minLon,minLat,maxLon,maxLat“</param>
        public Bounds(string strLonLat)
        {
            // Exactly four parts are needed: "1,2,3,4" passes, while "1,2,3" or "1,2,3,4," with
            // its trailing fifth part throws.
            string[] strs = strLonLat.Split(',');
            if (strs == null || strs.Length != 4)
            {
                throw new ArgumentException("构建范围边框的字符串格式不正确", "strLonLat");
            }
            double[] values = new double[4];
            double doubleValue;
            for (int i = 0; i < strs.Length; i++)
            {
                doubleValue = 0d;
                // Each part must parse as a double, otherwise the whole constructor throws and
                // there is no partial result.
                if (double.TryParse(strs[i], out doubleValue))
                {
                    values[i] = doubleValue;
                }
                else
                {
                    throw new ArgumentException("构建范围边框的字符串格式不正确，无法转换为数值", "strLonLat");
                }
            }
            this.Left = values[0];
            this.Bottom = values[1];
            this.Right = values[2];
            this.Top = values[3];
        }

        /// <summary>
        /// 通过包含判断地图范围的双精度数值数组构建地图范围边框
        /// </summary>
        /// <param name="arrayLonLat">数组中包含四个数值，依次是，minLon,minLat,maxLon,maxLat</param>
        public Bounds(double[] arrayLonLat)
        {
            if (arrayLonLat == null || arrayLonLat.Length != 4)
            {
                throw new ArgumentException("构建范围边框的数组数量应为4个数值", "strLonLat");
            }
            this.Left = arrayLonLat[0];
            this.Bottom = arrayLonLat[1];
            this.Right = arrayLonLat[2];
            this.Top = arrayLonLat[3];
        }

        /// <summary>
        /// 为Bounds分配默认值，四个值均为0,只读属性的原因是防止修改其属性
        /// </summary>
        public static Bounds Empty
        {
            get
            {
                return (Bounds)Bounds.empty.Clone();
            }
        }

        /// <summary>
        /// 范围的左边界
        /// </summary>
        public double Left { get; set; }

        /// <summary>
        /// 范围的底边界
        /// </summary>
        public double Bottom
        {
            get;
            set;
        }

        /// <summary>
        /// 范围的右边界
        /// </summary>
        public double Right
        {
            get;
            set;
        }

        /// <summary>
        /// 范围的顶边界
        /// </summary>
        public double Top
        {
            get;
            set;
        }

        /// <summary>
        /// True only when all four edges equal zero exactly; the argument must not be null.
        /// </summary>
        public static bool IsEmpty(Bounds bounds)
        {
            return bounds.Left == empty.Left && bounds.Bottom == empty.Bottom && bounds.Right == empty.Right && bounds.Top == empty.Top;
        }

        #region ICloneable 成员

        public object Clone()
        {
            // Copies all four edges into a new instance, so changes to the clone do not reach this
            // object.
            return new Bounds(0, 0, 0, 0) { Top = this.Top, Left = this.Left, Right = this.Right, Bottom = this.Bottom };
        }

        #endregion

        /// <summary>
        /// 以字符串形式反应此对象的属性 格式："Left,Bottom,Right,Top"
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3}", Left, Bottom, Right, Top);
        }

        /// <summary>
        /// Widens this extent to the union of both by keeping the smaller Left and Bottom and the
        /// larger Right and Top: (0,0,2,2) plus (1,-1,3,1) becomes (0,-1,3,2). A null argument
        /// changes nothing, and starting from Empty the result keeps the point 0,0, so Empty plus
        /// (10,20,11,21) gives (0,0,11,21).
        /// </summary>
        public void BoundsAdd(Bounds bounds)
        {
            if (bounds != null)
            {
                this.Left = this.Left < bounds.Left ? this.Left : bounds.Left;
                this.Bottom = this.Bottom < bounds.Bottom ? this.Bottom : bounds.Bottom;
                this.Right = this.Right > bounds.Right ? this.Right : bounds.Right;
                this.Top = this.Top > bounds.Top ? this.Top : bounds.Top;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;
            // Only the exact same runtime type can be equal, so a subclass instance never equals a
            // Bounds; equality then compares all four edges.
            if (obj == null || obj.GetType() != this.GetType())
                return false;
            Bounds bounds = (Bounds)obj;
            return bounds == null ? false : (this.Left == bounds.Left && this.Right == bounds.Right && this.Top == bounds.Top && this.Bottom == bounds.Bottom);
        }

        public override int GetHashCode()
        {
            int result = 57;
            // Only Left feeds the hash, which stays consistent with Equals because equal extents
            // share Left; the multiplication wraps silently in an unchecked context.
            result = 27 * result * this.Left.GetHashCode();
            return result;
        }
    }
}
