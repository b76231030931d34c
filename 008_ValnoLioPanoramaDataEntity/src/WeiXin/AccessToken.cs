/*
 * Holds an access token and its expiry number. The lowercase property names let a name-matching
 * JSON deserializer fill them.
 */
namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    public class AccessToken
    {
        private string token;
        private int expiresIn;
        public string access_token
        {
            get { return token; }
            set { token = value; }
        }
        public int expires_in
        {
            get { return expiresIn; }
            set { expiresIn = value; }
        }
    }
}
