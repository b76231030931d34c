using ValnoLio.Frameworks.Commons.Utility;
using System;

namespace ValnoLio.Model.Business.Link.Component
{
    /// <summary>
    /// 序列化实体基类
    /// </summary>
    [Serializable]
    public abstract class BaseSerializeContract : IContract
    {
        /// <summary>
        /// 获取流长度
        /// </summary>
        /// <returns></returns>
        public int GetStreamLength()
        {
            return ToStream().Length;
        }

        /// <summary>
        /// 转换为流
        /// </summary>
        /// <returns></returns>
        public byte[] ToStream()
        {
            return SerializeHelper.SerializeObject(this, FormatterType.Binary);
        }

        /// <summary>
        /// 转换为流
        /// </summary>
        /// <returns></returns>
        public void ToStream(byte[] buff, int offset)
        {
            BaseSerializeContract.CopyData(ToStream(), buff, offset);
        }

        /// <summary>
        /// 拷贝
        /// </summary>
        /// <param name="source">源数据</param>
        /// <param name="dest">目标位置</param>
        /// <param name="destOffset">目标位置偏移</param>
        public static void CopyData(byte[] source, byte[] dest, int destOffset)
        {
            for (int i = 0; i < source.Length; i++)
            {
                dest[destOffset + i] = source[i];
            }
        }
    }
}
