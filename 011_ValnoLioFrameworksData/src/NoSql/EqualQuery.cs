/*
 * Query condition that a field equals a given JSON value, one kind of IDbQuery for the document
 * store.
 */
using Newtonsoft.Json.Linq;

namespace ValnoLio.Frameworks.Data.NoSql
{
    public class EqualQuery : IDbQuery
    {
        public EqualQuery(string field,JValue value)
        {
            Field = field;
            Value = value;
        }

        /// <summary>
        /// The string overload wraps value in a JValue, so both constructors store the value in the
        /// same form.
        /// </summary>
        public EqualQuery(string field, string value)
        {
            Field = field;
            Value = new JValue(value);
        }

        public string Field { get; set; }

        public JValue Value { get; set; }
    }
}
