using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ValnoLio.Frameworks.Commons.Utility
{
    public static class ReflectHelper
    {
        /// <summary>
        /// The type of an assembly-qualified or plain full name, looked up in the loaded assemblies
        /// when Type.GetType does not know it; null when none holds it.
        /// </summary>
        public static Type GetType(string typeName)
        {
            Type type = Type.GetType(typeName.Trim());
            if (type != null)
            {
                return type;
            }
            string name = typeName.Split(',')[0].Trim();
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        }

        /// <summary>
        /// Creates a plug-in from "Type.Full.Name,AssemblyName": the assembly is loaded from the
        /// plug-in folder when it lies there, else from the program's own.
        /// </summary>
        public static T GetPlugin<T>(string typeName, object[] args, string pluginDirectory)
        {
            string[] parts = typeName.Split(',');
            Type type = null;
            if (parts.Length > 1)
            {
                string file = Path.Combine(pluginDirectory, parts[1].Trim() + ".dll");
                if (File.Exists(file))
                {
                    type = Assembly.LoadFrom(file).GetType(parts[0].Trim(), true);
                }
            }
            if (type == null)
            {
                type = GetType(typeName);
            }
            return (T)Activator.CreateInstance(type, args);
        }

        public static T CreateInstance<T>(string typeName)
        {
            return (T)Activator.CreateInstance(GetType(typeName));
        }

        public static T GetAttribute<T>(Type type, bool inherit) where T : Attribute
        {
            return (T)type.GetCustomAttributes(typeof(T), inherit).FirstOrDefault();
        }

        /// <summary>The data-contract name of a type ("namespace:name"), the same on every node.</summary>
        public static string GetDataContractTypeName(Type type)
        {
            DataContractAttribute contract = GetAttribute<DataContractAttribute>(type, false);
            if (contract == null)
            {
                return type.FullName;
            }
            return (contract.Namespace ?? type.Namespace) + ":" + (contract.Name ?? type.Name);
        }

        /// <summary>The service-contract name of an interface ("namespace:name").</summary>
        public static string GetServiceContractTypeName(Type type)
        {
            ServiceContractAttribute contract = GetAttribute<ServiceContractAttribute>(type, false);
            if (contract == null)
            {
                return type.FullName;
            }
            return (contract.Namespace ?? type.Namespace) + ":" + (contract.Name ?? type.Name);
        }
    }
}
