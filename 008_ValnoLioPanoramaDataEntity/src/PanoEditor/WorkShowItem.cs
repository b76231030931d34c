/*
 * Defines two flat rows for listing jobs. WorkShowItem keeps every column as text, while
 * SimpleWorkShowItem adds exposure, pitch and roll and keeps the two angles as decimals. Neither
 * row has checks or defaults, so any string left unset stays null.
 */
namespace ValnoLio.Panorama.DataEntity.PanoEditor
{
    //当前任务条目展示信息
    public class WorkShowItem
    {
        public WorkShowItem()
        {
            
        }

        //全景检查状态
        public string PanoramaCheck { get; set; }
        //当前任务状态
        public string PanoramaTask { get; set; }
        //全景
        public string PanoramaNumber { get; set; }
        //模板
        public string TemplateName { get; set; }
        //执行状态
        private string montageState;
        public string MontageState
        {
            get { return montageState; }
            set { montageState = value; }

        }
        //原始图片
        public string ImageName { get; set; } 
    }

    /// <summary>
    /// Leaves out the PanoramaTask column that WorkShowItem has, and relies on the implicit
    /// constructor.
    /// </summary>
    public class SimpleWorkShowItem
    {
        public string PanoramaCheck { get; set; }
        public string PanoramaNumber { get; set; }
        public string TemplateName { get; set; }
        public string ExposureName { get; set; }
        private string montageState;
        public string MontageState
        {
            get { return montageState; }
            set { montageState = value; }

        }
        public string ImageName { get; set; }
        public decimal Pitch { get; set; }
        public decimal Roll { get; set; }
    }
}
