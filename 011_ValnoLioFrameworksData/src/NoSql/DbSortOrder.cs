/*
 * Names one field to sort a document-store query by, with the direction given by SortOrderType;
 * the empty constructor lets both be set later through the properties.
 */
namespace ValnoLio.Frameworks.Data.NoSql
{
    public class DbSortOrder
    {
        public DbSortOrder()
        {

        }
        public DbSortOrder(string sortOrderField, SortOrderType sortOrderType)
        {
            SortOrderField = sortOrderField;
            SortOrderType = sortOrderType;
        }
        public string SortOrderField { get; set; }
        public SortOrderType SortOrderType { get; set; }
    }
}
