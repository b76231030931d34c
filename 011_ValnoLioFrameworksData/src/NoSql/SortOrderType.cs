/*
 * Sort directions whose values, 1 and -1, go straight into Mongo sort documents.
 */
namespace ValnoLio.Frameworks.Data.NoSql
{
    public enum SortOrderType : int
    {
        /// <summary>
        /// 升序
        /// </summary>
        ASC = 1,
        /// <summary>
        /// 降序
        /// </summary>
        DESC = -1,
    }
}
