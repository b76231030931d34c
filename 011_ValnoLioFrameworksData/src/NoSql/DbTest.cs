/*
 * Internal class whose Test method is empty; it holds no state.
 */
namespace ValnoLio.Frameworks.Data.NoSql
{
    internal class DbTest
    {
        public void Test()
        {
        }
    }
}
