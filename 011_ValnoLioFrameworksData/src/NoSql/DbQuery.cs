/*
 * Static helper for building document-store queries; Equal wraps a field name and a JSON value in
 * an EqualQuery.
 */
using Newtonsoft.Json.Linq;

namespace ValnoLio.Frameworks.Data.NoSql
{
    public class DbQuery
    {
        public static EqualQuery Equal(string field, JValue value)
        {
            return new EqualQuery(field, value);
        }
    }
}
