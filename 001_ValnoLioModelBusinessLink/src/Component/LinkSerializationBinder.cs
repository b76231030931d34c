/*
 * Limits the types a deserializer may create. BindToType resolves the type from its name and
 * assembly and returns it only when a type given to the constructor is assignable from it;
 * otherwise it throws SerializationException.
 */
using System;
using System.Runtime.Serialization;

namespace ValnoLio.Model.Business.Link.Component
{
    /// <summary>
    /// 网络报文反序列化的类型绑定器：只允许报文实际携带的类型(及其派生类型)，其它类型一律拒绝
    /// </summary>
    internal class LinkSerializationBinder : SerializationBinder
    {
        /// <summary>
        /// 允许的类型
        /// </summary>
        private Type[] allowedTypes;

        internal LinkSerializationBinder(params Type[] allowedTypes)
        {
            this.allowedTypes = allowedTypes;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            // A name that does not resolve is rejected, and with an empty list every type is
            // rejected.
            if (type == null || !Array.Exists(allowedTypes, t => t.IsAssignableFrom(type)))
            {
                throw new SerializationException(string.Format("报文中的类型{0}不允许反序列化", typeName));
            }
            return type;
        }
    }
}
