namespace ValnoLio.Model.Business.Link.Component
{
    /// <summary>
    /// 协议接口
    /// </summary>
    public interface IContract
    {
        /// <summary>
        /// 转换为byte[]
        /// </summary>
        /// <returns>本身转换的byte[]</returns>
        byte[] ToStream();

        /// <summary>
        /// 按偏移量转换成byte[]，直接写到指定byte里面
        /// </summary>
        /// <param name="buff">源</param>
        /// <param name="offset">偏移量</param>
        void ToStream(byte[] buff, int offset);

        /// <summary>
        /// 解析前得到本身需要的长度
        /// </summary>
        /// <returns>长度</returns>
        int GetStreamLength();
    }
}
