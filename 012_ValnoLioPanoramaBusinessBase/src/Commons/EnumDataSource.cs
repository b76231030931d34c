/*
 * Turns enum fields into lists of EnumTypeRecord pairs whose DisplayMember is the field's
 * [Description] text and whose ValueMember is the field name, its int value, or the field's own
 * value. Fields without a description are left out of every list. The generic overloads read the
 * enum from the type argument; the string overloads load it from "type name, assembly name", and
 * the "全部", drop-first and exclusion variants build on GetDataSource(enumTypeName, assemblyName).
 * GetFieldDescription supplies the description lookup for the string overloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using ValnoLio.Frameworks.Commons.Message;
using ValnoLio.Frameworks.Commons.Utility;

namespace ValnoLio.Panorama.Business.Base.Commons {
    public class EnumDataSource {
        /// <summary>
        /// 将枚举类型转换成List 泛型<枚举类型>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static List<EnumTypeRecord> GetDataSource<T>() {
            List<EnumTypeRecord> distTimeTypeList = new List<EnumTypeRecord>();

            // GetFields also returns the enum's hidden instance field value__, which has no
            // Description and so is dropped by the null check below.
            foreach (FieldInfo fi in typeof(T).GetFields()) {
                try {
                    // A field with no Description is skipped rather than reported; the exception
                    // below is reached only when reading attributes throws.
                    DescriptionAttribute da = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));
                    if (da != null) {
                        EnumTypeRecord item = new EnumTypeRecord(da.Description, fi.Name);
                        distTimeTypeList.Add(item);
                    }

                } catch (Exception e) {
                    throw new FrameworksException("请确定，调用EnumToStringList<T>()方法时，T为枚举类型，并且所有的枚举项都标记了[Description]特性", e);
                }
            }

            return distTimeTypeList;
        }

        /// <summary>
        ///  将枚举类型转换成List,且List元素选择的Value为枚举的整数值 泛型<枚举类型>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static List<EnumTypeRecord> GetDataSourceIntValue<T>() {
            List<EnumTypeRecord> distTimeTypeList = new List<EnumTypeRecord>();

            foreach (FieldInfo fi in typeof(T).GetFields()) {
                try {
                    DescriptionAttribute da = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));
                    if (da != null) {
                        // ValueMember is the int cast of EnumHelper.StringValueToEnum's result,
                        // written as text, rather than the field name that GetDataSource<T> uses.
                        EnumTypeRecord item = new EnumTypeRecord(da.Description, ((int)EnumHelper.StringValueToEnum(typeof(T), fi.Name)).ToString());
                        distTimeTypeList.Add(item);
                    }

                } catch (Exception e) {
                    throw new FrameworksException("请确定，调用EnumToStringList<T>()方法时，T为枚举类型，并且所有的枚举项都标记了[Description]特性", e);
                }
            }

            return distTimeTypeList;
        }

        /// <summary>
        /// 将指定命名空间的枚举类型转换成List，
        /// 注意：默认命名空间为HHSoft.PSMIS.DataEntity程序集中的枚举类型
        /// </summary>
        /// <param name="enumTypeName"></param>
        /// <returns></returns>
        public static List<EnumTypeRecord> GetDataSource(string enumTypeName) {
            // Callers passing only a type name get types from the ValnoLio.PSMIS.DataEntity
            // assembly.
            return GetDataSource(enumTypeName, "ValnoLio.PSMIS.DataEntity");
        }
        public static List<EnumTypeRecord> GetDataSource(string enumTypeName, string assemblyName) {
            return GetDataSource(enumTypeName, assemblyName,null);
        }
        public static List<EnumTypeRecord> GetDataSource(string enumTypeName, string assemblyName,string except) {
            // GetType is called with throwOnError and ignoreCase both true, so a missing type
            // throws instead of returning null and the case of the type name does not matter.
            Type type = System.Type.GetType(string.Format("{0},{1}", enumTypeName, assemblyName), true, true);
            List<EnumTypeRecord> distTimeTypeList = new List<EnumTypeRecord>();
            // Enum.GetNames lists only the declared constants, so value__ never appears; it throws
            // ArgumentException when the loaded type is not an enum.
            foreach (string fieldName in Enum.GetNames(type)) {
                string discription = GetFieldDescription(type, fieldName.Trim());
                if (!String.IsNullOrEmpty(discription)) {
                    EnumTypeRecord item = new EnumTypeRecord(discription, fieldName);
                    distTimeTypeList.Add(item);
                }
            }
            if (!string.IsNullOrEmpty(except)) {
                 // except is a comma-separated list of field names matched exactly against
                 // ValueMember, with no trimming: "Open,Closed" removes both, while "Open, Closed"
                 // leaves Closed because " Closed" keeps its leading space. Names not in the list
                 // are ignored.
                 string[] exceptItems = except.Split(',');
                 if (exceptItems.Length > 0) {
                     foreach (string ei in exceptItems) {
                         EnumTypeRecord eitem = distTimeTypeList.Where(p => p.ValueMember == ei).FirstOrDefault();
                         if (eitem != null) {
                             distTimeTypeList.Remove(eitem);
                         }
                     }
                 }
            }
            return distTimeTypeList;
        }
        /// <summary>
        /// 获得枚举类中枚举基础类型的值
        /// </summary>
        /// <param name="enumTypeName"></param>
        /// <param name="assemblyName"></param>
        /// <returns></returns>
        public static List<EnumTypeRecord> GetDataSourceByClassAttributes(string enumTypeName, string assemblyName) {
            Type type = System.Type.GetType(string.Format("{0},{1}", enumTypeName, assemblyName), true, true);
            List<EnumTypeRecord> distTimeTypeList = new List<EnumTypeRecord>();
            // Unlike the other string overloads this reads every public field, so it also works on
            // a class of constants; value__ has no description and is skipped before
            // GetValue(null) would need an instance.
            foreach (FieldInfo fi in type.GetFields()) {
                string discription = GetFieldDescription(type, fi.Name.Trim());
                if (!String.IsNullOrEmpty(discription)) {
                    // GetValue(null) reads the static value: a const string A = "01" gives
                    // ValueMember "01", while an enum field's boxed value turns into its name
                    // through ToString.
                    EnumTypeRecord item = new EnumTypeRecord(discription, fi.GetValue(null).ToString());
                    distTimeTypeList.Add(item);
                }
            }
            return distTimeTypeList;
        }
        /// <summary>
        /// 将指定命名空间的枚举类型转换成List，并在List的开始处插入一条"全部"记录，该记录的Value为100
        /// </summary>
        /// <param name="enumTypeName"></param>
        /// <returns></returns>
        public static List<EnumTypeRecord> GetDataSourceAddAll(string enumTypeName,string assemblyName) {
            // The "全部" record with value "100" always sits at index 0, ahead of the enum records.
            EnumTypeRecord rec = new EnumTypeRecord("全部", "100");
            List<EnumTypeRecord> distTimeTypeList = new List<EnumTypeRecord>();
            distTimeTypeList.Add(rec);
            distTimeTypeList.AddRange(GetDataSource(enumTypeName, assemblyName));
            return distTimeTypeList;
        }
        /// <summary>
        /// 获得不含第一条记录的枚举类型
        /// </summary>
        /// <param name="enumTypeName"></param>
        /// <param name="assemblyName"></param>
        /// <returns></returns>
        public static List<EnumTypeRecord> GetDataSourceNoFirst(string enumTypeName, string assemblyName) {
            List<EnumTypeRecord> distTimeTypeList=GetDataSource(enumTypeName, assemblyName);
            // Drops whichever described field comes first in declaration order; with no described
            // fields the list is empty and RemoveAt(0) throws ArgumentOutOfRangeException.
            distTimeTypeList.RemoveAt(0);
            return distTimeTypeList;
        }
        /// <summary>
        /// 得到指定类型的指定字段的描述信息
        /// </summary>
        /// <param name="destType">指定类型</param>
        /// <param name="filedName">字段名</param>
        /// <returns></returns>
        public static string GetFieldDescription(Type destType, string filedName) {
            string description = string.Empty;
            // GetField finds public fields only and returns null for an unknown name, which leaves
            // the result empty, so callers treat empty as "no description".
            FieldInfo fInfo = destType.GetField(filedName.Trim());
            try {
                if (fInfo != null) {
                    DescriptionAttribute dAttribute = (DescriptionAttribute)Attribute.GetCustomAttribute(fInfo,
                            typeof(DescriptionAttribute));
                    if (dAttribute == null)
                        description = string.Empty;
                    else
                        description = dAttribute.Description;
                }
            } catch (Exception ex) {
                throw new Exception("返回指定类型的字段描述异常", ex);
            }
            return description;
        }
    }

    /// <summary>
    /// Plain display/value pair; the property names match what list controls take as DisplayMember
    /// and ValueMember.
    /// </summary>
    [Serializable]
    public class EnumTypeRecord {
        public EnumTypeRecord(string displayMember, string valueMember) {
            this.DisplayMember = displayMember;
            this.ValueMember = valueMember;
        }

        private string _displayMember;
        public string DisplayMember {
            get { return _displayMember; }
            set { _displayMember = value; }
        }

        private string _valueMember;
        public string ValueMember {
            get { return _valueMember; }
            set { _valueMember = value; }
        }


    }
}
