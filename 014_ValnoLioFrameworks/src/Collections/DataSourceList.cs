using System.ComponentModel;

namespace ValnoLio.Frameworks.Collections
{
    /// <summary>
    /// A list that can be bound as a grid's data source: it tells the grid of each change.
    /// </summary>
    public class DataSourceList<T> : BindingList<T>
    {
    }
}
