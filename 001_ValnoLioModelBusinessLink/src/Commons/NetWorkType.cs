namespace ValnoLio.Model.Business.Link.Commons
{
    #region

    using System;

    #endregion

    /// <summary>
    /// Type of Network
    /// </summary>
    [Serializable]
    public enum NetWorkType
    {
        /// <summary>
        /// None (null, default value)
        /// </summary>
        None = 0,

        /// <summary>
        /// 业务网A网
        /// </summary>
        A = 1,

        /// <summary>
        /// 业务网B网
        /// </summary>
        B = 2,

        /// <summary>
        /// 子网
        /// </summary>
        Subnet = 3
    }
}
