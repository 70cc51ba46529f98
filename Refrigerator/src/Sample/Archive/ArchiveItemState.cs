namespace Sample.Archive
{
    #region Using Directives

    using System.Data;
    using Opc.Ua;
    using Opc.Ua.Server;
    using Sample.Archive.UnderlyingSystem;

    #endregion

    /// <summary>
    /// A variable whose history comes from an archive item. The item's data set is filled by
    /// DataProvider: the preset series that the identifier names (for example
    /// "StaticHistoricalDataItem_Historian1"), or random samples of the data type for any other name.
    /// </summary>
    public class ArchiveItemState : BaseDataVariableState
    {
        public ArchiveItemState(NodeState parent, NodeId nodeId, BuiltInType dataType) : base(parent)
        {
            NodeId = nodeId;
            BrowseName = new QualifiedName(nodeId.Identifier.ToString(), nodeId.NamespaceIndex);
            DataType = new NodeId((uint)dataType);
            ValueRank = ValueRanks.Scalar;
            AccessLevel = UserAccessLevel = AccessLevels.CurrentRead | AccessLevels.HistoryReadOrWrite;
            Historizing = true;
            ArchiveItem = new ArchiveItem { DataSet = DataProvider.CreateDataSet() };
            DataProvider.LoadHistorianData(this);
            if (ArchiveItem.DataSet.Tables[0].Rows.Count == 0)
            {
                DataProvider.LoadTestData(this);
            }
        }

        public ArchiveItem ArchiveItem { get; private set; }

        /// <summary>
        /// Puts the item's current data, in time order, into the history that the
        /// server keeps and serves for this node.
        /// </summary>
        public void LoadHistory(NodeHistory history)
        {
            foreach (DataRowView row in ArchiveItem.DataSet.Tables[0].DefaultView)
            {
                history.Add((DataValue)row[2]);
            }
        }
    }
}
