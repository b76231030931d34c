/*
 * Describes one hotspot as XmlSerializer attributes: name and linked pano, placement, rotation and
 * scale, normal and hover colours and alphas, and event handler text. It also holds an optional
 * list of point elements for polygon shapes. Nearly every value is a string written exactly as
 * set. OldDirection is a double, so XmlSerializer always writes it, as 0 if it was never set.
 * ImageUrl is derived from Url and has no setter, so XmlSerializer does not write it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    /// <summary>
    /// String properties left null are not written, so an unset width or style does not appear on
    /// the hotspot element. Properties ending in Hover map to their own hover attributes, so normal
    /// and hover appearance are set independently.
    /// </summary>
    public class KrHotspot
    {
       
        /// <summary>
        /// 名字
        /// </summary>
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// 前后左右
        /// </summary>
        [XmlAttribute(AttributeName = "direction")]
        public string Direction { get; set; }

        /// <summary>
        /// 链接
        /// </summary>
        [XmlAttribute(AttributeName = "linkedpano")]
        public string LinkedPano { get; set; }

        /// <summary>
        /// 样式
        /// </summary>
        [XmlAttribute(AttributeName = "style")]
        public string Style { get; set; }

        /// <summary>
        /// 角度
        /// </summary>
        [XmlAttribute(AttributeName = "olddirection")]
        public double OldDirection { get; set; }

        /// <summary>
        /// 类型  image,video,text
        /// </summary>
        [XmlAttribute(AttributeName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// 缩放
        /// </summary>
        [XmlAttribute(AttributeName = "zoom")]
        public string Zoom { get; set; }

        /// <summary>
        /// URL
        /// </summary>
        [XmlAttribute(AttributeName = "url")]
        public string Url { get; set; }

        /// <summary>
        /// 图片路径
        /// </summary>
        public string ImageUrl
        {
            // Maps the stored Url to a site path under the player scripts. The path is recomputed
            // on every read and never stored.
            get
            {
                // A null or empty Url gives an empty string, not the bare script prefix.
                if (Url != null && Url != "")
                {
                    // Every occurrence of %SWFPATH% is removed, wherever it appears in the string.
                    string url = Url.Replace("%SWFPATH%", "");
                    // The prefix is joined with no separator, so only a Url that begins with a
                    // slash after removal gives a separate path segment.
                    // "%SWFPATH%/skin/arrow.png" becomes
                    // "/Scripts/KrpanoPlayer-0.1/skin/arrow.png", while "arrow.png" becomes
                    // "/Scripts/KrpanoPlayer-0.1arrow.png".
                    url = "/Scripts/KrpanoPlayer-0.1" + url;
                    return url;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 宽
        /// </summary>
        [XmlAttribute(AttributeName = "width")]
        public string Width { get; set; }

        /// <summary>
        /// 高
        /// </summary>
        [XmlAttribute(AttributeName = "height")]
        public string Height { get; set; }

        /// <summary>
        /// 水平方向
        /// </summary>
        [XmlAttribute(AttributeName = "ath")]
        public string Ath { get; set; }

        /// <summary>
        /// 垂直方向
        /// </summary>
        [XmlAttribute(AttributeName = "atv")]
        public string Atv { get; set; }

        /// <summary>
        /// 扭曲
        /// </summary>
        [XmlAttribute(AttributeName = "distorted")]
        public string Distorted { get; set; }

        /// <summary>
        /// X轴旋转
        /// </summary>
        [XmlAttribute(AttributeName = "rx")]
        public string Rx { get; set; }

        /// <summary>
        /// Y轴旋转
        /// </summary>
        [XmlAttribute(AttributeName = "ry")]
        public string Ry { get; set; }

        /// <summary>
        /// Z轴旋转
        /// </summary>
        [XmlAttribute(AttributeName = "rz")]
        public string Rz { get; set; }

        /// <summary>
        /// 透明度
        /// </summary>
        [XmlAttribute(AttributeName = "alpha")]
        public string Alpha { get;set; }

        /// <summary>
        /// 旋转
        /// </summary>
        [XmlAttribute(AttributeName = "rotate")]
        public string Rotate { get; set; }

        /// <summary>
        /// 缩放倍数
        /// </summary>
        [XmlAttribute(AttributeName = "scale")]
        public string Scale { get; set; }

        /// <summary>
        /// 填充颜色
        /// </summary>
        [XmlAttribute(AttributeName = "fillcolor")]
        public string FillColor { get; set; }

        /// <summary>
        /// 填充透明度
        /// </summary>
        [XmlAttribute(AttributeName = "fillalpha")]
        public string FillAlpha { get; set; }

        /// <summary>
        /// 边线宽度
        /// </summary>
        [XmlAttribute(AttributeName = "borderwidth")]
        public string BorderWidth { get; set; }

        /// <summary>
        /// 边线颜色
        /// </summary>
        [XmlAttribute(AttributeName = "bordercolor")]
        public string BorderColor { get; set; }

        /// <summary>
        /// 边线透明度
        /// </summary>
        [XmlAttribute(AttributeName = "borderalpha")]
        public string BorderAlpha { get; set; }

        /// <summary>
        /// 背景颜色
        /// </summary>
        [XmlAttribute(AttributeName = "fillcolorhover")]
        public string FillColorHover { get; set; }

        /// <summary>
        /// 背景透明度
        /// </summary>
        [XmlAttribute(AttributeName = "fillalphahover")]
        public string FillAlphaHover { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        [XmlAttribute(AttributeName = "borderwidthhover")]
        public string BorderWidthHover { get; set; }

        /// <summary>
        /// 颜色
        /// </summary>
        [XmlAttribute(AttributeName = "bordercolorhover")]
        public string BorderColorHover { get; set; }

        /// <summary>
        /// 透明度
        /// </summary>
        [XmlAttribute(AttributeName = "borderalphahover")]
        public string BorderAlphaHover { get; set; }

        /// <summary>
        /// 多边形
        /// </summary>
        [XmlElement(ElementName = "point")]
        public List<KrPoint> Points { get { return _points; }set { _points = value; } }

        /// <summary>
        /// 加载完成事件
        /// </summary>
        [XmlAttribute(AttributeName = "onloaded")]
        public string OnLoaded { get; set; }

        /// <summary>
        /// 鼠标单击时
        /// </summary>
        [XmlAttribute(AttributeName = "onclick")]
        public string OnClick { get; set; }

        /// <summary>
        /// 鼠标滑过时
        /// </summary>
        [XmlAttribute(AttributeName = "onover")]
        public string Onover { get; set; }

        /// <summary>
        /// 鼠标滑过一会儿
        /// </summary>
        [XmlAttribute(AttributeName = "onhover")]
        public string Onhover { get; set; }

        /// <summary>
        /// 鼠标移开时
        /// </summary>
        [XmlAttribute(AttributeName = "onout")]
        public string Onout { get; set; }

        /// <summary>
        /// Starts null, so a new hotspot writes no point elements. Code that reads Points must
        /// check for null before iterating over it or adding to it. KrImage's lists, by contrast,
        /// start empty.
        /// </summary>
        private List<KrPoint> _points = null;

    }
}
