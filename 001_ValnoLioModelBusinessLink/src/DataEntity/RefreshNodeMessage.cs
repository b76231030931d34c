using System;
using System.Collections.Generic;
using ValnoLio.Model.Business.Link;

namespace ValnoLio.Model.Business.Link.DataEntity
{
    /// <summary>
    /// 刷新节点信息消息
    /// </summary>
    [Serializable]
    public class RefreshNodeMessage : MessageBase
    {
        private int nodeCount;

        /// <summary>
        /// 节点数量
        /// </summary>
        public int NodeCount
        {
            get
            {
                return nodeCount;
            }
            set
            {
                nodeCount = value;
            }
        }
            
        /// <summary>
        /// 节点信息集合
        /// </summary>
        public List<NodeEntity> NodeEntitys { get; set; }

    }
}
