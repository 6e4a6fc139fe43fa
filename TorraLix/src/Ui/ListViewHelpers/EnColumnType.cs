namespace TorraLix.Ui.ListViewHelpers
{
    /// <summary>
    /// How ListViewSorter compares a column; a column header's Tag holds one of these.
    /// </summary>
    public enum EnColumnType
    {
        None,
        Text,
        Number,
        DateTime
    }
}
