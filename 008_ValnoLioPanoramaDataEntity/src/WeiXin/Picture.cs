/*
 * Holds the title, description, picture address and link of one item in a picture message, as a
 * simple read-write holder with no checks.
 */
namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    public class Picture
    {
        /// <summary>
        /// Stores the four arguments in that order as given, nulls included; there is no
        /// parameterless constructor, so all four must be supplied.
        /// </summary>
        public Picture(string parTitle, string parDescription, string parPicUrl,string parUrl)
        {
            title = parTitle;
            description = parDescription;
            picUrl = parPicUrl;
            url = parUrl;
        }

        private string title;

        private string description;

        private string picUrl;

        private string url;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string PicUrl
        {
            get { return picUrl; }
            set { picUrl = value; }
        }

        public string Url
        {
            get { return url; }
            set { url = value; }
        }

    }


}
