namespace ValnoLio.WindowsUI.SimplePanoramaBuilder
{
    /// <summary>
    /// 码率类型：动态码率(ffmpeg -qmin 30 -qmax 50)或固定码率(-vb 码率K)
    /// </summary>
    public enum CodeType
    {
        Dynamic,
        Fixed
    }
}
