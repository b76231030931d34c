namespace ValnoLio.Frameworks.Data.NoSql
{
    /// <summary>
    /// A query condition for the document store (EqualQuery is the one kind the operators translate).
    /// </summary>
    public interface IDbQuery
    {
    }
}
