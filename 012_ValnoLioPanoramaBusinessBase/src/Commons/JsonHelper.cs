/*
 * Wraps Newtonsoft.Json so that every serialize and deserialize call runs through MyJsonConverter,
 * which takes over DateTime, int and string values. On writing, dates use DateTimeFormat and come
 * out empty for default(DateTime), ints are written as quoted text with -1 written empty, and a
 * string equal to "null" in any case is written empty. On reading, empty dates become
 * default(DateTime), unreadable ints become -1, and null or "null" strings become empty.
 */
using System;
using Newtonsoft.Json;

namespace ValnoLio.Panorama.Business.Base.Commons {
    public class JsonHelper
    {
        /// <summary>
        /// Json序列化返回Json字符串
        /// </summary>
        /// <param name="value">需要序列化的对象</param>
        /// <returns></returns>
        public static string SerializeObject(object value)
        {
            return SerializeObject(value, null);
        }




        /// <summary>
        /// Json序列化返回Json字符串
        /// </summary>
        /// <param name="value">需要序列化的对象</param>
        /// <param name="dateTimeFormat">DateTimeFormat格式字符串</param>
        /// <returns></returns>
        public static string SerializeObject(object value, string dateTimeFormat)
        {
            MyJsonConverter converte = new MyJsonConverter();
            // A null or empty format keeps the converter's default, so SerializeObject(value)
            // writes dates as "yyyy-MM-dd HH:mm:ss".
            if (!string.IsNullOrEmpty(dateTimeFormat))
            {
                converte.DateTimeFormat = dateTimeFormat;
            }

            JsonSerializerSettings settings = new JsonSerializerSettings();
            // The converter applies to every DateTime, int and string member in the object graph,
            // not only to the top-level value.
            settings.Converters.Add(converte);
            return JsonConvert.SerializeObject(value, settings);
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="json">json字符串</param>
        /// <returns></returns>
        public static T DeserializeObject<T>(string json)
        {
            return DeserializeObject<T>(json, null);
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="json">json字符串</param>
        /// <param name="dateTimeFormat">DateTimeFormat格式字符串</param>
        /// <returns></returns>
        public static T DeserializeObject<T>(string json, string dateTimeFormat)
        {
            MyJsonConverter converte = new MyJsonConverter();
            if (!string.IsNullOrEmpty(dateTimeFormat))
            {
                converte.DateTimeFormat = dateTimeFormat;
            }

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Converters.Add(converte);
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }

    public class MyJsonConverter : JsonConverter {
        /// <summary>
        /// 日期格式
        /// </summary>
        public string DateTimeFormat { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public MyJsonConverter() {
            // Default used whenever no format, or an empty one, is passed.
            DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        }

        /// <summary>
        /// 是否可转换
        /// </summary>
        /// <param name="objectType">对象类型</param>
        /// <returns></returns>
        public override bool CanConvert(Type objectType) {

            bool can = false;
            // Types match by full name, so only DateTime, int and string are taken over;
            // DateTime?, int?, long and other types keep Newtonsoft's own handling.
            switch (objectType.FullName) {

                case "System.DateTime":
                    can = true;
                    break;

                case "System.Int32":
                    can = true;
                    break;

                case "System.String":
                    can = true;
                    break;

                default:
                    can = false;
                    break;
            }
            return can;
        }

        /// <summary>
        /// 读取Json
        /// </summary>
        /// <param name="reader">读取</param>
        /// <param name="objectType">对象类型</param>
        /// <param name="existingValue">已经存在的</param>
        /// <param name="serializer">序列化</param>
        /// <returns></returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            if (JsonToken.Null == reader.TokenType) {
            }

            switch (objectType.FullName) {


                case "System.DateTime":
                    // A null token or empty text reads as default(DateTime), the same value
                    // WriteJson writes as an empty string; other text is read with DateTimeFormat,
                    // falling back to Convert.ToDateTime under the current culture.
                    if (string.IsNullOrEmpty(Convert.ToString(reader.Value))) {
                        return default(DateTime);
                    } else {
                        DateTime parsed;
                        if (DateTime.TryParseExact(Convert.ToString(reader.Value), DateTimeFormat, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out parsed))
                            return parsed;
                        return Convert.ToDateTime(reader.Value);
                    }

                case "System.Int32":
                    int intValue = -1;
                    // TryParse sets intValue to 0 when the text is not a number, so the -1 is set
                    // again then: "abc" or the empty string WriteJson emits for -1 reads back as
                    // -1, while quoted "42" reads as 42.
                    if (!int.TryParse(Convert.ToString(reader.Value),out intValue))
                        intValue = -1;
                    return intValue;

                case "System.String":
                    // Both a JSON null and the text "null", in any case, read as the empty string.
                    if (reader.Value == null) {
                        return "";
                    } else if (reader.Value.ToString().ToLower() == "null") {

                        return "";

                    } else
                        return reader.Value.ToString();

                default:
                    return "";
            }
        }

        /// <summary>
        /// 写Json
        /// </summary>
        /// <param name="writer">如何写入</param>
        /// <param name="value">值</param>
        /// <param name="serializer">序列化</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            string type = value.GetType().FullName;
            switch (type) {
                case "System.DateTime":
                    string temp = value.ToString();
                    // Both sides are formatted with the current culture, so the check matches
                    // exactly default(DateTime), 0001-01-01 00:00:00, which is written as an empty
                    // string.
                    if (temp != default(DateTime).ToString()) {
                        writer.WriteValue(Convert.ToDateTime(value).ToString(DateTimeFormat));
                    } else {
                        writer.WriteValue("");
                    }
                    break;

                case "System.Int32":
                // Ints are written as JSON strings: 42 becomes "42" and -1 becomes "".
                if (value.ToString() == "-1") {
                    writer.WriteValue("");
                } else {
                    writer.WriteValue(value.ToString());
                }
                break;
                case "System.String":

                // A string whose text is "null" in any case is written as an empty string,
                // matching how ReadJson treats it.
                if (value.ToString().ToLower() == "null") {
                    writer.WriteValue("");
                } else {
                    writer.WriteValue(value.ToString());
                }
                break;

                default:
                break;
            }
        }

        /// <summary>
        /// 是否读取
        /// </summary>
        public override bool CanRead {
            // Both CanRead and CanWrite are true, so the converter handles reading and writing
            // alike.
            get {
                return true;
            }
        }

        /// <summary>
        /// 是否写入
        /// </summary>
        public override bool CanWrite {
            get {
                return true;
            }
        }
    }
}
