using System;

namespace ValnoLio.Model.Business.Link.DataEntity
{
    /// <summary>
    /// 更新实时数据
    /// </summary>
    [Serializable]
    public class UpdateRealDataMessage : MessageBase
    {

    }
}
