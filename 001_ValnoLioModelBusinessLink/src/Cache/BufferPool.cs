namespace ValnoLio.Model.Business.Link.Cache
{
    /// <summary>
    /// 缓冲区池
    /// </summary>
    public class BufferPool
    {
        /// <summary>
        /// 获取指定长度的缓冲区
        /// </summary>
        /// <param name="minSize"></param>
        /// <returns></returns>
        public static byte[] RentBuffer(int minSize)
        {
            return new byte[minSize];
        }
    }
}
