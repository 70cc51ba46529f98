namespace Sample.Archive.UnderlyingSystem
{
    #region Using Directives

    using System.Data;

    #endregion

    /// <summary>
    /// An item of the archive. Its DataSet holds the item's history in the three tables that
    /// DataProvider.CreateDataSet builds: current data, modified data and annotations.
    /// </summary>
    public class ArchiveItem
    {
        public DataSet DataSet { get; set; }
    }
}
