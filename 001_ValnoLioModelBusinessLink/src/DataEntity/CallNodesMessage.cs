using System;

namespace ValnoLio.Model.Business.Link.DataEntity
{
    [Serializable]
    public class CallNodesMessage : MessageBase
    {
    }
}
