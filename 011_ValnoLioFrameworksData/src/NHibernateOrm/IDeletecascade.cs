using System.Runtime.InteropServices;

namespace ValnoLio.Frameworks.Data.NHibernateOrm
{
    /// <summary>	
    /// 删除时级联设置为空（适用于M：N关系）
    /// </summary>	
    [ComVisible(false)]
    public interface IDeletecascade
    {
        /// <summary>	
        /// 级联删除解除父类关系
        /// </summary>	
        void SetParentNull();
    }
}
