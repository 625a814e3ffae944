namespace SP_DOCU
{
    /// <summary>
    /// What the filter window lists for a table: its column names, or the values of one column.
    /// </summary>
    public enum SpFilterMode
    {
        Column,
        Row
    }
}
