namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    /// <summary>
    /// 磁盘分区信息；MainForm.IsCopy 只声明了它的变量，未用任何成员。
    /// </summary>
    public class HardDiskPartition
    {
    }
}
