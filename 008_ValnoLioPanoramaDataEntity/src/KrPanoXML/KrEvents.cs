/*
 * Holds event handlers as eighteen string properties, one per event. XmlSerializer writes each as
 * an attribute, and the values pass through as plain text that is never parsed here. The
 * properties carry a Kr prefix, but the XML name comes only from each AttributeName. Renaming a
 * property therefore leaves the output unchanged, while editing an AttributeName changes what is
 * written and read. Every backing field starts as an empty string, which decides which attributes
 * appear in the output.
 */
using System.Xml.Serialization;

namespace ValnoLio.Panorama.DataEntity.KrPanoXML
{
    /// <summary>
    /// 事件类
    /// </summary>
    public class KrEvents
    {
        /// <summary>
        /// There is one backing field per attribute. None of them is null after construction unless
        /// a caller assigns null through a setter.
        /// </summary>
        private string _kronenterfullscreen;

        private string _kronexitfullscreen;

        private string _kronxmlcomplete;

        private string _kronpreviewcomplete;

        private string _kronloadcomplete;

        private string _kronnewpano;

        private string _kronremovepano;

        private string _kronloaderror;

        private string _kronkeydown;

        private string _kronkeyup;

        private string _kronclick;

        private string _kronmousedown;

        private string _kronmouseup;

        private string _kronmousewheel;

        private string _kronidle;

        private string _kronviewchange;

        private string _kronviewchanged;

        private string _kronresize;

        public KrEvents()
        {
            // Empty strings are used rather than null because XmlSerializer leaves out null
            // attributes but writes empty ones. A fresh instance therefore writes all eighteen
            // attributes with empty values. Deserialization also runs this constructor first, so
            // attributes missing from the XML read back as empty strings, not null.
            _kronenterfullscreen = "";

            _kronexitfullscreen = "";

            _kronxmlcomplete = "";

            _kronpreviewcomplete = "";

            _kronloadcomplete = "";

            _kronnewpano = "";

            _kronremovepano = "";

            _kronloaderror = "";

            _kronkeydown = "";

            _kronkeyup = "";

            _kronclick = "";

            _kronmousedown = "";

            _kronmouseup = "";

            _kronmousewheel = "";

            _kronidle = "";

            _kronviewchange = "";

            _kronviewchanged = "";

            _kronresize = "";


        }

        /// <summary>
        /// 进入全屏事件
        /// </summary>
        [XmlAttribute(AttributeName = "onenterfullscreen")]
        public string Kronenterfullscreen
        {
            // Setters store the value as given, with no validation. Assigning null drops this
            // attribute from the serialized output.
            get { return _kronenterfullscreen; }
            set { _kronenterfullscreen = value; }
        }

        /// <summary>
        /// 退出全屏事件
        /// </summary>
        [XmlAttribute(AttributeName = "onexitfullscreen")]
        public string Kronexitfullscreen
        {
            get { return _kronexitfullscreen; }
            set { _kronexitfullscreen = value; }
        }

        /// <summary>
        /// XML完成事件
        /// </summary>
        [XmlAttribute(AttributeName = "onxmlcomplete")]
        public string Kronxmlcomplete
        {
            get { return _kronxmlcomplete; }
            set { _kronxmlcomplete = value; }
        }

        /// <summary>
        /// 预览完成
        /// </summary>
        [XmlAttribute(AttributeName = "onpreviewcomplete")]
        public string Kronpreviewcomplete
        {
            get { return _kronpreviewcomplete; }
            set { _kronpreviewcomplete = value; }
        }

        /// <summary>
        /// 数据载入完毕
        /// </summary>
        [XmlAttribute(AttributeName = "onloadcomplete")]
        public string Kronloadcomplete
        {
            get { return _kronloadcomplete; }
            set { _kronloadcomplete = value; }
        }

        /// <summary>
        /// 新的全景图像片段
        /// </summary>
        [XmlAttribute(AttributeName = "onnewpano")]
        public string Kronnewpano
        {
            get { return _kronnewpano; }
            set { _kronnewpano = value; }
        }

        /// <summary>
        /// 移除全景图像
        /// </summary>
        [XmlAttribute(AttributeName = "onremovepano")]
        public string Kronremovepano
        {
            get { return _kronremovepano; }
            set { _kronremovepano = value; }
        }

        /// <summary>
        /// 单个image标签链接加载出错时触发
        /// </summary>
        [XmlAttribute(AttributeName = "onloaderror")]
        public string Kronloaderror
        {
            // Like every handler here, the value is stored verbatim. XmlSerializer only escapes
            // special characters when it writes the attribute value.
            get { return _kronloaderror; }
            set { _kronloaderror = value; }
        }

        /// <summary>
        /// 键盘按下
        /// </summary>
        [XmlAttribute(AttributeName = "onkeydown")]
        public string Kronkeydown
        {
            get { return _kronkeydown; }
            set { _kronkeydown = value; }
        }

        /// <summary>
        /// 键盘释放
        /// </summary>
        [XmlAttribute(AttributeName = "onkeyup")]
        public string Kronkeyup
        {
            get { return _kronkeyup; }
            set { _kronkeyup = value; }
        }

        /// <summary>
        /// 鼠标左键单击
        /// </summary>
        [XmlAttribute(AttributeName = "onclick")]
        public string Kronclick
        {
            // This onclick sits on the events element. KrHotspot has its own onclick attribute on
            // each hotspot, and the two are serialized independently of each other.
            get { return _kronclick; }
            set { _kronclick = value; }
        }

        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        [XmlAttribute(AttributeName = "onmousedown")]
        public string Kronmousedown
        {
            get { return _kronmousedown; }
            set { _kronmousedown = value; }
        }

        /// <summary>
        /// 鼠标左键释放
        /// </summary>
        [XmlAttribute(AttributeName = "onmouseup")]
        public string Kronmouseup
        {
            get { return _kronmouseup; }
            set { _kronmouseup = value; }
        }

        /// <summary>
        /// 鼠标滚轮事件
        /// </summary>
        [XmlAttribute(AttributeName = "onmousewheel")]
        public string Kronmousewheel
        {
            get { return _kronmousewheel; }
            set { _kronmousewheel = value; }
        }

        /// <summary>
        /// 当画面停止活动时
        /// </summary>
        [XmlAttribute(AttributeName = "onidle")]
        public string Kronidle
        {
            get { return _kronidle; }
            set { _kronidle = value; }
        }

        /// <summary>
        /// 视角改变时
        /// </summary>
        [XmlAttribute(AttributeName = "onviewchange")]
        public string Kronviewchange
        {
            // onviewchange and onviewchanged are separate attributes whose names differ by one
            // letter. Each is backed by its own field and property.
            get { return _kronviewchange; }
            set { _kronviewchange = value; }
        }

        /// <summary>
        /// 当视角从初始状态改变后
        /// </summary>
        [XmlAttribute(AttributeName = "onviewchanged")]
        public string Kronviewchanged
        {
            get { return _kronviewchanged; }
            set { _kronviewchanged = value; }
        }

        /// <summary>
        /// 视图的宽高发生改变时被调用
        /// </summary>
        [XmlAttribute(AttributeName = "onresize")]
        public string Kronresize
        {
            // This is the last of the eighteen attributes. A new event added here needs a backing
            // field, an empty-string default in the constructor and an XmlAttribute name to behave
            // like the others.
            get { return _kronresize; }
            set { _kronresize = value; }
        }
    }
}
