/*
 * Caches the reflection results that describe an entity type's spatial metadata: the table
 * attribute on the type, and a map from spatial field name to property. Both lookups follow the
 * same pattern. Each locks its own dictionary, returns the cached entry if there is one, and
 * otherwise reflects over the type and stores the result. Reflection therefore normally runs once
 * per type for the life of the process.
 */
using System;
using System.Collections.Generic;
using ValnoLio.Panorama.Business.GIS.GeoSpatialEntity;
using System.Reflection;
using ValnoLio.Panorama.Business.GIS.Attribute;
using ValnoLio.Panorama.Business.Base.Log;
using ValnoLio.Frameworks.Commons.Utility;

namespace ValnoLio.Panorama.Business.GIS.GeoSpatialHelper
{
    public static class GeoSpatialHelper
    {
        #region   【 Methods 】

        #region   【 GetGeoSpatialTable 】

        /// <summary>
        /// Only non-null attributes are stored, so a type that lacks the table attribute is
        /// reflected again on every call.
        /// </summary>
        private static Dictionary<Type, GeoSpatialTableAttribute> dictTable = new Dictionary<Type, GeoSpatialTableAttribute>();

        /// <summary>
        /// 获取空间数据类型对应的地理数据库用户表名
        /// </summary>
        /// <param name="geoSpatialType">空间数据类型，必须继承自IGeoSpatialEntity接口</param>
        /// <returns></returns>
        public static GeoSpatialTableAttribute GetGeoSpatialTable(Type geoSpatialType)
        {
            // The lock covers the check, the reflection and the Add together. Two threads
            // therefore cannot both miss and then both Add the same key, which would throw.
            lock (dictTable)
            {
                Type objectType = geoSpatialType;

                if (dictTable.ContainsKey(objectType))
                {
                    return dictTable[objectType];
                }

                GeoSpatialTableAttribute attribute = ReflectHelper.GetAttribute<GeoSpatialTableAttribute>(objectType, true);

                if (attribute != null)
                {
                    // A null result skips the Add, but it is still returned to the caller below.
                    dictTable.Add(objectType, attribute);
                }

                return attribute;
            }
        }

        #endregion

        #region   【 GetGeoSpatialProperty 】

        /// <summary>
        /// 定义一个静态的字典以保存空间属性的对应关系
        /// </summary>
        private static Dictionary<Type, Dictionary<string,PropertyInfo>> dictGeoSpatialProp = new Dictionary<Type, Dictionary<string, PropertyInfo>>();

        /// <summary>
        /// 获取空间要素类型实例中各属性中的空间标记属性的映射关系
        /// </summary>
        /// <param name="geoSpatialFeature">空间要素,必须继承IGeoSpatialBaseInfo</param>
        /// <returns>返回空间序列化字段名和实体中对应属性</returns>
        public static Dictionary<string,PropertyInfo> GetGeoSpatialProperty(IGeoSpatialBaseInfo geoSpatialFeature)
        {
            // Unlike the table cache, this one also stores an empty dictionary, so a type with no
            // marked properties is scanned only once.
            lock (dictGeoSpatialProp)
            {
                // The key is the runtime type of the instance, not the declared interface. A null
                // feature throws here.
                Type objectType = geoSpatialFeature.GetType();

                if (dictGeoSpatialProp.ContainsKey(objectType))
                {
                    return dictGeoSpatialProp[objectType];
                }

                PropertyInfo[] propertyInfos = objectType.GetProperties();

                Dictionary<string, PropertyInfo> propDict = new Dictionary<string, PropertyInfo>();

                foreach (PropertyInfo propertyInfo in propertyInfos)
                {
                    // Inherited attributes are included. If several are found, only the first one
                    // is used.
                    object[] attributes = propertyInfo.GetCustomAttributes(typeof(GeoSpatialAttribute), true);

                    if (attributes != null && attributes.Length >= 1)
                    {
                        GeoSpatialAttribute geoAttribute = attributes[0] as GeoSpatialAttribute;

                        // On a duplicate field name the first property in GetProperties order
                        // keeps the key, and later ones are only logged. That order is not
                        // guaranteed by .NET.
                        if (!propDict.ContainsKey(geoAttribute.GeoSpatialFieldName))
                        {
                            propDict.Add(geoAttribute.GeoSpatialFieldName, propertyInfo);
                        }
                        else
                        {
                            GisLog.Logger.Error("空间数据属性字典已添加了重复的键值项" + geoAttribute.GeoSpatialFieldName);
                        }
                    }
                }

                // The same dictionary instance is returned to every caller for this type, so
                // changing it changes the cached map.
                dictGeoSpatialProp.Add(objectType, propDict);

                return propDict;
            }
        }

        #endregion

        #endregion
    }
}
