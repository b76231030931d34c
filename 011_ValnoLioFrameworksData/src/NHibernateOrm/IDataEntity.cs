using System;
using System.Runtime.InteropServices;

namespace ValnoLio.Frameworks.Data.NHibernateOrm
{
    /// <summary>
    /// CRUD 状态
    /// </summary>
    /// <example>
    /// IsAdded = false && IsChanged = false && IsDeleted = false 未关联状态
    /// IsAdded = true &&  IsChanged = false && IsDeleted = false 临时状态
    /// IsAdded = false &&  IsChanged = true && IsDeleted = false 改变状态
    /// IsAdded = false &&  IsChanged = false && IsDeleted = true 删除状态
    /// IsAdded = false &&  IsChanged = false && IsDeleted = false 持久化状态
    /// </example>
    [ComVisible(false)]
    public interface IDataEntity
    {
        /// <summary>
        /// 是否临时对象
        /// </summary>
        Boolean IsAdded { get; }

        /// <summary>
        /// 是否更改对象
        /// </summary>
        Boolean IsChanged { get; }

        /// <summary>
        /// 是否删除对象
        /// </summary>
        Boolean IsDeleted { get; }

        /// <summary>
        /// 重置状态
        /// </summary>
        void ResetMark();
    }
}
