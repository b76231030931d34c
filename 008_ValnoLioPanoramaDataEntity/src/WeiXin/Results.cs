/*
 * Holds an error code and an error message as two plain strings, both null until set, with no
 * checks and no change tracking.
 */
namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    public class Results
    {
        private string errcodes;
        private string errmsgs;
       
        public string errcode
        {
            set { errcodes = value; }
            get { return errcodes; }
        }

        public string errmsg
        {
            set { errmsgs = value; }
            get { return errmsgs; }
        }
    }
}
