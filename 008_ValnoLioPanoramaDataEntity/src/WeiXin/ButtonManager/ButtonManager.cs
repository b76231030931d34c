/*
 * Defines the menu button shapes that are sent through data-contract serialization. A base button
 * carries the name, subclasses add either type and key, a url, or a nested list of buttons, and
 * menus are built as trees from these.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValnoLio.Panorama.DataEntity.WeiXin.ButtonManager
{
    /// <summary>
    /// Declaring the subtypes as known lets the serializer write and read CommonButton,
    /// ComplexityButton and ViewButton wherever the declared type is button, including inside
    /// sub_button lists.
    /// </summary>
    [DataContract]
    [KnownType(typeof(CommonButton))]
    [KnownType(typeof(ComplexityButton))]
    [KnownType(typeof(ViewButton))]
    public class button
    {
        private string parName;

        /// <summary>
        /// A DataMember with no Name serializes under the property name, so the lowercase names
        /// here are the exact field names in the output.
        /// </summary>
        [DataMember]
        public string name
        {
            get
            {
                return parName;
            }
            set
            {
                parName = value;
            }
        }
    }

    [DataContract]
    public class CommonButton : button
    {
        public CommonButton()
            : base()
        { }

        private string parType;

        private string parKey;

        [DataMember]
        public string type
        {
            get { return parType; }
            set { parType = value; }
        }

        [DataMember]
        public string key
        {
            get { return parKey; }
            set { parKey = value; }
        }
    }

    [DataContract]
    public class ComplexityButton : button
    {
        public ComplexityButton()
            : base()
        {

        }

        /// <summary>
        /// Holds child buttons of any button subtype, so menus can nest.
        /// </summary>
        [DataMember]
        public List<button> sub_button
        {
            get { return subButton; }
            set { subButton = value; }
        }

        /// <summary>
        /// Starts as an empty list for instances built in code. The data-contract serializer does
        /// not run field initializers when it reads data, so after deserialization this field is
        /// whatever the data held, or null if the data had none.
        /// </summary>
        private List<button> subButton = new List<button>();

    }

    [DataContract]
    public class ViewButton : button
    {
        public ViewButton()
            : base()
        { }

        private string parType;

        private string parUrl;

        [DataMember]
        public string type
        {
            get { return parType; }
            set { parType = value; }
        }

        [DataMember]
        public string url
        {
            get { return parUrl; }
            set { parUrl = value; }
        }
    }
}
