using System;
using ValnoLio.Model.Business.Link.Commons;

namespace ValnoLio.Model.Business.Link.DataEntity
{
    /// <summary>
    /// 网络IP和网络类型的联系
    /// </summary>
    [Serializable]
    public class NetWorkIP
    {
        public NetWorkIP()
        {
        }
        public NetWorkIP(NetWorkType netType, string address)
        {
            this.netType = netType;
            this.address = address;
        }
        private NetWorkType netType;
        /// <summary>
        /// 网络类型
        /// </summary>
        public NetWorkType NetType
        {
            get
            {
                return netType;
            }
            set
            {
                netType = value;
            }
        }
        private string address;
        /// <summary>
        /// IP地址
        /// </summary>
        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }
    }
}
