using System.Collections.Generic;

namespace ValnoLio.Frameworks.Configuration
{
    /// <summary>
    /// One settings file (&lt;Item Key Value/&gt; elements, as SimpleConfigOperator reads), loaded once;
    /// GetValue gives null for a key the file does not hold.
    /// </summary>
    public class XMLConfigFileOperator
    {
        private readonly Dictionary<string, string> items;

        public XMLConfigFileOperator(string path)
        {
            items = SimpleConfigOperator.GetConfigItems(path);
        }

        public string GetValue(string key)
        {
            string value;
            return items.TryGetValue(key, out value) ? value : null;
        }
    }
}
