/*
 * Turns objects into byte arrays and back through in-memory streams: BinaryFormatter for one pair
 * of methods, DataContractSerializer for the other. Bytes must be read back by the matching pair,
 * since neither serializer reads the other's output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ValnoLio.Frameworks.Commons.Utility
{
    public enum FormatterType
    {
        Binary
    }

    public static class SerializeHelper
    {
        public static byte[] SerializeObject(object obj, FormatterType formatterType = FormatterType.Binary)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads only the count bytes starting at offset, so a payload can sit inside a larger
        /// buffer; a non-null binder decides which types the stream's type names resolve to.
        /// </summary>
        public static object DeserializeBytes(byte[] bytes, int offset, int count, FormatterType formatterType, SerializationBinder binder = null)
        {
            using (var stream = new MemoryStream(bytes, offset, count))
            {
                return new BinaryFormatter { Binder = binder }.Deserialize(stream);
            }
        }

        public static byte[] DataContractSerialize(Type type, List<Type> knownTypes, object obj)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractSerializer(type, knownTypes).WriteObject(stream, obj);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The type and known types must agree with those given when writing, or reading fails on
        /// any type the serializer was not told about.
        /// </summary>
        public static object DataContractDeSerialize(Type type, List<Type> knownTypes, byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                return new DataContractSerializer(type, knownTypes).ReadObject(stream);
            }
        }
    }
}
