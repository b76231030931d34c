/*
 * Holds the top-level list of menu buttons, which starts empty and accepts any button subtype.
 */
using System.Collections.Generic;

namespace ValnoLio.Panorama.DataEntity.WeiXin
{
    using ButtonManager;

    public class Menu
    {
        public List<button> button
        {
            get { return buttons; }
            set { buttons = value; }
        }

        private List<button> buttons = new List<button>();  
    }
}
