using System.Collections.Generic;
using System.Xml.Linq;

namespace ValnoLio.Frameworks.Configuration
{
    /// <summary>
    /// Reads a settings file whose root holds &lt;Item Key=".." Value=".."/&gt; elements.
    /// </summary>
    public static class SimpleConfigOperator
    {
        public static Dictionary<string, string> GetConfigItems(string path)
        {
            var items = new Dictionary<string, string>();
            foreach (XElement item in XElement.Load(path).Elements("Item"))
            {
                items[(string)item.Attribute("Key")] = (string)item.Attribute("Value");
            }
            return items;
        }
    }
}
