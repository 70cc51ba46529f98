/*
 * Supplies fixed and random history for archive nodes and builds the DataSet that holds it.
 * CreateDataSet lays out three tables by position: current values, modifications and annotations.
 * The loaders write rows into an archive item's DataSet by table index and column index, so they
 * depend on that exact layout. LoadHistorianData strips known prefixes from a node's identifier
 * and copies the matching fixed series into table 0, and for Historian1 also fills table 2.
 * LoadTestData instead fills table 0 with 3000 random samples that step back in time from now,
 * drawing values through GetNewValue and the one shared generator.
 */
namespace Sample.Archive.UnderlyingSystem
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Data;
    using Opc.Ua;

    #endregion

    /// <summary>
    /// All state is static. The series lists and the generator are shared by every caller, and the
    /// lists are public and mutable, so changing one affects every node loaded from it afterwards.
    /// </summary>
    internal static class DataProvider
    {
        /// <summary>
        /// Fixed UTC noon instant that every fixed series is offset from, so their timestamps are
        /// the same on every run. Int32, UInt32 and Byte step from it by hours, and the Historian
        /// lists step by milliseconds.
        /// </summary>
        private static DateTime m_baseline = new DateTime(2011,1,1,12,0,0,DateTimeKind.Utc);
        /// <summary>
        /// Single random source for LoadTestData's values, status codes and time steps and for
        /// GetNewValue. It is built here with a null argument, and GetNewValue recreates it only if
        /// the field has become null.
        /// </summary>
        private static Opc.Ua.Test.DataGenerator m_generator = new Opc.Ua.Test.DataGenerator(null);

        #region Custom Data for History Reading
        /// <summary>
        /// Nine doubles, one every 10 s from baseline+10 s to +90 s, each value equal to its offset
        /// in seconds (the +40 s sample is 40). Status is Good except Bad at +40 s and Uncertain at
        /// +70 s, which are times the annotations below point at.
        /// </summary>
        public static List<DataValue> Historian1 = new List<DataValue>() {
             new DataValue {
                // Source and server timestamps are identical in every fixed sample, so ordering by
                // either column gives the same sequence.
                SourceTimestamp = m_baseline.AddMilliseconds(10000),
                ServerTimestamp = m_baseline.AddMilliseconds(10000),
                StatusCode = StatusCodes.Good,
                Value = (double)10},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(20000),
                ServerTimestamp = m_baseline.AddMilliseconds(20000),
                StatusCode = StatusCodes.Good,
                Value = (double)20},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(30000),
                ServerTimestamp = m_baseline.AddMilliseconds(30000),
                StatusCode = StatusCodes.Good,
                Value = (double)30},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(40000),
                ServerTimestamp = m_baseline.AddMilliseconds(40000),
                StatusCode = StatusCodes.Bad,
                Value = (double)40},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(50000),
                ServerTimestamp = m_baseline.AddMilliseconds(50000),
                StatusCode = StatusCodes.Good,
                Value = (double)50},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(60000),
                ServerTimestamp = m_baseline.AddMilliseconds(60000),
                StatusCode = StatusCodes.Good,
                Value = (double)60},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(70000),
                ServerTimestamp = m_baseline.AddMilliseconds(70000),
                StatusCode = StatusCodes.Uncertain,
                Value = (double)70},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(80000),
                ServerTimestamp = m_baseline.AddMilliseconds(80000),
                StatusCode = StatusCodes.Good,
                Value = (double)80},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(90000),
                ServerTimestamp = m_baseline.AddMilliseconds(90000),
                StatusCode = StatusCodes.Good,
                Value = (double)90}
        };


        /// <summary>
        /// Four annotations, each wrapped in an ExtensionObject because LoadHistorianData unwraps
        /// Value that way. Two share the +40 s time of the Bad sample, one sits at +50 s and one at
        /// the Uncertain +70 s sample. The second entry sets no UserName, so that Annotation keeps
        /// the type's default for it.
        /// </summary>
        public static List<DataValue> Historian1Annotations = new List<DataValue>() {
            new DataValue {
                // This timestamp must equal a Historian1 sample time for the note to line up with
                // that value. Two entries with one timestamp are fine because the annotation table
                // has no key.
                SourceTimestamp = m_baseline.AddMilliseconds(40000),
                ServerTimestamp = m_baseline.AddMilliseconds(40000),
                StatusCode = StatusCodes.Good,
                Value = new Opc.Ua.ExtensionObject(
                                new Opc.Ua.Annotation
                                 { AnnotationTime = new DateTime(2012, 1, 2, 8, 0, 0, DateTimeKind.Utc),
                                  UserName = "Operator1",
                                   Message =  "Scan failed, Bad Data entered."} ) },
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(40000),
                ServerTimestamp = m_baseline.AddMilliseconds(40000),
                StatusCode = StatusCodes.Good,
                 Value = new Opc.Ua.ExtensionObject(
                                new Opc.Ua.Annotation 
                                 { AnnotationTime = new DateTime(2012, 1, 4, 7, 10, 0, DateTimeKind.Utc),
                                   Message =  "Value cannot be verified." } ) },
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(50000),
                ServerTimestamp = m_baseline.AddMilliseconds(50000),
                StatusCode = StatusCodes.Good,
                Value = new Opc.Ua.ExtensionObject(
                                new Opc.Ua.Annotation
                                 { AnnotationTime = new DateTime(2012, 1, 4, 7, 0, 0, DateTimeKind.Utc),
                                   UserName = "Engineer1",
                                   Message =  "Scanner fixed."} ) },
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(70000),
                ServerTimestamp = m_baseline.AddMilliseconds(70000),
                StatusCode = StatusCodes.Good,
                Value = new Opc.Ua.ExtensionObject(
                                new Opc.Ua.Annotation
                                 { AnnotationTime = new DateTime(2012, 1, 2, 8, 0, 0, DateTimeKind.Utc),
                                   UserName = "Tehnician_1",
                                    Message = "Value flagged as questionable."} ) }
        };

        /// <summary>
        /// Thirteen samples at uneven offsets (0, 2, 25, 28, 39, 42, 48, 52, 72, 77, 83, 86 and 90
        /// s), ending at the same +90 s as Historian1. The mix includes BadNoData with a null value
        /// at the baseline, Bad with a null value at +42 s, Uncertain at +77 s, and the value 70
        /// held across +77 s and +83 s.
        /// </summary>
        public static List<DataValue> Historian2 = new List<DataValue>() {
             new DataValue {
                // If the null Value leaves the wrapped variant with no type info, the loader's
                // fallback records this row as Double with ValueRanks.Any.
                SourceTimestamp = m_baseline,
                ServerTimestamp = m_baseline,
                StatusCode = StatusCodes.BadNoData,
                Value = null},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(2000),
                ServerTimestamp = m_baseline.AddMilliseconds(2000),
                StatusCode = StatusCodes.Good,
                Value = (double)10},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(25000),
                ServerTimestamp = m_baseline.AddMilliseconds(25000),
                StatusCode = StatusCodes.Good,
                Value = (double)20},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(28000),
                ServerTimestamp = m_baseline.AddMilliseconds(28000),
                StatusCode = StatusCodes.Good,
                Value = (double)25},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(39000),
                ServerTimestamp = m_baseline.AddMilliseconds(39000),
                StatusCode = StatusCodes.Good,
                Value = (double)30},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(42000),
                ServerTimestamp = m_baseline.AddMilliseconds(42000),
                StatusCode = StatusCodes.Bad,
                Value = null},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(48000),
                ServerTimestamp = m_baseline.AddMilliseconds(48000),
                StatusCode = StatusCodes.Good,
                Value = (double)40},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(52000),
                ServerTimestamp = m_baseline.AddMilliseconds(52000),
                StatusCode = StatusCodes.Good,
                Value = (double)50},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(72000),
                ServerTimestamp = m_baseline.AddMilliseconds(72000),
                StatusCode = StatusCodes.Good,
                Value = (double)60},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(77000),
                ServerTimestamp = m_baseline.AddMilliseconds(77000),
                StatusCode = StatusCodes.Uncertain,
                Value = (double)70},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(83000),
                ServerTimestamp = m_baseline.AddMilliseconds(83000),
                StatusCode = StatusCodes.Good,
                Value = (double)70},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(86000),
                ServerTimestamp = m_baseline.AddMilliseconds(86000),
                StatusCode = StatusCodes.Good,
                Value = (double)80},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(90000),
                ServerTimestamp = m_baseline.AddMilliseconds(90000),
                StatusCode = StatusCodes.Good,
                Value = (double)90}
        };

        /// <summary>
        /// Holds the same thirteen timestamps, statuses and values as Historian2, but as a separate
        /// list of separate DataValue instances. Changing entries of one list leaves the other
        /// untouched.
        /// </summary>
        public static List<DataValue> Historian3 = new List<DataValue>() {
             new DataValue {
                SourceTimestamp = m_baseline,
                ServerTimestamp = m_baseline,
                StatusCode = StatusCodes.BadNoData,
                Value = null},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(2000),
                ServerTimestamp = m_baseline.AddMilliseconds(2000),
                StatusCode = StatusCodes.Good,
                Value = (double)10},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(25000),
                ServerTimestamp = m_baseline.AddMilliseconds(25000),
                StatusCode = StatusCodes.Good,
                Value = (double)20},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(28000),
                ServerTimestamp = m_baseline.AddMilliseconds(28000),
                StatusCode = StatusCodes.Good,
                Value = (double)25},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(39000),
                ServerTimestamp = m_baseline.AddMilliseconds(39000),
                StatusCode = StatusCodes.Good,
                Value = (double)30},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(42000),
                ServerTimestamp = m_baseline.AddMilliseconds(42000),
                StatusCode = StatusCodes.Bad,
                Value = null},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(48000),
                ServerTimestamp = m_baseline.AddMilliseconds(48000),
                StatusCode = StatusCodes.Good,
                Value = (double)40},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(52000),
                ServerTimestamp = m_baseline.AddMilliseconds(52000),
                StatusCode = StatusCodes.Good,
                Value = (double)50},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(72000),
                ServerTimestamp = m_baseline.AddMilliseconds(72000),
                StatusCode = StatusCodes.Good,
                Value = (double)60},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(77000),
                ServerTimestamp = m_baseline.AddMilliseconds(77000),
                StatusCode = StatusCodes.Uncertain,
                Value = (double)70},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(83000),
                ServerTimestamp = m_baseline.AddMilliseconds(83000),
                StatusCode = StatusCodes.Good,
                Value = (double)70},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(86000),
                ServerTimestamp = m_baseline.AddMilliseconds(86000),
                StatusCode = StatusCodes.Good,
                Value = (double)80},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(90000),
                ServerTimestamp = m_baseline.AddMilliseconds(90000),
                StatusCode = StatusCodes.Good,
                Value = (double)90}
        };

        /// <summary>
        /// Booleans on Historian2's timestamps and status pattern, with the BadNoData and Bad
        /// samples again null. The loader's fallback type for this node is Double, and it applies
        /// only to samples whose wrapped value has no type info.
        /// </summary>
        public static List<DataValue> Historian4 = new List<DataValue>() {
             new DataValue {
                SourceTimestamp = m_baseline,
                ServerTimestamp = m_baseline,
                StatusCode = StatusCodes.BadNoData,
                Value = null},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(2000),
                ServerTimestamp = m_baseline.AddMilliseconds(2000),
                StatusCode = StatusCodes.Good,
                Value = true},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(25000),
                ServerTimestamp = m_baseline.AddMilliseconds(25000),
                StatusCode = StatusCodes.Good,
                Value = false},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(28000),
                ServerTimestamp = m_baseline.AddMilliseconds(28000),
                StatusCode = StatusCodes.Good,
                Value = true},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(39000),
                ServerTimestamp = m_baseline.AddMilliseconds(39000),
                StatusCode = StatusCodes.Good,
                Value = true},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(42000),
                ServerTimestamp = m_baseline.AddMilliseconds(42000),
                StatusCode = StatusCodes.Bad,
                Value = null},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(48000),
                ServerTimestamp = m_baseline.AddMilliseconds(48000),
                StatusCode = StatusCodes.Good,
                Value = true},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(52000),
                ServerTimestamp = m_baseline.AddMilliseconds(52000),
                StatusCode = StatusCodes.Good,
                Value = false},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(72000),
                ServerTimestamp = m_baseline.AddMilliseconds(72000),
                StatusCode = StatusCodes.Good,
                Value = false},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(77000),
                ServerTimestamp = m_baseline.AddMilliseconds(77000),
                StatusCode = StatusCodes.Uncertain,
                Value = true},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(83000),
                ServerTimestamp = m_baseline.AddMilliseconds(83000),
                StatusCode = StatusCodes.Good,
                Value = true},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(86000),
                ServerTimestamp = m_baseline.AddMilliseconds(86000),
                StatusCode = StatusCodes.Good,
                Value = false},
             new DataValue {
                SourceTimestamp = m_baseline.AddMilliseconds(90000),
                ServerTimestamp = m_baseline.AddMilliseconds(90000),
                StatusCode = StatusCodes.Good,
                Value = true}
        };

        /// <summary>
        /// Hourly values over four hours that rise from -20 to 0 and fall back.
        /// </summary>
        public static List<DataValue> Int32 = new List<DataValue>() {
             new DataValue {
                // The literals in this list are plain ints, so these samples box as Int32. The
                // other hourly lists use casts to uint and byte to get their types.
                SourceTimestamp = m_baseline,
                ServerTimestamp = m_baseline,
                StatusCode = StatusCodes.Good,
                Value = -20},
             new DataValue {
                SourceTimestamp = m_baseline.AddHours(1),
                ServerTimestamp = m_baseline.AddHours(1),
                StatusCode = StatusCodes.Good,
                Value = -10},
             new DataValue {
                SourceTimestamp = m_baseline.AddHours(2),
                ServerTimestamp = m_baseline.AddHours(2),
                StatusCode = StatusCodes.Good,
                Value = 0},
             new DataValue {
                SourceTimestamp = m_baseline.AddHours(3),
                ServerTimestamp = m_baseline.AddHours(3),
                StatusCode = StatusCodes.Good,
                Value = -10},
             new DataValue {
                SourceTimestamp = m_baseline.AddHours(4),
                ServerTimestamp = m_baseline.AddHours(4),
                StatusCode = StatusCodes.Good,
                Value = -20}
        };

        /// <summary>
        /// Five uint samples, hourly from the baseline to +4 h, rising 10, 20, 30 and falling back
        /// to 10. The casts fix the stored type as UInt32.
        /// </summary>
        public static List<DataValue> UInt32 = new List<DataValue>() {
             new DataValue {
                SourceTimestamp = m_baseline,
                ServerTimestamp = m_baseline,
                StatusCode = StatusCodes.Good,
                Value = (uint)10},
             new DataValue {
                SourceTimestamp = m_baseline.AddHours(1),
                ServerTimestamp = m_baseline.AddHours(1),
                StatusCode = StatusCodes.Good,
                Value = (uint)20},
             new DataValue {
                SourceTimestamp = m_baseline.AddHours(2),
                ServerTimestamp = m_baseline.AddHours(2),
                StatusCode = StatusCodes.Good,
                Value = (uint)30},
             new DataValue {
                SourceTimestamp = m_baseline.AddHours(3),
                ServerTimestamp = m_baseline.AddHours(3),
                StatusCode = StatusCodes.Good,
                Value = (uint)20},
             new DataValue {
                SourceTimestamp = m_baseline.AddHours(4),
                ServerTimestamp = m_baseline.AddHours(4),
                StatusCode = StatusCodes.Good,
                Value = (uint)10}
        };

        /// <summary>
        /// Five byte samples, hourly, the mirror image of UInt32: 30, 20, 10, 20, 30.
        /// </summary>
        public static List<DataValue> Byte = new List<DataValue>() {
             new DataValue {
                SourceTimestamp = m_baseline,
                ServerTimestamp = m_baseline,
                StatusCode = StatusCodes.Good,
                Value = (byte)30},
             new DataValue {
                SourceTimestamp = m_baseline.AddHours(1),
                ServerTimestamp = m_baseline.AddHours(1),
                StatusCode = StatusCodes.Good,
                Value = (byte)20},
             new DataValue {
                SourceTimestamp = m_baseline.AddHours(2),
                ServerTimestamp = m_baseline.AddHours(2),
                StatusCode = StatusCodes.Good,
                Value = (byte)10},
             new DataValue {
                SourceTimestamp = m_baseline.AddHours(3),
                ServerTimestamp = m_baseline.AddHours(3),
                StatusCode = StatusCodes.Good,
                Value = (byte)20},
             new DataValue {
                SourceTimestamp = m_baseline.AddHours(4),
                ServerTimestamp = m_baseline.AddHours(4),
                StatusCode = StatusCodes.Good,
                Value = (byte)30}
        };
        #endregion  

        /// <summary>
        /// Builds an empty DataSet whose layout the loaders use by position: table 0 is current
        /// data, table 1 modifications and table 2 annotations. Each table starts with the same
        /// five columns: SourceTimestamp, ServerTimestamp, Value, DataType and ValueRank. Adding
        /// tables or columns in another order would send the loaders' row[n] writes to the wrong
        /// column or fail the column's type check.
        /// </summary>
        internal static DataSet CreateDataSet()
        {
            DataSet dataSet = new DataSet();

            // add history data table
            dataSet.Tables.Add("CurrentData");
            // Value holds the whole DataValue, including status and timestamps. The separate
            // timestamp columns repeat its times so the view can sort on them.
            dataSet.Tables[0].Columns.Add("SourceTimestamp", typeof(DateTime));
            dataSet.Tables[0].Columns.Add("ServerTimestamp", typeof(DateTime));
            dataSet.Tables[0].Columns.Add("Value", typeof(DataValue));
            // DataType stores the BuiltInType enum and ValueRank stores an int. The loaders fill
            // both from the value's type info or from a per-series fallback.
            dataSet.Tables[0].Columns.Add("DataType", typeof(BuiltInType));
            dataSet.Tables[0].Columns.Add("ValueRank", typeof(int));
            // Sorting only the default view leaves the table's own rows in insertion order.
            // Readers going through DefaultView see them by SourceTimestamp, which matters for
            // LoadTestData because it adds rows newest first.
            dataSet.Tables[0].DefaultView.Sort = "SourceTimestamp";

            // add modification data table
            dataSet.Tables.Add("ModifiedData");
            dataSet.Tables[1].Columns.Add("SourceTimestamp", typeof(DateTime));
            dataSet.Tables[1].Columns.Add("ServerTimestamp", typeof(DateTime));
            dataSet.Tables[1].Columns.Add("Value", typeof(DataValue));
            dataSet.Tables[1].Columns.Add("DataType", typeof(BuiltInType));
            dataSet.Tables[1].Columns.Add("ValueRank", typeof(int));
            // In this type position Int32 names System.Int32, not this class's list field of the
            // same name. ModificationInfo holds the OPC UA object. Nothing in this class adds rows
            // to this table.
            dataSet.Tables[1].Columns.Add("UpdateType", typeof(Int32));
            dataSet.Tables[1].Columns.Add("ModificationInfo", typeof(ModificationInfo));
            dataSet.Tables[1].DefaultView.Sort = "SourceTimestamp";

            // add annotation data table
            dataSet.Tables.Add("AnnotationData");
            dataSet.Tables[2].Columns.Add("SourceTimestamp", typeof(DateTime));
            dataSet.Tables[2].Columns.Add("ServerTimestamp", typeof(DateTime));
            dataSet.Tables[2].Columns.Add("Value", typeof(DataValue));
            dataSet.Tables[2].Columns.Add("DataType", typeof(BuiltInType));
            dataSet.Tables[2].Columns.Add("ValueRank", typeof(int));
            // The sixth column keeps the unwrapped Annotation beside its DataValue, so it can be
            // read without unwrapping the ExtensionObject again.
            dataSet.Tables[2].Columns.Add("Annotation", typeof(Annotation));
            dataSet.Tables[2].DefaultView.Sort = "SourceTimestamp";

            return dataSet;
        }

        /// <summary>
        /// Appends the fixed series whose name matches the node's identifier once prefixes are
        /// stripped; for example, StaticHistoricalDataItem_Historian2 selects Historian2. Matching
        /// is exact and case-sensitive, and an identifier matching none of the seven names adds
        /// nothing. Rows are appended rather than replaced, so a second call for the same node
        /// doubles every sample. Precondition: archiveNode.ArchiveItem.DataSet has CreateDataSet's
        /// table and column layout.
        /// </summary>
        internal static void LoadHistorianData(ArchiveItemState archiveNode)
        {
            // The identifier is stripped again for each comparison. The branches are tested in
            // order and the first equal name wins.
            if (StripNodeId(archiveNode.NodeId.Identifier.ToString()) == "Historian1")
            {
                DataRow row = null;
                foreach (DataValue dv in DataProvider.Historian1)
                {
                    // NewRow only builds a row with this table's schema. The row is not part of
                    // the table until Rows.Add.
                    row = archiveNode.ArchiveItem.DataSet.Tables[0].NewRow();

                    // Columns are written by index in CreateDataSet's order: 0 source time, 1
                    // server time, 2 DataValue, 3 type, 4 rank.
                    row[0] = dv.SourceTimestamp;
                    row[1] = dv.ServerTimestamp;
                    row[2] = dv;
                    // Values with type info record their own built-in type, and others fall back
                    // to the series' nominal type, here Double. For the sample 10.0, the row gets
                    // Double and a scalar rank from its type info.
                    row[3] = (dv.WrappedValue.TypeInfo != null)
                                             ? dv.WrappedValue.TypeInfo.BuiltInType
                                             : BuiltInType.Double;
                    // ValueRanks.Any is the rank stored whenever type info is absent.
                    row[4] = (dv.WrappedValue.TypeInfo != null)
                                             ? dv.WrappedValue.TypeInfo.ValueRank
                                             : ValueRanks.Any;

                    // Adding the row is what stores it; the default view then places it by
                    // SourceTimestamp.
                    archiveNode.ArchiveItem.DataSet.Tables[0].Rows.Add(row);
                }

                // Historian1 is the only series that also gets annotation rows, written to table
                // 2.
                foreach (DataValue dv in DataProvider.Historian1Annotations)
                {
                    row = archiveNode.ArchiveItem.DataSet.Tables[2].NewRow();
                    // Every entry must be an ExtensionObject whose Body is an Annotation. A Value
                    // that is not an ExtensionObject throws NullReferenceException on .Body, and a
                    // different body type leaves annotation null.
                    Annotation annotation = (dv.Value as ExtensionObject).Body as Annotation;

                    row[0] = dv.SourceTimestamp;
                    row[1] = dv.ServerTimestamp;
                    row[2] = dv;
                    // The fallback type here is String, used only when the wrapped ExtensionObject
                    // reports no type info.
                    row[3] = (dv.WrappedValue.TypeInfo != null)
                                             ? dv.WrappedValue.TypeInfo.BuiltInType
                                             : BuiltInType.String;
                    row[4] = (dv.WrappedValue.TypeInfo != null)
                                             ? dv.WrappedValue.TypeInfo.ValueRank
                                             : ValueRanks.Any;
                    // Column 5 exists only in the annotation table. Table 0 has columns 0 to 4, so
                    // writing index 5 there would throw.
                    row[5] = annotation;

                    archiveNode.ArchiveItem.DataSet.Tables[2].Rows.Add(row);
                }
            }
            else if (StripNodeId(archiveNode.NodeId.Identifier.ToString()) == "Historian2")
            {
                DataRow row = null;
                foreach (DataValue dv in DataProvider.Historian2)
                {
                    row = archiveNode.ArchiveItem.DataSet.Tables[0].NewRow();

                    row[0] = dv.SourceTimestamp;
                    row[1] = dv.ServerTimestamp;
                    row[2] = dv;
                    // Historian2's null-valued BadNoData and Bad samples are the rows that can
                    // reach this Double fallback.
                    row[3] = (dv.WrappedValue.TypeInfo != null)
                                             ? dv.WrappedValue.TypeInfo.BuiltInType
                                             : BuiltInType.Double;
                    row[4] = (dv.WrappedValue.TypeInfo != null)
                                             ? dv.WrappedValue.TypeInfo.ValueRank
                                             : ValueRanks.Any;
                    archiveNode.ArchiveItem.DataSet.Tables[0].Rows.Add(row);
                }
            }
            else if (StripNodeId(archiveNode.NodeId.Identifier.ToString()) == "Historian3")
            {
                DataRow row = null;
                // Same copy loop as Historian2, reading the separate Historian3 list into this
                // node's table 0.
                foreach (DataValue dv in DataProvider.Historian3)
                {
                    row = archiveNode.ArchiveItem.DataSet.Tables[0].NewRow();

                    row[0] = dv.SourceTimestamp;
                    row[1] = dv.ServerTimestamp;
                    row[2] = dv;
                    row[3] = (dv.WrappedValue.TypeInfo != null)
                                             ? dv.WrappedValue.TypeInfo.BuiltInType
                                             : BuiltInType.Double;
                    row[4] = (dv.WrappedValue.TypeInfo != null)
                                             ? dv.WrappedValue.TypeInfo.ValueRank
                                             : ValueRanks.Any;

                    archiveNode.ArchiveItem.DataSet.Tables[0].Rows.Add(row);
                }
            }
            else if (StripNodeId(archiveNode.NodeId.Identifier.ToString()) == "Historian4")
            {
                DataRow row = null;
                foreach (DataValue dv in DataProvider.Historian4)
                {
                    row = archiveNode.ArchiveItem.DataSet.Tables[0].NewRow();

                    row[0] = dv.SourceTimestamp;
                    row[1] = dv.ServerTimestamp;
                    row[2] = dv;
                    // Boolean samples keep their own type from type info; Double is the fallback
                    // only for samples without it.
                    row[3] = (dv.WrappedValue.TypeInfo != null)
                                             ? dv.WrappedValue.TypeInfo.BuiltInType
                                             : BuiltInType.Double;
                    row[4] = (dv.WrappedValue.TypeInfo != null)
                                             ? dv.WrappedValue.TypeInfo.ValueRank
                                             : ValueRanks.Any;

                    archiveNode.ArchiveItem.DataSet.Tables[0].Rows.Add(row);
                }
            }
            else if (StripNodeId(archiveNode.NodeId.Identifier.ToString()) == "Int32")
            {
                DataRow row = null;
                // Qualified with DataProvider, Int32 here reads this class's list field rather
                // than the System type.
                foreach (DataValue dv in DataProvider.Int32)
                {
                    row = archiveNode.ArchiveItem.DataSet.Tables[0].NewRow();

                    row[0] = dv.SourceTimestamp;
                    row[1] = dv.ServerTimestamp;
                    row[2] = dv;
                    // The fallback BuiltInType.Int32 matches the plain int literals stored in the
                    // list.
                    row[3] = (dv.WrappedValue.TypeInfo != null)
                                             ? dv.WrappedValue.TypeInfo.BuiltInType
                                             : BuiltInType.Int32;
                    row[4] = (dv.WrappedValue.TypeInfo != null)
                                             ? dv.WrappedValue.TypeInfo.ValueRank
                                             : ValueRanks.Any;
                    archiveNode.ArchiveItem.DataSet.Tables[0].Rows.Add(row);
                }
            }
            else if (StripNodeId(archiveNode.NodeId.Identifier.ToString()) == "UInt32")
            {
                DataRow row = null;
                // As with Int32, UInt32 here and Byte below name this class's list fields, not the
                // System types.
                foreach (DataValue dv in DataProvider.UInt32)
                {
                    row = archiveNode.ArchiveItem.DataSet.Tables[0].NewRow();

                    row[0] = dv.SourceTimestamp;
                    row[1] = dv.ServerTimestamp;
                    row[2] = dv;
                    row[3] = (dv.WrappedValue.TypeInfo != null)
                                             ? dv.WrappedValue.TypeInfo.BuiltInType
                                             : BuiltInType.UInt32;
                    row[4] = (dv.WrappedValue.TypeInfo != null)
                                             ? dv.WrappedValue.TypeInfo.ValueRank
                                             : ValueRanks.Any;
                    archiveNode.ArchiveItem.DataSet.Tables[0].Rows.Add(row);
                }
            }
            else if (StripNodeId(archiveNode.NodeId.Identifier.ToString()) == "Byte")
            {
                DataRow row = null;
                foreach (DataValue dv in DataProvider.Byte)
                {
                    row = archiveNode.ArchiveItem.DataSet.Tables[0].NewRow();

                    row[0] = dv.SourceTimestamp;
                    row[1] = dv.ServerTimestamp;
                    row[2] = dv;
                    row[3] = (dv.WrappedValue.TypeInfo != null)
                                             ? dv.WrappedValue.TypeInfo.BuiltInType
                                             : BuiltInType.Byte;
                    row[4] = (dv.WrappedValue.TypeInfo != null)
                                             ? dv.WrappedValue.TypeInfo.ValueRank
                                             : ValueRanks.Any;
                    archiveNode.ArchiveItem.DataSet.Tables[0].Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Fills table 0 with 3000 random samples of the node's data type. It starts at the current
        /// UTC time and steps backwards, so rows are added newest first and only DefaultView shows
        /// them in time order. Each step goes back 1 to 256 seconds plus 1 to 256 milliseconds, so
        /// the 2999 steps span from about 50 minutes up to just under nine days. Rows are appended
        /// to any already present.
        /// </summary>
        internal static void LoadTestData(ArchiveItemState archiveNode)
        {
            int sampleCount = 3000;
            // Converting DateTime.Now to UTC gives the current instant, and the first sample
            // carries it exactly.
            DateTime timestamp = DateTime.Now.ToUniversalTime();

            for (int ii = 0; ii < sampleCount; ii++)
            {
                DataValue value = new DataValue();
                value.SourceTimestamp = timestamp;
                value.ServerTimestamp = timestamp;
                value.StatusCode = StatusCodes.Good;
                // Precondition: the node's DataType NodeId must have a uint identifier. The double
                // cast unboxes that number and reads it as a BuiltInType; for example, 11 becomes
                // Double. Any other identifier kind throws InvalidCastException.
                value.Value = GetNewValue((BuiltInType)(uint)archiveNode.DataType.Identifier);

                // randomly apply a status code.
                byte number = m_generator.GetRandomByte();

                // Bytes 0 to 200 keep Good, 201 to 229 give Bad, and 230 to 255 give Uncertain.
                // For example, 215 marks the sample Bad and 240 marks it Uncertain.
                if (number > 200)
                {
                    value.StatusCode = (number < 230)?StatusCodes.Bad:StatusCodes.Uncertain;
                }

                DataRow row = archiveNode.ArchiveItem.DataSet.Tables[0].NewRow();

                row[0] = value.SourceTimestamp;
                row[1] = value.ServerTimestamp;
                row[2] = value;
                // The Double fallback applies only when the random value has no type info.
                row[3] = (value.WrappedValue.TypeInfo != null) 
                                                 ? value.WrappedValue.TypeInfo.BuiltInType 
                                                 : BuiltInType.Double;
                row[4] = (value.WrappedValue.TypeInfo != null) 
                                                 ? value.WrappedValue.TypeInfo.ValueRank 
                                                 : ValueRanks.Any;
                archiveNode.ArchiveItem.DataSet.Tables[0].Rows.Add(row);

                // GetRandomByte returns 0 to 255, so adding 1 and negating moves back 1 to 256 s;
                // a byte of 9 steps back 10 s. This draw is separate from the status draw above.
                timestamp = timestamp.AddSeconds(((m_generator.GetRandomByte()+1)*-1));
                // A second draw adds a sub-second step, so consecutive samples always differ by at
                // least 1.001 s and their millisecond parts vary. A byte of 99 steps back a
                // further 100 ms.
                timestamp = timestamp.AddMilliseconds(((m_generator.GetRandomByte()+1)*-1));
            }
        }

        /// <summary>
        /// Returns one random value of the given built-in type from the shared generator, retrying
        /// until the result is not null. Precondition: the generator must eventually return a
        /// non-null result for that type, since nothing else ends the loop.
        /// </summary>
        internal static object GetNewValue(BuiltInType builtInType)
        {
            // If the field is null, the generator is recreated here, and later calls use the new
            // instance, including LoadTestData's status and time draws.
            if (m_generator == null)
            {
                m_generator = new Opc.Ua.Test.DataGenerator(null);
            }

            object item = null;

            while (item == null)
            {
                item = m_generator.GetRandom(builtInType);
            }

            return item;
        }

        /// <summary>
        /// Removes three known prefixes so node identifiers map to list names; for example,
        /// DynamicHistoricalDataItem_Byte becomes Byte. Replace removes every occurrence anywhere
        /// in the string, not only at the start, and the input must not be null.
        /// </summary>
        private static string StripNodeId(string nodeIdIdentifier)
        {
            return nodeIdIdentifier.Replace("StaticHistoricalDataItem_", "").Replace("DynamicHistoricalDataItem_", "").Replace("DAProfile_", "");
        }
    }
}
