/*
 * Holds the exposure plans a grid lists and the template optimisation settings each one carries;
 * ExposureAdjust builds a TempParamEntity from its combos and check box and checks ExposureName
 * against existing plans to avoid duplicates.
 */
namespace ValnoLio.WindowsUI.SimplePanoramaBuilder.TempAdjust
{
    /// <summary>
    /// 曝光方案：网格曝光列的一项。TempParam 为空表示默认方案(模板不改优化参数)。
    /// </summary>
    public class ExposurePlan
    {
        public int ExposureId { get; set; }
        public string ExposureName { get; set; }
        public TempParamEntity TempParam { get; set; }
    }

    /// <summary>
    /// 模板中曝光优化的参数，按 PanoramaOperation.RotationPt 写入 PTGuiTemplate.pts 的
    /// #-pmoptvignettingmode、#-pmoptexposuremode、#-pmoptwbmode、#-pmoptflaremode、
    /// #-pmoptcameracurvemode、#-exposurecorrection 行。
    /// </summary>
    public class TempParamEntity
    {
        /// <summary>
        /// Mode values are text as read from the template or chosen in the dialog, normally "0",
        /// "1" or "2".
        /// </summary>
        public string Pmoptvignettingmode { get; set; }
        public string Pmoptexposuremode { get; set; }
        public string Pmoptwbmode { get; set; }
        public string Pmoptflaremode { get; set; }
        public string Pmoptcameracurvemode { get; set; }
        public bool Exposurecorrection { get; set; }
    }
}
