// Stand-in for the OPC UA stack (Opc.Ua.Server): the stored history of the in-process server's nodes and the
// history services on it (read raw, modified, at time and processed; insert, replace, update and delete),
// plus the index ranges of the attribute services.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Opc.Ua.Server
{
    /// <summary>The history of one node: raw values ordered by source time, and the values that updates replaced or deleted.</summary>
    public class NodeHistory
    {
        public NodeHistory()
        {
            Values = new List<DataValue>();
            ModifiedValues = new List<DataValue>();
            Modifications = new List<ModificationInfo>();
        }

        public List<DataValue> Values { get; private set; }
        public List<DataValue> ModifiedValues { get; private set; }
        /// <summary>The modification of each entry of ModifiedValues, at the same index.</summary>
        public List<ModificationInfo> Modifications { get; private set; }

        /// <summary>Adds a raw value in time order.</summary>
        public void Add(DataValue value)
        {
            int index = Values.FindLastIndex(v => v.SourceTimestamp <= value.SourceTimestamp);
            Values.Insert(index + 1, value);
        }

        public void AddModified(DataValue value, ModificationInfo modification)
        {
            ModifiedValues.Add(value);
            Modifications.Add(modification);
        }

        internal int IndexAt(DateTime time) { return Values.FindIndex(v => v.SourceTimestamp == time); }
    }

    /// <summary>The aggregates the server computes over history.</summary>
    internal static class Aggregates
    {
        /// <summary>
        /// Only these aggregates are listed under AggregateFunctions and accepted by a processed
        /// read. Any other aggregate id gives BadAggregateNotSupported in this stub, unlike the
        /// stack's server, which implements many more of the Part 13 aggregates.
        /// </summary>
        internal static readonly uint[] Supported = { Objects.AggregateFunction_Interpolative, Objects.AggregateFunction_Average, Objects.AggregateFunction_TimeAverage, Objects.AggregateFunction_Total, Objects.AggregateFunction_Minimum, Objects.AggregateFunction_Maximum, Objects.AggregateFunction_Count, 2357, 2358 };

        internal static string Name(uint id)
        {
            switch (id)
            {
                case 2357: return "Start";
                case 2358: return "End";
            }
            return typeof(Objects).GetFields().First(f => f.IsLiteral && (uint)f.GetValue(null) == id).Name.Substring("AggregateFunction_".Length);
        }

        /// <summary>The aggregate over the good raw values of [start, end), or null when none of them is there.</summary>
        internal static object Compute(uint id, List<DataValue> values, DateTime start, DateTime end, out uint bits)
        {
            bits = 1; // calculated
            List<DataValue> good = values.Where(v => StatusCode.IsGood(v.StatusCode) && v.Value != null).ToList();
            List<DataValue> inside = good.Where(v => v.SourceTimestamp >= start && v.SourceTimestamp < end).ToList();
            if (id == Objects.AggregateFunction_Interpolative) { bits = 2; return Interpolate(good, start); }
            if (id == Objects.AggregateFunction_Count) return inside.Count;
            if (inside.Count == 0) return null;
            if (id == 2357) return inside[0].Value;
            if (id == 2358) return inside[inside.Count - 1].Value;
            List<double> numbers = inside.Select(v => Convert.ToDouble(v.Value)).ToList();
            if (id == Objects.AggregateFunction_Average) return numbers.Average();
            // Total here is the plain sum of the good raw values inside the interval, so values 2
            // and 4 give 6 whatever their timestamps. Part 13 defines Total as the time integral
            // of the data over the interval, so the stack gives other numbers.
            if (id == Objects.AggregateFunction_Total) return numbers.Sum();
            if (id == Objects.AggregateFunction_Minimum) return numbers.Min();
            if (id == Objects.AggregateFunction_Maximum) return numbers.Max();
            // TimeAverage: each value holds until the next one (stepped), weighted by how long it holds.
            double sum = 0;
            for (int ii = 0; ii < inside.Count; ii++)
            {
                DateTime until = ii + 1 < inside.Count ? inside[ii + 1].SourceTimestamp : end;
                sum += numbers[ii] * (until - inside[ii].SourceTimestamp).TotalMilliseconds;
            }
            return sum / (end - inside[0].SourceTimestamp).TotalMilliseconds;
        }

        /// <summary>The value at a time: the raw value there, else the linear interpolation of its neighbours.</summary>
        internal static object Interpolate(List<DataValue> values, DateTime time)
        {
            DataValue before = values.LastOrDefault(v => v.SourceTimestamp <= time);
            DataValue after = values.FirstOrDefault(v => v.SourceTimestamp >= time);
            if (before == null || after == null) return null;
            if (before.SourceTimestamp == time) return before.Value;
            if (!(before.Value is IConvertible) || before.Value is string || before.Value is bool) return before.Value;
            double a = Convert.ToDouble(before.Value), b = Convert.ToDouble(after.Value);
            return a + (b - a) * (time - before.SourceTimestamp).TotalMilliseconds / (after.SourceTimestamp - before.SourceTimestamp).TotalMilliseconds;
        }
    }

    /// <summary>The index range of an array or string value ("3" or "1:4"; one dimension).</summary>
    internal static class IndexRange
    {
        private static bool Parse(string range, out int first, out int last)
        {
            // Only one dimension is parsed. "1:2,0:3" splits into three parts and gives
            // BadIndexRangeInvalid in this stub, unlike the stack's NumericRange, which accepts
            // one range per dimension of a matrix.
            string[] parts = range.Split(':');
            first = last = -1;
            if (parts.Length > 2 || !int.TryParse(parts[0], out first) || first < 0) return false;
            if (parts.Length == 1) { last = first; return true; }
            return int.TryParse(parts[1], out last) && last > first;
        }

        internal static StatusCode Apply(object value, string range, out object subset)
        {
            subset = null;
            int first, last;
            if (!Parse(range, out first, out last)) return StatusCodes.BadIndexRangeInvalid;
            string text = value as string;
            Array array = text != null ? text.ToCharArray() : value as Array;
            if (array == null || array.Rank != 1 || first >= array.Length) return StatusCodes.BadIndexRangeNoData;
            last = Math.Min(last, array.Length - 1);
            Array result = Array.CreateInstance(array.GetType().GetElementType(), last - first + 1);
            Array.Copy(array, first, result, 0, result.Length);
            subset = text != null ? new string((char[])result) : (object)result;
            return StatusCodes.Good;
        }

        internal static StatusCode Update(object current, string range, object newValue, out object updated)
        {
            updated = null;
            int first, last;
            if (!Parse(range, out first, out last)) return StatusCodes.BadIndexRangeInvalid;
            Array array = current as Array, values = newValue as Array;
            if (array == null || values == null || last >= array.Length) return StatusCodes.BadIndexRangeNoData;
            if (values.Length != last - first + 1 || values.GetType() != array.GetType()) return StatusCodes.BadIndexRangeInvalid;
            Array copy = (Array)array.Clone();
            Array.Copy(values, 0, copy, first, values.Length);
            updated = copy;
            return StatusCodes.Good;
        }
    }

    public partial class StandardServer
    {
        private class HistoryContinuation
        {
            public List<DataValue> Values;
            public List<ModificationInfo> Modifications;
        }

        internal HistoryReadResult HistoryRead(Session session, HistoryReadDetails details, TimestampsToReturn timestampsToReturn, bool release, HistoryReadValueId nodeToRead, int index)
        {
            HistoryReadResult result = new HistoryReadResult();
            lock (m_lock)
            {
                if (nodeToRead.ContinuationPoint != null)
                {
                    HistoryContinuation continuation = session.TakeContinuationPoint(nodeToRead.ContinuationPoint) as HistoryContinuation;
                    if (continuation == null) result.StatusCode = StatusCodes.BadContinuationPointInvalid;
                    else if (!release) Page(session, result, continuation.Values, continuation.Modifications, details as ReadRawModifiedDetails, timestampsToReturn);
                    return result;
                }
                BaseVariableState variable = FindNode(nodeToRead.NodeId) as BaseVariableState;
                if (variable == null) { result.StatusCode = FindNode(nodeToRead.NodeId) == null ? StatusCodes.BadNodeIdUnknown : StatusCodes.BadHistoryOperationUnsupported; return result; }
                if ((variable.AccessLevel & variable.UserAccessLevel & AccessLevels.HistoryRead) == 0) { result.StatusCode = StatusCodes.BadNotReadable; return result; }
                NodeHistory history = FindHistory(variable.NodeId) ?? new NodeHistory();
                ReadRawModifiedDetails raw = details as ReadRawModifiedDetails;
                ReadAtTimeDetails atTime = details as ReadAtTimeDetails;
                ReadProcessedDetails processed = details as ReadProcessedDetails;
                if (raw != null)
                {
                    DateTime start = raw.StartTime, end = raw.EndTime == DateTime.MinValue ? DateTime.MaxValue : raw.EndTime;
                    bool backward = raw.EndTime != DateTime.MinValue && start > end;
                    DateTime low = backward ? end : start, high = backward ? start : end;
                    List<DataValue> source = raw.IsReadModified ? history.ModifiedValues : history.Values;
                    List<int> indexes = Enumerable.Range(0, source.Count).Where(i => source[i].SourceTimestamp >= low && source[i].SourceTimestamp < high).ToList();
                    if (raw.ReturnBounds && !raw.IsReadModified)
                    {
                        int first = indexes.Count > 0 ? indexes[0] : source.FindLastIndex(v => v.SourceTimestamp < low) + 1;
                        int last = indexes.Count > 0 ? indexes[indexes.Count - 1] : first - 1;
                        if (first > 0) indexes.Insert(0, first - 1);
                        if (last + 1 < source.Count) indexes.Add(last + 1);
                    }
                    if (backward) indexes.Reverse();
                    List<ModificationInfo> modifications = raw.IsReadModified ? indexes.Select(i => history.Modifications[i]).ToList() : null;
                    Page(session, result, indexes.Select(i => source[i]).ToList(), modifications, raw, timestampsToReturn);
                    if (indexes.Count == 0) result.StatusCode = StatusCodes.GoodNoData;
                }
                else if (atTime != null)
                {
                    List<DataValue> good = history.Values.Where(v => StatusCode.IsGood(v.StatusCode)).ToList();
                    HistoryData data = new HistoryData();
                    foreach (DateTime time in atTime.ReqTimes)
                    {
                        int at = history.IndexAt(time);
                        object value = at >= 0 ? history.Values[at].Value : Aggregates.Interpolate(good, time);
                        uint code = at >= 0 ? history.Values[at].StatusCode.Code : value == null ? StatusCodes.BadNoData : StatusCodes.Good | 2u;
                        data.DataValues.Add(Stamp(new DataValue(new Variant(value), code, time), timestampsToReturn));
                    }
                    result.HistoryData = new ExtensionObject(data);
                }
                else if (processed != null)
                {
                    if (index >= processed.AggregateType.Count || !Aggregates.Supported.Contains(ProcessedAggregate(processed, index))) { result.StatusCode = StatusCodes.BadAggregateNotSupported; return result; }
                    if (processed.ProcessingInterval <= 0 || processed.EndTime <= processed.StartTime) { result.StatusCode = StatusCodes.BadInvalidArgument; return result; }
                    HistoryData data = new HistoryData();
                    for (DateTime start = processed.StartTime; start < processed.EndTime; start = start.AddMilliseconds(processed.ProcessingInterval))
                    {
                        DateTime end = start.AddMilliseconds(processed.ProcessingInterval);
                        uint bits;
                        object value = Aggregates.Compute(ProcessedAggregate(processed, index), history.Values, start, end > processed.EndTime ? processed.EndTime : end, out bits);
                        data.DataValues.Add(Stamp(new DataValue(new Variant(value), value == null ? StatusCodes.BadNoData : StatusCodes.Good | bits, start), timestampsToReturn));
                    }
                    result.HistoryData = new ExtensionObject(data);
                }
                else result.StatusCode = StatusCodes.BadHistoryOperationUnsupported;
            }
            return result;
        }

        private static uint ProcessedAggregate(ReadProcessedDetails details, int index)
        {
            NodeId id = details.AggregateType[index];
            return id != null && id.NamespaceIndex == 0 && id.IdType == IdType.Numeric ? (uint)id.Identifier : 0;
        }

        /// <summary>A copy of the value as the wire gives it, with the timestamps the client asked for.</summary>
        private static DataValue Stamp(DataValue value, TimestampsToReturn timestampsToReturn)
        {
            DataValue copy = new DataValue(new Variant(Wire(value.Value)), value.StatusCode, value.SourceTimestamp, value.ServerTimestamp);
            if (timestampsToReturn == TimestampsToReturn.Server || timestampsToReturn == TimestampsToReturn.Neither) copy.SourceTimestamp = DateTime.MinValue;
            if (timestampsToReturn == TimestampsToReturn.Source || timestampsToReturn == TimestampsToReturn.Neither) copy.ServerTimestamp = DateTime.MinValue;
            return copy;
        }

        private void Page(Session session, HistoryReadResult result, List<DataValue> values, List<ModificationInfo> modifications, ReadRawModifiedDetails raw, TimestampsToReturn timestampsToReturn)
        {
            int count = raw != null && raw.NumValuesPerNode > 0 ? (int)Math.Min(raw.NumValuesPerNode, (uint)values.Count) : values.Count;
            HistoryData data = modifications != null ? new HistoryModifiedData { ModificationInfos = new ModificationInfoCollection(modifications.Take(count)) } : new HistoryData();
            data.DataValues.AddRange(values.Take(count).Select(v => Stamp(v, timestampsToReturn)));
            result.HistoryData = new ExtensionObject(data);
            if (count < values.Count)
            {
                result.ContinuationPoint = session.SaveContinuationPoint(new HistoryContinuation { Values = values.Skip(count).ToList(), Modifications = modifications != null ? modifications.Skip(count).ToList() : null });
                if (result.ContinuationPoint == null) result.StatusCode = StatusCodes.BadNoContinuationPoints;
            }
        }

        internal HistoryUpdateResult HistoryUpdate(Session session, HistoryUpdateDetails details)
        {
            HistoryUpdateResult result = new HistoryUpdateResult();
            lock (m_lock)
            {
                BaseVariableState variable = FindNode(details.NodeId) as BaseVariableState;
                if (variable == null) { result.StatusCode = FindNode(details.NodeId) == null ? StatusCodes.BadNodeIdUnknown : StatusCodes.BadHistoryOperationUnsupported; return result; }
                if ((variable.AccessLevel & variable.UserAccessLevel & AccessLevels.HistoryWrite) == 0) { result.StatusCode = StatusCodes.BadUserAccessDenied; return result; }
                NodeHistory history = GetHistory(variable.NodeId);
                string user = session.Identity != null ? session.Identity.DisplayName : null;
                UpdateDataDetails update = details as UpdateDataDetails;
                DeleteRawModifiedDetails deleteRaw = details as DeleteRawModifiedDetails;
                DeleteAtTimeDetails deleteAtTime = details as DeleteAtTimeDetails;
                if (update != null)
                {
                    foreach (DataValue value in update.UpdateValues)
                    {
                        result.OperationResults.Add(UpdateOne(history, update.PerformInsertReplace, value, user));
                    }
                }
                else if (deleteRaw != null)
                {
                    List<DataValue> source = deleteRaw.IsDeleteModified ? history.ModifiedValues : history.Values;
                    List<DataValue> removed = source.Where(v => v.SourceTimestamp >= deleteRaw.StartTime && v.SourceTimestamp < deleteRaw.EndTime).ToList();
                    foreach (DataValue value in removed)
                    {
                        int at = source.IndexOf(value);
                        source.RemoveAt(at);
                        if (deleteRaw.IsDeleteModified) history.Modifications.RemoveAt(at);
                        else history.AddModified(value, Modification(HistoryUpdateType.Delete, user));
                    }
                    if (removed.Count == 0) result.StatusCode = StatusCodes.BadNoData;
                }
                else if (deleteAtTime != null)
                {
                    foreach (DateTime time in deleteAtTime.ReqTimes)
                    {
                        int at = history.IndexAt(time);
                        if (at < 0) { result.OperationResults.Add(StatusCodes.BadNoEntryExists); continue; }
                        history.AddModified(history.Values[at], Modification(HistoryUpdateType.Delete, user));
                        history.Values.RemoveAt(at);
                        result.OperationResults.Add(StatusCodes.Good);
                    }
                }
                else result.StatusCode = StatusCodes.BadHistoryOperationUnsupported;
            }
            return result;
        }

        private static StatusCode UpdateOne(NodeHistory history, PerformUpdateType type, DataValue value, string user)
        {
            int at = history.IndexAt(value.SourceTimestamp);
            DataValue stored = new DataValue(value.WrappedValue, value.StatusCode, value.SourceTimestamp, DateTime.UtcNow);
            switch (type)
            {
                case PerformUpdateType.Insert:
                    if (at >= 0) return StatusCodes.BadEntryExists;
                    history.Add(stored);
                    return StatusCodes.GoodEntryInserted;
                case PerformUpdateType.Replace:
                case PerformUpdateType.Update:
                    if (at < 0)
                    {
                        if (type == PerformUpdateType.Replace) return StatusCodes.BadNoEntryExists;
                        history.Add(stored);
                        return StatusCodes.GoodEntryInserted;
                    }
                    history.AddModified(history.Values[at], Modification(type == PerformUpdateType.Replace ? HistoryUpdateType.Replace : HistoryUpdateType.Update, user));
                    history.Values[at] = stored;
                    return StatusCodes.GoodEntryReplaced;
                case PerformUpdateType.Remove:
                    if (at < 0) return StatusCodes.BadNoEntryExists;
                    history.AddModified(history.Values[at], Modification(HistoryUpdateType.Delete, user));
                    history.Values.RemoveAt(at);
                    return StatusCodes.Good;
            }
            return StatusCodes.BadHistoryOperationInvalid;
        }

        private static ModificationInfo Modification(HistoryUpdateType type, string user)
        {
            return new ModificationInfo { ModificationTime = DateTime.UtcNow, UpdateType = type, UserName = user };
        }
    }
}
