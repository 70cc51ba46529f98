/*
 * Turns OPC UA data into a tree of NodeDisplayValue nodes for a drill-down grid. The data can be
 * monitored-item values, value-change logs, method arguments, event logs or a single DataValueEx.
 * Each CreateModel overload starts from a fresh model with an empty Root and adds one top-level
 * node per input item. Each UpdateModel overload builds such a new model, then either hands it
 * back through the ref parameter when none exists yet or merges its Root into the existing one.
 * The node contents come from the recursive CreateValueNodeDisplayValue, which picks a layout from
 * the value's runtime type. It wires each child's PropertyChanged to its parent's
 * child_PropertyChanged, so a change to a child is reported to every ancestor up to the top-level
 * node.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Reflection;
using Utils = Opc.Ua.Utils;
using Permissions = Opc.Ua.AccessLevels;
using Opc.Ua;
using System;
using Calrito.Opc.Ua.Client;
using System.Linq;
using Calrito.Opc.Client.Model.Interfaces;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Ua.Client.Types;
using Calrito.Opc.Client.ControlLibrary.TreeList;
using Status = Calrito.Opc.Client.Model.Interfaces.Status;
using Calrito.Opc.Client.Properties.ComponentModel;
using System.Xml;
using BaseComplexTypeInfo = Calrito.Opc.Ua.Client.Types.BaseComplexTypeInfo;

namespace Calrito.Opc.Client.Model.PropertyView
{
    /// <summary>
    /// Data model used for data grid with display item values
    /// that support drild down for complex items like structures and arrays
    /// </summary>
    public class NodeDisplayValueModel
        : ITreeModel
        
    {
        /// <summary>
        /// Node for which the model was built
        /// </summary>
        public NodeId DataTypeId { get; set; }

        #region private constructor
        /// <summary>
        /// Creates a new model
        /// </summary>
        private NodeDisplayValueModel()
        {
              // Root is only a container: GetChildren treats a null parent as this node, so its
              // children form the top level of the grid, and every CreateModel overload adds its
              // nodes here.
              this.Root = new NodeDisplayValue() { Model = this };
        }
        #endregion

        #region public methods

        #region Update Model

        /// <summary>
        /// Updates the existing model with new data from MonitoredItems
        /// </summary>
        /// <param name="MonitoredItems"></param>
        /// <param name="model"></param>
        public static void UpdateModel(List<MonitoredItemDisplayItem> MonitoredItems, ref NodeDisplayValueModel model)
        {
            // The new model is always built in full first; when the caller has no model yet it is
            // handed back as is, otherwise only its nodes are used for the merge.
            NodeDisplayValueModel newModel = NodeDisplayValueModel.CreateModel(MonitoredItems);
            if (model == null)
            {
                model = newModel;
                return;
            }

            // Merging into the existing Root keeps the caller's model instance. DataTypeId is not
            // part of the node tree, so it is copied separately and ends up as the type of the
            // last monitored item that CreateModel processed.
            NodeDisplayValue.MergeNodeDisplayValue(model.Root, newModel.Root);
            model.DataTypeId = newModel.DataTypeId;
        }

        /// <summary>
        /// Updates the existing model with new data from ValueChanges
        /// </summary>
        /// <param name="ValueChanges"></param>
        /// <param name="model"></param>
        public static void UpdateModel(List<ValuesLogDisplayItem> ValueChanges, ref NodeDisplayValueModel model)
        {
            // The new model is built from the whole value-change list every time, even when it is
            // only merged into an existing model.
            NodeDisplayValueModel newModel = NodeDisplayValueModel.CreateModel(ValueChanges);
            if (model == null)
            {
                model = newModel;
                if (model.Root.Children.Count > 0)
                {
                    // The newest entry, which is the last top-level node, is expanded only when
                    // the model is first created; a later merge leaves expansion as it is.
                    model.Root.Children[model.Root.Children.Count - 1].IsExpanded = true;
                }
            }
            else
            {
                NodeDisplayValue.MergeNodeDisplayValue(model.Root, newModel.Root);
            }
        } 

        /// <summary>
        /// Sets a node's three-way Result from the severity of a status code and puts the code's
        /// browse name in the tooltip. When the browse name is null or empty, the raw code in
        /// uppercase hex is used instead, for example a Code of 0xAB0000 gives the tooltip
        /// "0xAB0000".
        /// </summary>
        public static void AnalyzeStatusCodeForRootNode(StatusCode code, NodeDisplayValue node)
        {
            // Good is tested first and Uncertain only after that, so any code that is neither Good
            // nor Uncertain counts as Bad.
            if (StatusCode.IsGood(code))
            {
                node.Result = Status.Good;
            }
            else 
            {
                if(StatusCode.IsUncertain(code))
                {
                    node.Result = Status.Uncertain;
                }
                else
                {
                    node.Result = Status.Bad;
                }
            }
            node.ResultToolTip = StatusCodes.GetBrowseName(code.Code);

            // ToString("X") gives no leading zeros and no prefix, so the "0x" is added here by
            // hand.
            if (string.IsNullOrEmpty(node.ResultToolTip))
            {
                node.ResultToolTip = "0x" + code.Code.ToString("X");
            }

        }

        /// <summary>
        /// Creates a new model based on a MonitoredItemDisplayItem
        /// </summary>
        /// <param name="MonitoredItems"></param>
        /// <returns>The model</returns>
        public static NodeDisplayValueModel CreateModel(List<MonitoredItemDisplayItem> MonitoredItems)
        {
            // The model starts with an empty Root, and each usable monitored item adds one
            // top-level node to it.
            var model = new NodeDisplayValueModel();

            // This is true only when the list holds at most one item. It fills
            // CreateNodeDisplayValue's isExpanded argument below, so a lone item opens expanded
            // while two or more items start collapsed.
            bool isTreeReadOnly = MonitoredItems.Count > 1 ? false : true;

            // Jumps over possible aborts in the loop
            foreach (MonitoredItemDisplayItem item in MonitoredItems)
            {
                // Null entries and items without an OwnMonitoredItem are skipped and add no node
                // at all.
                if (item != null && item.OwnMonitoredItem != null)
                {
                    try
                    {
                        bool nullValueReplacement = false;
                        // The null-value replacement and the UTC conversion below both assign to
                        // this DataValue object as returned by LastValue.
                        var dataValue = item.OwnMonitoredItem.LastValue;
                        // This is overwritten for every item, so with several items the model
                        // reports the data type of the last one reached.
                        model.DataTypeId = item.OwnMonitoredItem.DataType;
                        if (dataValue != null)
                        {
                            // if no value assumes NULL for correct datatype
                            if (dataValue.Value == null)
                            {
                                if (item.OwnMonitoredItem.DataType != null)
                                {
                                    try
                                    {
                                        // When the DataValue has no value, the session is asked
                                        // for a default of the item's data type and value rank.
                                        // Any exception is swallowed and Value then stays null.
                                        dataValue.Value = item.OwnMonitoredItem.Subscription.Session.GetDefaultValueForDatatype(item.OwnMonitoredItem.DataType, item.OwnMonitoredItem.ValueRank);
                                    }
                                    catch { }
                                }
                                // This flag is set even when no data type was known or the default
                                // lookup failed, so the Value row is later labelled "(null)" in
                                // every null case.
                                nullValueReplacement = true;
                            }

                            // timestamp is always UTC
                            if (dataValue.SourceTimestamp != DateTime.MinValue)
                            {
                                // DateTime.MinValue marks a missing timestamp and is left
                                // unchanged. CreateNodeDisplayValue later turns any timestamp that
                                // is not already Local into local time for display.
                                dataValue.SourceTimestamp = dataValue.SourceTimestamp.ToUniversalTime();
                            }

                            // This builds the DataValue node with its Value, StatusCode and
                            // timestamp children beneath Root, named after the item's display name
                            // and with editing of the tree allowed (isTreeReadOnly false).
                            NodeDisplayValue displayValue = NodeDisplayValueModel.CreateNodeDisplayValue(dataValue, model.Root, item.OwnMonitoredItem.DisplayName, true, false, isTreeReadOnly);
                            // Children[0] is always the Value row, because CreateNodeDisplayValue
                            // adds it before StatusCode and the timestamps.
                            if (displayValue.Children.Count > 0)
                            {
                                if (nullValueReplacement)
                                {
                                    // This hides the substituted default so that a missing value
                                    // isn't shown as if the server had sent it.
                                    displayValue.Children[0].Value = "(null)";
                                }
                                // The top-level row shows the value's type rather than
                                // "DataValue".
                                displayValue.Type = displayValue.Children[0].Type;
                                
                                if (!string.IsNullOrEmpty(item.OwnMonitoredItem.IndexRange))
                                {
                                    // With an IndexRange the value is only part of an array, so
                                    // the Value row gets no add or remove buttons for its
                                    // elements.
                                    displayValue.Children[0].IsShowAddRemoveBtn = false;
                                }
                            }

                            
                            item.Result = dataValue.StatusCode;
                            // The status is stored on the display item as well, and the top-level
                            // row is coloured from it.
                            AnalyzeStatusCodeForRootNode(item.Result,displayValue);
                           

                        }
                        else
                        {
                            // Without a LastValue there is no DataValue to expand, so a
                            // placeholder top-level row shows "(null)" with an empty type.
                            NodeDisplayValue displayValue = new NodeDisplayValue()
                            {
                                Name = item.OwnMonitoredItem.DisplayName,
                                Value = "(null)",
                                Type = "",
                                IsRoot = true,
                                Model = model,
                            };
                            displayValue.Result = Status.Bad;
                            
                            // The tooltip is filled in only for a non-Good Error; with a Good
                            // Error the row is still Bad but has no tooltip.
                            if (!StatusCode.IsGood(item.OwnMonitoredItem.Error))
                            {
                                displayValue.ResultToolTip = StatusCodes.GetBrowseName(item.OwnMonitoredItem.Error.Code);
                            }

                            model.Root.Children.Add(displayValue);
                        }
                    }
                    catch (Exception exc)
                    {
                        // The whole item is abandoned after the log entry; a node that was already
                        // added to Root before the failure stays there.
                        ApplicationManagement.Log(TraceMasks.StackTrace, "NodeDisplayValueModel.CreateModel" , "Cannot create model: "+exc.Message, exc);
                    }
                }
            }
            return model;
        }
        /// <summary>
        /// Creates a new model based on a ValueChangesList from an EventItem
        /// </summary>
        /// <param name="ValueChanges"></param>
        /// <returns>The model</returns>
        public static NodeDisplayValueModel CreateModel(List<ValuesLogDisplayItem> ValueChanges)
        {
            // Builds one top-level node per value-change entry, named after the entry's parent.
            var model = new NodeDisplayValueModel();

            foreach (var item in ValueChanges)
            {
                DataValueEx dataValue = item.DataValue;

                // Log entries are displayed read-only with the whole tree read-only and collapsed
                // (isExpanded false).
                NodeDisplayValue displayValue = NodeDisplayValueModel.CreateNodeDisplayValue(dataValue, model.Root, item.Parent.Name, true, true, false);
                if (displayValue.Children.Count > 0)
                {
                    if (dataValue.Value == null)
                    {
                        // With no value there is no runtime type to show, so the Value row gets
                        // the full CLR type name of the log item instead.
                        displayValue.Children[0].Type = item.GetType().ToString();
                    }
                    // The top-level row mirrors the Value row's type, as in the monitored-item
                    // model.
                    displayValue.Type = displayValue.Children[0].Type;
                    AnalyzeStatusCodeForRootNode(dataValue.StatusCode, displayValue);     
                }
            }
            return model;
        }
        /// <summary>
        /// Updates the existing model with new method arguments
        /// </summary>
        /// <param name="arguments"></param>
        /// <param name="model"></param>
        public static void UpdateModel(ICollection<Argument> arguments, bool readOnly, ref NodeDisplayValueModel model)
        {
            // Argument models are rebuilt from the whole collection each time; unlike the
            // monitored-item path, DataTypeId isn't copied on merge.
            NodeDisplayValueModel newModel = NodeDisplayValueModel.CreateModel(arguments, readOnly);
            if (model == null)
            {
                model = newModel;
                return;
            }

            NodeDisplayValue.MergeNodeDisplayValue(model.Root, newModel.Root);
        }
        /// <summary>
        /// Creates a new model based on method arguments
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns>The model</returns>
        public static NodeDisplayValueModel CreateModel(ICollection<Argument> arguments, bool readOnly)
        {
            var model = new NodeDisplayValueModel();

            if (arguments != null)
            {
                // extract type and reflection info 
                Type argsType = typeof(Argument);
                // The PropertyInfo objects are looked up once and reused for every argument.
                PropertyInfo valueProperty = argsType.GetProperty("Value");
                PropertyInfo descriptionProperty = argsType.GetProperty("Description");
                PropertyInfo dataTypeProperty = argsType.GetProperty("DataType");
                PropertyInfo valueRankProperty = argsType.GetProperty("ValueRank");
                PropertyInfo arraysDimensionProperty = argsType.GetProperty("ArrayDimensions");

                // enumerate all arguments and create a new node for each
                foreach (Argument arg in arguments)
                {
                    // Passing the argument and its Value PropertyInfo as parent object and
                    // property ties the new node to that argument's Value. The node is editable
                    // only if that property has a setter and readOnly is false.
                    object value = valueProperty.GetValue(arg, null);

                    // create model
                    NodeDisplayValue dv = CreateValueNodeDisplayValue(value, model.Root, arg.Name, null, false, !valueProperty.CanWrite, readOnly, arg, valueProperty, null, null, 0, null, arg.DataType);

                    // The XML null marker is replaced by "(null)" only when the argument really
                    // has no value; a value whose text happens to equal the marker stays as it is.
                    if (value == null && dv.Value == NodeDisplayValue.DisplayNullValueXML)
                    {
                        dv.Value = "(null)";
                    }

                    // A row showing the plain null marker reports the built-in Null type instead
                    // of the CLR type name.
                    if (dv.Value == NodeDisplayValue.DisplayNullValue)
                    {
                        dv.Type = BuiltInType.Null.ToString();
                    }

                    // The CLR name of float is Single, while the built-in OPC UA type is named
                    // Float, so the CLR name is replaced with the OPC UA one.
                    if (dv.Type == "Single") // if Type is single the method call as an exception
                    {
                        dv.Type = BuiltInType.Float.ToString();
                    }

                    // enhance with additional metadata
                    object mDescription = descriptionProperty.GetValue(arg, null);
                    object mDataType = dataTypeProperty.GetValue(arg, null);
                    object mValueRank = valueRankProperty.GetValue(arg, null);
                    object mArrayDimensions = arraysDimensionProperty.GetValue(arg, null);

                    var obj = new MethodArgumentsLabelValue(dv);
                    // A missing description becomes a LocalizedText with null text; a description
                    // of any other type also ends up null through the as cast.
                    obj.Description = mDescription == null ? new LocalizedText(null) : mDescription as LocalizedText;
                    obj.DataTypeId = (NodeId)mDataType;
                    obj.ValueRank = (int)mValueRank;
                    if (mArrayDimensions != null)
                    {
                        // The dimensions are copied into a plain uint array; when they are null,
                        // ArrayDimensions is left unset.
                        obj.ArrayDimensions = ((List<uint>)mArrayDimensions).ToArray();
                    }

                    // An argument whose data type value equals NodeId.Null is made read-only.
                    if (obj.DataType.Value.Equals(NodeId.Null))
                    {
                        obj.IsReadOnly = true;
                    }

                    // The label value holding the argument's metadata is attached to the node that
                    // was added to Root.
                    dv.ValueContent = obj;
                }
            }

            return model;
        }
        /// <summary>
        /// Updates the EventsLog with new data from EventItemList and Forward List
        /// </summary>
        /// <param name="list"></param>
        /// <param name="model"></param>
        public static void UpdateModel(List<EventsLogDisplayItem> list, ref NodeDisplayValueModel model)
        {
            // At most ten events are taken from the list (see the private CreateModel overload for
            // the list).
            NodeDisplayValueModel newModel = NodeDisplayValueModel.CreateModel(list);
            if (model == null)
            {
                model = newModel;
                if (model.Root.Children.Count > 0)
                {
                    // Only the first build of the model expands the last event node; merges keep
                    // the current expansion.
                    model.Root.Children[model.Root.Children.Count - 1].IsExpanded = true;
                }
            }
            else
            {
                NodeDisplayValue.MergeNodeDisplayValue(model.Root, newModel.Root);
            }
        }

        /// <summary>
        /// Updates a single events log for already existing items
        /// </summary>
        /// <param name="item"></param>
        /// <param name="model"></param>
        public static void UpdateModel(EventsLogDisplayItem item, ref NodeDisplayValueModel model)
        {
            // Builds a model for this one event and merges it into the existing model, or hands it
            // back when there is none yet.
            NodeDisplayValueModel newModel = CreateModel(item);
            if (model == null)
            {
                model = newModel;
            }
            else
            {
                NodeDisplayValue.MergeNodeDisplayValue(model.Root, newModel.Root);

                // replace NodeIDs
                if (model.Root.Children.Count > 0)
                {
                    // After the merge, child i of the first top-level node is paired with operand
                    // i of the event, and any NodeId value there is shown as a node name again.
                    for (int i = 0; i < model.Root.Children[0].Children.Count; i++)
                    {
                        ReplaceValueForNodeID(model.Root.Children[0].Children[i], item, i);
                    }
                }
            }
            // On both paths the last top-level node ends up expanded.
            if (model.Root.Children.Count > 0)
            {
                model.Root.Children[model.Root.Children.Count - 1].IsExpanded = true;
            }
        }

        /// <summary>
        /// Creates an event log for a single event item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private static NodeDisplayValueModel CreateModel(EventsLogDisplayItem item)
        {
            // The event becomes one top-level node whose Value is the EventId and whose Type is
            // the event type name, with one child per selected operand.
            var model = new NodeDisplayValueModel();
            // event ID
            NodeDisplayValue eventsModel = new NodeDisplayValue() { Name = item.Parent.Name, Type = item.EventTypeName, IsRoot = true, Model = model };
            // The EventId is set through MergeValue on the new node rather than through an
            // initializer.
            eventsModel.MergeValue(item.EventId);

            // An operand gets a row only when a variant exists at the same index. For example, 3
            // operands with 2 variants produce two rows.
            for (int i = 0; i < item.SelectedOperands.Count; i++)
            {
                if (item.Variants.Count > i)
                {
                    if (item.Variants[i].Value != null)
                    {
                        // The Variant.Value PropertyInfo links each row to its variant; the row is
                        // created read-only in a read-only tree.
                        PropertyInfo value = typeof(Variant).GetProperty("Value");
                        NodeDisplayValue dv = CreateValueNodeDisplayValue(item.Variants[i].Value, eventsModel, item.SelectedOperands[i].PropertyName.ToString(), null, false, true, true, item.Variants[i], value, null, null, 0, null);
                        // DateTime values are shown in local time using the default string format,
                        // which replaces the round-trip text CreateValueNodeDisplayValue gives
                        // DateTimes.
                        if (item.Variants[i].Value is DateTime)
                        {
                            dv.MergeValue(((DateTime)item.Variants[i].Value).ToLocalTime().ToString());
                        }
                        else
                        {
                            // Every other value goes through the NodeId check, which changes the
                            // text only if the value is a NodeId.
                            ReplaceValueForNodeID(dv, item, i);
                        }
                    }
                    else
                    {
                        // A null variant still gets a row that shows "(null)" but has no
                        // PropertyInfo, so it is not tied to the variant's Value.
                        CreateValueNodeDisplayValue((object)null, eventsModel, item.SelectedOperands[i].PropertyName.ToString(), "(null)", false, true, true, item.Variants[i], null, null, null, 0, null);
                    }
                }
            }
            model.Root.Children.Add(eventsModel);
            return model;

        }
        /// <summary>
        /// Replaces the value on the given node with nodeiD value, if the item refers to a NodeId
        /// </summary>
        /// <param name="node"></param>
        /// <param name="item"></param>
        /// <param name="i"></param>
        private static void ReplaceValueForNodeID(NodeDisplayValue node, EventsLogDisplayItem item, int i)
        {
            // The NodeId is resolved only while a session exists and isn't Closed. In any other
            // case, or when the lookup throws, the node keeps the NodeId's own text.
            if (item.Variants[i].Value is NodeId && item.Parent.OwnMonitoredItem.Subscription != null && item.Parent.OwnMonitoredItem.Subscription.Session != null && item.Parent.OwnMonitoredItem.Subscription.Session.CurrentState != State.Closed) // avoid exceptions on aborted sessions
            {
                try
                {
                    // The browse handler receives the NodeId as a string and returns the name that
                    // replaces the node's value.
                    node.MergeValue(item.Parent.OwnMonitoredItem.Subscription.Session.BrowseHandler.GetNodeName(item.Variants[i].Value.ToString()));
                }
                catch (Exception exc)
                {
                    // A failed lookup is logged and ignored, so one event whose NodeId can't be
                    // resolved doesn't stop the rest of the model.
                    ApplicationManagement.Log(TraceMasks.StackTrace, "NodeDisplayValueModel.ReplaceValueForNodeID", "Cannot merge value: " + exc.Message, exc);
                }
            }
        }

        /// <summary>
        /// Creates an event log based on the selected event items from the AND, or forward event model
        /// </summary>
        /// <param name="eventsList"></param>
        /// <returns></returns>
        private static NodeDisplayValueModel CreateModel(List<EventsLogDisplayItem> eventsList)
        {
            // Collects the single top-level node of each event model under one shared Root.
            var model = new NodeDisplayValueModel();
            NodeDisplayValueModel item = null;
            int eventID = 1;
            foreach (EventsLogDisplayItem logEvent in eventsList)
            {
                item = CreateModel(logEvent);
                if (item.Root != null && item.Root.Children.Count > 0)
                {
                    // Each single-event model adds exactly one node to its Root, so taking the
                    // first child moves the whole event node across.
                    model.Root.Children.Add(item.Root.Children[0]);
                }
                // The post-increment compares the count before it is increased, so the loop stops
                // right after the tenth event. For example, a list of 25 events yields the first
                // 10 nodes.
                if (eventID++ == 10)
                {
                    break;
                }
            }
            return model;
        }
        /// <summary>
        /// Updates the existing model with new data from DataValuesEx object
        /// </summary>
        /// <param name="dataValue"></param>
        /// <param name="model"></param>
        public static void UpdateModel(DataValueEx dataValue, string displayName, string dataType, bool treeReadOnly, ref NodeDisplayValueModel model)
        {
            // Same pattern as the other UpdateModel overloads, but the new DataTypeId isn't
            // copied.
            NodeDisplayValueModel newModel = CreateModel(dataValue, displayName, dataType, treeReadOnly);
            if (model == null)
            {
                model = newModel;
                return;
            }

            NodeDisplayValue.MergeNodeDisplayValue(model.Root, newModel.Root);
        }

        /// <summary>
        /// Creates a new model based on a dataValueEx object
        /// </summary>
        /// <param name="dataValueEx"></param>
        /// <returns>The model</returns>
        public static NodeDisplayValueModel CreateModel(DataValueEx dataValueEx, string displayName, string dataType, bool treeReadOnly)
        {
            var model = new NodeDisplayValueModel();
            if (dataValueEx != null)
            {
                // The node is created read-only and expanded; whether the whole tree is read-only
                // depends on treeReadOnly.
                NodeDisplayValue displayValue = NodeDisplayValueModel.CreateNodeDisplayValue(dataValueEx, model.Root, displayName, true, treeReadOnly, true);
                if (displayValue.Children.Count > 0)
                {
                    if (dataValueEx.Value == null)
                    {
                        // With no value, the Value row can't report a runtime type, so the
                        // caller's dataType text is shown instead.
                        displayValue.Children[0].Type = dataType;
                    }

                    // The top-level row mirrors the Value row's type.
                    displayValue.Type = displayValue.Children[0].Type;
                }
            }
            return model;
        }

        #endregion

        #region Create node display value

        /// <summary>
        /// Builds the node for one DataValue beneath root and returns it, or returns null for a
        /// null input. Its children are added in a fixed order: Value, StatusCode, SourceTimestamp,
        /// then optionally SourcePicoseconds, ServerTimestamp, then optionally ServerPicoseconds.
        /// Callers depend on Value being Children[0]. Every child's PropertyChanged is wired to the
        /// new node's handler.
        /// </summary>
        public static NodeDisplayValue CreateNodeDisplayValue(DataValueEx dataValueEx, NodeDisplayValue root, string name, bool isReadOnly, bool isTreeReadOnly, bool isExpanded)
        {
            if (dataValueEx == null)
            {
                return null;
            }

            // The timestamp changes below are made on the object returned by MemberwiseClone
            // rather than on dataValueEx.Wrapped itself.
            DataValue dataValue = dataValueEx.Wrapped.MemberwiseClone() as DataValue;

            // extract type and reflection info 
            Type dataValueType = typeof(DataValue);

            // The DataValue node takes its Value text from the DataValue before any timestamp
            // change and is marked as a top-level row.
            NodeDisplayValue dataValueDisplay = new NodeDisplayValue(root, dataValue, dataValueType, null, null, null, 0, true, false)
            {
                Name = name,
                Value = dataValue.ToString(),
                Type = dataValueType.Name,
                IsRoot = true,
                IsExpanded = isExpanded,
            };

            // The Value row uses ProcessedValue instead of the DataValue's raw Value. It also
            // forwards the data type and the complex type info, so that enumerations and
            // structures can be laid out.
            PropertyInfo valueProperty = dataValueType.GetProperty("Value");
            // The DataValue's own text is passed as the display value. It is used only by the
            // branches that take displayValue into account (null values, Matrix and the plain
            // fallback), and the other branches show their own text.
            CreateValueNodeDisplayValue(dataValueEx.ProcessedValue, dataValueDisplay, valueProperty.Name, dataValueDisplay.Value, false, !valueProperty.CanWrite, isTreeReadOnly, dataValue, valueProperty, null, null, 0, null, dataValueEx.DataType, dataValueEx.ProcessedValueComplexTypeInfo).PropertyChanged += new PropertyChangedEventHandler(dataValueDisplay.child_PropertyChanged);

            PropertyInfo statusCodeProperty = dataValueType.GetProperty("StatusCode");
            object statusCodeObj = statusCodeProperty.GetValue(dataValue, null);
            // StatusCode goes through the generic property branch, which keeps only its Code and
            // AggregateBits properties as children.
            CreateValueNodeDisplayValue(statusCodeObj, dataValueDisplay, statusCodeProperty.Name, null, false, !statusCodeProperty.CanWrite, isTreeReadOnly, dataValue, statusCodeProperty, null, null, 0, null).PropertyChanged += new PropertyChangedEventHandler(dataValueDisplay.child_PropertyChanged);

            PropertyInfo sourceTimestampProperty, sourcePicoSecondsProperty;
            sourceTimestampProperty = dataValueType.GetProperty("SourceTimestamp");
            // MinValue is the marker for no timestamp and is not converted. Anything that is not
            // already Local, including the UTC values set by the monitored-item path, is turned
            // into local time.
            if (dataValue.SourceTimestamp != DateTime.MinValue)
            {
                if (dataValue.SourceTimestamp.Kind != DateTimeKind.Local)
                {
                    dataValue.SourceTimestamp = dataValue.SourceTimestamp.ToLocalTime();
                }
            }
            // The DateTime branch shows this value in round-trip "O" format, so the local offset
            // is visible.
            CreateValueNodeDisplayValue(dataValue.SourceTimestamp, dataValueDisplay, sourceTimestampProperty.Name, null, false, !sourceTimestampProperty.CanWrite, isTreeReadOnly, dataValue, sourceTimestampProperty, null, null, 0, null).PropertyChanged += new PropertyChangedEventHandler(dataValueDisplay.child_PropertyChanged);
            // Once its row exists, the clone's SourceTimestamp is set to DateTime.MinValue;
            // dataValueEx.Wrapped isn't touched.
            dataValue.SourceTimestamp = DateTime.MinValue;
            // The picosecond rows exist only while the DisplayPicoSeconds setting is on, so the
            // number of children is 4 or 6.
            if (ApplicationManagement.ApplicationSettings.DisplayPicoSeconds)
            {
                sourcePicoSecondsProperty = dataValueType.GetProperty("SourcePicoseconds");
                CreateValueNodeDisplayValue(sourcePicoSecondsProperty.GetValue(dataValue, null), dataValueDisplay, sourcePicoSecondsProperty.Name, null, false, !sourcePicoSecondsProperty.CanWrite, isTreeReadOnly, dataValue, sourcePicoSecondsProperty, null, null, 0, null).PropertyChanged += new PropertyChangedEventHandler(dataValueDisplay.child_PropertyChanged);
            }

            PropertyInfo serverTimestampProperty, serverPicoSecondsProperty;
            serverTimestampProperty = dataValueType.GetProperty("ServerTimestamp");
            // The server timestamp is read from the clone unchanged. Unlike the source timestamp,
            // it is not converted before its row is built.
            DateTime serverTimestamp = (DateTime)serverTimestampProperty.GetValue(dataValue, null);
            NodeDisplayValue serverTimeStampNode = CreateValueNodeDisplayValue(serverTimestamp, dataValueDisplay, serverTimestampProperty.Name, null, false, !serverTimestampProperty.CanWrite, isTreeReadOnly, dataValue, serverTimestampProperty, null, null, 0, null);
            // The round-trip text set by the DateTime branch is replaced with the local time in
            // the default format.
            serverTimeStampNode.MergeValue(serverTimestamp.ToLocalTime().ToString());
            serverTimeStampNode.PropertyChanged += new PropertyChangedEventHandler(dataValueDisplay.child_PropertyChanged);
            if (ApplicationManagement.ApplicationSettings.DisplayPicoSeconds)
            {
                serverPicoSecondsProperty = dataValueType.GetProperty("ServerPicoseconds");
                CreateValueNodeDisplayValue(serverPicoSecondsProperty.GetValue(dataValue, null), dataValueDisplay, serverPicoSecondsProperty.Name, null, false, !serverPicoSecondsProperty.CanWrite, isTreeReadOnly, dataValue, serverPicoSecondsProperty, null, null, 0, null).PropertyChanged += new PropertyChangedEventHandler(dataValueDisplay.child_PropertyChanged);
            }
            // The DataValue node is added under root only after all of its children exist.
            root.Children.Add(dataValueDisplay);
            return dataValueDisplay;
        }

        /// <summary>
        /// The method creates a new NodeDisplayValue object from an the input object.
        /// </summary>
        /// <param name="obj">The input object.</param>
        /// <param name="root">The parent NodeDisplayValue object.</param>
        /// <param name="name">The name of the field.</param>
        /// <param name="displayValue">The value of the field.</param>
        /// <param name="isRoot">Identifies whether it is a root item in the ido display model.</param>
        /// <param name="isReadOnly">Identifies whether the node is read-only.</param>
        /// <param name="isTreeReadOnly">Identifies whether the tree is read-only.</param>
        /// <param name="parentObject">The parent structure.</param>
        /// <param name="propertyInfo">The property info.</param> 
        /// <param name="indexParameter">The index parameters of the property.</param>
        /// <param name="list">The list holding the value.</param>
        /// <param name="listIndex">The index of the value in the list.</param>
        /// <param name="propertyType">The type used when the value is null.</param>
        /// <returns>The new NodeDisplayValue object.</returns>
        public static NodeDisplayValue CreateValueNodeDisplayValue(
            object obj,
            NodeDisplayValue root,
            string name,
            string displayValue,
            bool isRoot,
            bool isReadOnly,
            bool isTreeReadOnly,
            object parentObject,
            PropertyInfo propertyInfo,
            object[] indexParameter,
            IList list,
            int listIndex,
            Type propertyType,
            NodeId dataTypeNodeId = null,
            Calrito.Opc.Ua.Client.Types.BaseComplexTypeInfo baseComplexTypeInfo = null)
        {

            // ExtensionObjects are replaced by their Body, and the Body then takes the type checks
            // below. A null Body goes to the null branch, and an IEncodeable Body goes to the
            // property branch.
            if (obj is ExtensionObject)
            {
                // unwrap extention objects
                obj = ((ExtensionObject)obj).Body;
            }

            // extract info about the input object
            Type objType;
            // For a null value the type shown is chosen in this order: propertyType, then the
            // property's declared type, then object. The node gets displayValue as its text and is
            // read-only if either read-only flag is set.
            if (obj == null)
            {
                if (propertyType != null)
                {
                    objType = propertyType;
                }
                else if (propertyInfo != null)
                {
                    objType = propertyInfo.PropertyType;
                }
                else
                {
                    objType = typeof(object);
                }

                NodeDisplayValue nullModel = new NodeDisplayValue(root, parentObject, objType, propertyInfo, indexParameter, list, listIndex, isTreeReadOnly || isReadOnly, false)
                {
                    Name = name,
                    Value = displayValue,
                    Type = objType.Name
                };
                root.Children.Add(nullModel);

                return nullModel;
            }

            // From here on the layout is chosen from the runtime type, and the first check that
            // matches wins, so the order of the checks matters.
            objType = obj.GetType();

            if (objType == null)
            {
                objType = propertyInfo.PropertyType;
            }

            // new switch for structured values, see below!
            if (objType == typeof(string) ||
                objType == typeof(DateTime) ||
                objType == typeof(byte) ||
                objType == typeof(sbyte) ||
                objType == typeof(Int16) ||
                objType == typeof(UInt16) ||
                objType == typeof(Int32) ||
                objType == typeof(UInt32) ||
                objType == typeof(Int64) ||
                objType == typeof(UInt64) ||
                objType == typeof(float) ||
                objType == typeof(bool) ||
                objType == typeof(Guid))
            {
                // check if we have a datetime object and select correct output format
                string valueToUse = obj.ToString();
                // All listed simple types show their ToString text, and only DateTime is formatted
                // differently.
                if (obj is DateTime)
                {
                    // "O" is the round-trip format, which includes fractional seconds and the time
                    // zone marker.
                    valueToUse = ((DateTime)obj).ToString("O");
                }

                // Simple values set the _value field directly instead of the Value property and
                // are editable unless either read-only flag is set.
                NodeDisplayValue displayModel = new NodeDisplayValue(root, parentObject, objType, propertyInfo, indexParameter, list, listIndex, isTreeReadOnly || isReadOnly, false)
                {
                    Name = name,
                    _value = valueToUse,
                    Type = objType.Name
                };
                root.Children.Add(displayModel);

                return displayModel;
            }
            // Added due to the high precision of doubles in the PropertyGrid edit boxes
            if (objType == typeof(double))
            {
                // The "r" format gives a string that parses back to the same double, so 0.1 stays
                // "0.1" and no digits are lost when the value is edited again.
                NodeDisplayValue displayModel = new NodeDisplayValue(root, parentObject, objType, propertyInfo, indexParameter, list, listIndex, isTreeReadOnly || isReadOnly, false)
                {
                    Name = name,
                    Value = ((double)obj).ToString("r"),
                    Type = objType.Name
                };
                root.Children.Add(displayModel);

                return displayModel;
            }

            if (objType.IsEnum)
            {
                NodeDisplayValue displayModel = new NodeDisplayValue(root, parentObject, objType, propertyInfo, indexParameter, list, listIndex, isTreeReadOnly || isReadOnly, false)
                {
                    Name = name,
                    _value = obj.ToString(),
                    Type = objType.Name
                };

                // The drop-down lists the enum's names in declaration order.
                displayModel.ComboValues = Enum.GetNames(objType).ToList();

                root.Children.Add(displayModel);

                return displayModel;
            }

            // enumeration value
            EnumValue enumValueObj = obj as EnumValue;
            if (enumValueObj != null)
            {
                // An EnumValue gets its drop-down entries from ValueStrings and its type name from
                // TypeName; the data type NodeId and complex type info are kept on the node.
                NodeDisplayValue displayModel = new NodeDisplayValue(root, parentObject, objType, propertyInfo, indexParameter, list, listIndex, isTreeReadOnly || isReadOnly, false) { Name = name, DataTypeNodeId = dataTypeNodeId, ComboValues = enumValueObj.ValueStrings, _value = obj.ToString(), Type = enumValueObj.TypeName.Name, BaseComplexTypeInfo = baseComplexTypeInfo };
                // Option-set enumerations are shown with check boxes instead of a single choice.
                displayModel.HasCheckBoxes = enumValueObj.IsOptionSet;
                root.Children.Add(displayModel);
                return displayModel;
            }

            // structured value
            BaseComplexTypeValue baseComplexValueObj = obj as BaseComplexTypeValue;
            if (baseComplexValueObj != null)
            {
                // The static type BaseComplexTypeValue selects the private overload, which lays
                // out unions, structures and option sets. It is always called with isReadOnly true
                // and no display value.
                return CreateValueNodeDisplayValue(baseComplexValueObj, root, name, null, false, true, isTreeReadOnly, parentObject, propertyInfo, indexParameter, list, listIndex, dataTypeNodeId, baseComplexTypeInfo);
            }

            // Matrix values are shown as a read-only node with one child per element, each named
            // by its multi-dimensional index.
            Matrix matrixValue = obj as Matrix;
            if (matrixValue != null)
            {
                // create the model to be added
                NodeDisplayValue displayModel = new NodeDisplayValue(root, parentObject, objType, propertyInfo, indexParameter, list, listIndex, true, false) 
                { Name = name, Value = displayValue == null ? NodeDisplayValue.FormatList(matrixValue.Elements) : displayValue, BaseComplexTypeInfo = baseComplexTypeInfo }; 
                displayModel.IsListType = true;

                // set the type according to the number of dimensions and elements
                displayModel.SetArrayTypeWithNoOfElements(matrixValue.Elements.Length);
                // add the internal listpointer after the display type has been set
                root.Children.Add(displayModel);

                // Children are created only up to the count SetWarningIconWhenLengthExceeds
                // returns, so a matrix longer than that limit lists only its first elements.
                int limit = displayModel.SetWarningIconWhenLengthExceeds();

                // add all array items to node
                for (int i = 0; i < limit; i++)
                {
                    // The flat index is split into one index per dimension, starting at the last
                    // dimension. For example, with Dimensions [2,3] and i = 4, the last dimension
                    // gives 4 % 3 = 1 and j becomes 1, then the first gives 1 % 2 = 1, so the name
                    // is "[1][1]".
                    int j = i;
                    StringBuilder dimensionString = new StringBuilder();
                    for (int k = matrixValue.Dimensions.Length - 1; k >= 0; k--)
                    {
                        dimensionString.Insert(0, string.Format("[{0}]", j % matrixValue.Dimensions[k]));
                        j /= matrixValue.Dimensions[k];
                    }
                    // Each element is tied to the flat Elements array at index i, and the array's
                    // element type is used when the element is null.
                    CreateValueNodeDisplayValue(matrixValue.Elements.GetValue(i), displayModel, dimensionString.ToString(), null, false, false, isTreeReadOnly, null, null, new object[] { i }, matrixValue.Elements, i, matrixValue.Elements.GetType().GetElementType()).PropertyChanged += new PropertyChangedEventHandler(displayModel.child_PropertyChanged);
                }
                return displayModel;
            }

            // Any IList takes this branch, arrays included, so a byte array becomes one child per
            // byte. Strings were already handled as simple values above.
            IList objList = obj as IList;
            if (objList != null)
            {
                // create the model to be added
                NodeDisplayValue displayModel = new NodeDisplayValue(root, parentObject, objType, propertyInfo, indexParameter, list, listIndex, true, !isTreeReadOnly) { Name = name, DataTypeNodeId = dataTypeNodeId, Value = NodeDisplayValue.FormatList(objList), BaseComplexTypeInfo = baseComplexTypeInfo };
                // The list node itself is read-only, but the extra flag, which is true unless the
                // tree is read-only, is passed through to the node.
                displayModel.IsListType = true;

                // set the type according to the number of dimensions and elements
                displayModel.SetArrayTypeWithNoOfElements(objList.Count);
                // add the internal listpointer after the display type set
                root.Children.Add(displayModel);

                // Only the first limit elements get rows; SetWarningIconWhenLengthExceeds decides
                // that limit for long lists.
                int limit = displayModel.SetWarningIconWhenLengthExceeds();

                // add all array items to node
                for (int i = 0; i < limit; i++)
                {
                    object o = objList[i];
                    // add all array items to node
                    string s = string.Format("[{0}]", i);
                    // For a plain list that isn't an array, GetElementType returns null, so a null
                    // element falls back to its property type and finally to object.
                    NodeDisplayValue dv = CreateValueNodeDisplayValue(o, displayModel, s, null, false, false, isTreeReadOnly, null, null, null, objList, i, objList.GetType().GetElementType());
                    if (dv.ValueContent == null)
                    {
                        // Element rows that received no editor content get a plain label so that
                        // each row has something in its value column.
                        dv.ValueContent = new LabelValue(dv);
                    }
                    dv.PropertyChanged += new PropertyChangedEventHandler(displayModel.child_PropertyChanged);
                }
                return displayModel;
            }

            XmlElement xmlObj = obj as XmlElement;
            if (xmlObj != null)
            {
                // XML content is shown as its outer markup text under the fixed type name
                // "XmlElement".
                NodeDisplayValue displayModel = new NodeDisplayValue(root, parentObject, objType, propertyInfo, indexParameter, list, listIndex, isTreeReadOnly || isReadOnly, false)
                {
                    Name = name,
                    Value = xmlObj.OuterXml,
                    Type = "XmlElement"
                };
                root.Children.Add(displayModel);

                return displayModel;
            }

            SwitchFieldEnum switchEnumObj = obj as SwitchFieldEnum;
            if (switchEnumObj != null)
            {
                // The switch-field drop-down is always editable. Its value is FieldNames at
                // SwitchFieldPosition, and this works directly because index 0 of FieldNames holds
                // "(null)".
                NodeDisplayValue displayModel = new NodeDisplayValue(root, parentObject, objType, propertyInfo, indexParameter, list, listIndex, false, false)
                {
                    Name = name,
                    ComboValues = switchEnumObj.FieldNames,
                    Type = objType.Name,
                    _value = switchEnumObj.FieldNames[switchEnumObj.Union.SwitchFieldPosition]
                };
                root.Children.Add(displayModel);

                return displayModel;
            }

            OptionSetFieldEnum optionsSetEnumObj = obj as OptionSetFieldEnum;
            if (optionsSetEnumObj != null)
            {
                // The node's parent object is the OptionSetField itself with type OptionSetField,
                // so the row is bound to that field rather than to the enclosing value.
                NodeDisplayValue displayModel = new NodeDisplayValue(root, optionsSetEnumObj.OptionSetField, typeof(OptionSetField), propertyInfo, indexParameter, list, listIndex, false, false)
                {
                    Name = name,
                    Type = objType.Name,
                    ComboValues = optionsSetEnumObj.FieldNames
                };
                // An invalid bit shows FieldNames[0], which is "Not Valid"; otherwise the field's
                // Value text is shown.
                if (!optionsSetEnumObj.OptionSetField.IsValidBit)
                {
                    displayModel._value = optionsSetEnumObj.FieldNames[0];
                }
                else
                {
                    displayModel._value = optionsSetEnumObj.OptionSetField.Value.ToString();
                }
                root.Children.Add(displayModel);

                return displayModel;
            }

            // check if NodeID
            bool isNodeId = obj is NodeId;

            // check for an object with properties
            List<PropertyInfo> properties = objType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy).ToList<PropertyInfo>();

            // Types with public instance properties become an expandable read-only node with one
            // child per property; types without any go to the plain fallback at the end.
            if (properties.Count > 0)
            {
                string valueToUse = obj.ToString();

                // For encodeable structures the text comes from an ExtensionObject wrapper, and
                // the three encoding-id properties are left out of the children.
                if (obj is IEncodeable)
                {
                    valueToUse = new ExtensionObject(obj).ToString();

                    properties = properties.Select(p => p).Where(p => p.Name != "TypeId" &&
                        p.Name != "BinaryEncodingId" &&
                        p.Name != "XmlEncodingId")
                        .ToList<PropertyInfo>();
                }
                else if (obj is NodeId)
                {
                    // NodeIds are shown in their string form, and the IsNullNodeId flag is not
                    // listed as a child.
                    valueToUse = NodeDisplayValue.GetStringNodeId(obj as NodeId);

                    properties = properties.Select(p => p).Where(p => p.Name != "IsNullNodeId").ToList<PropertyInfo>();
                }
                else if (obj is LocalizedText)
                {
                    // LocalizedText, Variant and StatusCode are cut down to the properties that
                    // carry their content, so a Variant shows only its Value.
                    properties = properties.Select(p => p).Where(p => p.Name == "Locale" || p.Name == "Text").ToList<PropertyInfo>();
                }
                else if (obj is Variant)
                {
                    properties = properties.Select(p => p).Where(p => p.Name == "Value").ToList<PropertyInfo>();
                }
                else if (obj is StatusCode)
                {
                    properties = properties.Select(p => p).Where(p => p.Name == "Code" || p.Name == "AggregateBits").ToList<PropertyInfo>();
                }

                // create the model to be added
                NodeDisplayValue displayModel = new NodeDisplayValue(root, parentObject, objType, propertyInfo, indexParameter, list, listIndex, true, false)
                {
                    Name = name,
                    Value = valueToUse,
                    Type = objType.Name,
                    IsRoot = isRoot,
                };

                // NodeId containers become editable as a whole unless either read-only flag is
                // set; other containers stay read-only.
                if (isNodeId)
                {
                    displayModel.IsReadOnly = isTreeReadOnly || isReadOnly;
                }

                if (!isRoot)
                {
                    displayModel.PropertyChanged += new PropertyChangedEventHandler(root.child_PropertyChanged);
                }

                // change the position of Name so it is displayed as first child
                PropertyInfo nameProperty = (from p in properties
                                             where p.Name == "Name"
                                             select p).FirstOrDefault<PropertyInfo>();

                // Moves a Name property to the front by swapping it with the first property. For
                // example, [A, B, Name] becomes [Name, B, A].
                if (nameProperty != null)
                {

                    int indexName = (properties).IndexOf(nameProperty);
                    (properties)[indexName] = (properties)[0];
                    (properties)[0] = nameProperty;
                }

                // add property info for each property
                foreach (PropertyInfo p in properties)
                {
                    // A property whose declared type equals the object's own type is skipped, so
                    // that such a property can't make this recursion go on without end.
                    if (p.CanRead && p.PropertyType != objType)
                    {
                        // ReflectedType is the type the properties were read from, so every
                        // property of a type whose full name starts with "System" is skipped. Such
                        // objects end up as a node with no children.
                        if (p.ReflectedType == null || !p.ReflectedType.FullName.StartsWith("System"))
                        {
                            // Indexers are skipped because they can't be read without index
                            // arguments.
                            if (p.GetIndexParameters().Length == 0)
                            {
                                object value = p.GetValue(obj, null);
                                // A property that returns the object itself is skipped for the
                                // same reason as self-typed properties.
                                if (value != obj)
                                {
                                    // A child is editable when its property has a setter. Parts of
                                    // NodeId, LocalizedText and QualifiedName are editable
                                    // regardless, although a read-only tree still overrides this.
                                    bool isReadOnlyOnLevel = !p.CanWrite;
                                    if (isNodeId)
                                    {
                                        isReadOnlyOnLevel = false;
                                    }
                                    else if (obj is LocalizedText || obj is QualifiedName)
                                    {
                                        isReadOnlyOnLevel = false;
                                    }
                                    // Each property recurses with the object as parent and the
                                    // declared property type, so a null property value still shows
                                    // its intended type.
                                    NodeDisplayValue d = CreateValueNodeDisplayValue(value, displayModel, p.Name, null, false, isReadOnlyOnLevel, isTreeReadOnly, obj, p, null, null, 0, p.PropertyType);

                                    // Children without editor content get one chosen by the type
                                    // name: an ExtensionObject editor, a Variant editor, or a
                                    // read-only label for everything else.
                                    if (d.ValueContent == null)
                                    {
                                        if (d.Type.Equals("ExtensionObject"))
                                        {
                                            d.ValueContent = new ExtensionObjectEditorValue(d);
                                        }
                                        else if (d.Type.Equals("Variant"))
                                        {
                                            d.ValueContent = new VariantObjectEditorValue(d, (Variant)value);
                                        }
                                        else
                                        {
                                            d.ValueContent = new MethodArgumentsLabelValue(d) { IsReadOnly = true };
                                        }
                                        
                                    }
                                    d.PropertyChanged += new PropertyChangedEventHandler(displayModel.child_PropertyChanged);
                                }
                            }
                        }
                    }
                }

                // The container is added to root only after all its property children are built,
                // whereas list and matrix nodes are added before their elements.
                root.Children.Add(displayModel);
                return displayModel;
            }

            // create a default
            else
            {
                // The fallback shows displayValue when one is given and otherwise the object's
                // ToString text, always read-only.
                NodeDisplayValue displayModel = new NodeDisplayValue(root, parentObject, objType, propertyInfo, indexParameter, list, listIndex, true, false)
                {
                    Name = name,
                    Value = displayValue == null ? obj.ToString() : displayValue,
                    Type = objType.Name
                };

                root.Children.Add(displayModel);

                return displayModel;
            }
        }
        #endregion
        /// <summary>
        /// Adds one child under rootDisplay per readable, non-indexed public property of objType,
        /// read from obj, using the same System-type and editor rules as the property branch above.
        /// Unlike that branch, the tree is treated as editable here and self-typed properties are
        /// not filtered. SetValue(obj) on rootDisplay is called only when the type has at least one
        /// property.
        /// </summary>
        internal static void PopulateNodeDisplayValueChildrenFromType(NodeDisplayValue rootDisplay, object obj, Type objType)
        {

            // check for an object with properties
            PropertyInfo[] properties = objType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);

            if (properties.Length > 0)
            {
                // add property info for each property
                foreach (PropertyInfo p in properties)
                {
                    if (p.CanRead)
                    {
                        if (p.ReflectedType == null || !p.ReflectedType.FullName.StartsWith("System"))
                        {
                            if (p.GetIndexParameters().Length == 0)
                            {
                                object value = p.GetValue(obj, null);

                                // Each child's read-only state depends only on whether its
                                // property has a setter.
                                NodeDisplayValue d = CreateValueNodeDisplayValue(value, rootDisplay, p.Name, null, false, !p.CanWrite, false, obj, p, null, null, 0, p.PropertyType);

                                if (d.ValueContent == null)
                                {
                                    if (d.Type.Equals("ExtensionObject"))
                                    {
                                        d.ValueContent = new ExtensionObjectEditorValue(d);
                                    }
                                    else if (d.Type.Equals("Variant"))
                                    {
                                        d.ValueContent = new VariantObjectEditorValue(d, (Variant)value);
                                    }
                                    else
                                    {
                                        d.ValueContent = new MethodArgumentsLabelValue(d) { IsReadOnly = true };
                                    }
                                }
                                d.PropertyChanged += new PropertyChangedEventHandler(rootDisplay.child_PropertyChanged);
                            }
                        }
                    }
                }

                // The root gets the object as its value after its children have been built.
                rootDisplay.SetValue(obj);
            }

        }

        /// <summary>
        /// Lays out a structure, union or option set value as a read-only node under root and
        /// returns it. The node is added under root before its fields are created, and every field
        /// row reports changes to the node's handler. A union shows a switch-field row plus only
        /// its selected field and returns early. A structure shows every field, and an option set
        /// shows one row per bit.
        /// </summary>
        private static NodeDisplayValue CreateValueNodeDisplayValue(
            BaseComplexTypeValue baseComplexValue,
            NodeDisplayValue root,
            string name,
            string displayValue,
            bool isRoot,
            bool isReadOnly,
            bool isTreeReadOnly,
            object parentObject,
            PropertyInfo propertyInfo,
            object[] indexParameter,
            IList list,
            int listIndex,
            NodeId dataTypeNodeId = null,
            BaseComplexTypeInfo baseComplexTypeInfo = null
            )
        {

            //display the baseComplexValue
            Type baseComplexValueType = typeof(StructuredValue);

            // The node is typed StructuredValue unless the value is an OptionSetValue.
            if (baseComplexValue is OptionSetValue)
            {
                baseComplexValueType = typeof(OptionSetValue);
            }

            // The node shows the value's own text as Value and keeps the data type NodeId and the
            // complex type info, as it was passed in.
            NodeDisplayValue displayModel = new NodeDisplayValue(root, parentObject, baseComplexValueType, propertyInfo, indexParameter, list, listIndex, true, false)
            {
                Name = name,
                Value = baseComplexValue.ToString(),
                DataTypeNodeId = dataTypeNodeId,
                BaseComplexTypeInfo = baseComplexTypeInfo,
            };


            // The complex value is kept on the node in _baseComplexValue.
            displayModel._baseComplexValue = baseComplexValue;


            if (baseComplexValue.TypeName != null)
            {
                displayModel.Type = baseComplexValue.TypeName.Name;
            }

            // The node is added under root before its fields are built.
            root.Children.Add(displayModel);


            // "Item" is the indexer of the complex value; field rows pass their field name as the
            // index argument so that they address one field.
            PropertyInfo itemProperty = baseComplexValue.GetType().GetProperty("Item");

            //display the union
            UnionStructuredValue union = baseComplexValue as UnionStructuredValue;
            if (union != null)
            {
                //display switchfield

                itemProperty = baseComplexValue.GetType().GetProperty("SwitchFieldPosition");

                // The switch field is shown as a drop-down built from the union's field names.
                var switchFieldObject = new SwitchFieldEnum(union);

                // The row's property is SwitchFieldPosition, and the union is its parent object.
                NodeDisplayValue switchFieldNode = CreateValueNodeDisplayValue(switchFieldObject, displayModel, itemProperty.Name, null, false, false, isTreeReadOnly, union, itemProperty, null, null, 0, typeof(SwitchFieldEnum));

                switchFieldNode.Type = "";

                switchFieldNode.ValueContent = new LabelValue(switchFieldNode) { DescriptionString = "Select field name" };
                switchFieldNode.PropertyChanged += new PropertyChangedEventHandler(displayModel.child_PropertyChanged);

                // SwitchFieldPosition is 1-based, and 0 means no field is selected. Only a
                // position from 1 to Fields.Count adds a field row.
                if (union.SwitchFieldPosition > 0 && union.SwitchFieldPosition <= union.Fields.Count)
                {
                    // The 1-based position is changed to a 0-based list index. For example, fields
                    // [a, b, c] with position 2 give index 1, field "b".
                    int unionFieldIndex = (int)union.SwitchFieldPosition - 1;
                    //display selected union fields
                    string fieldName = union.Fields[unionFieldIndex].Name;
                    object value = union[fieldName];
                    itemProperty = baseComplexValue.GetType().GetProperty("Item");

                    // The selected field is read by name through the indexer and laid out with its
                    // inner type and its structure field's data type.
                    CreateValueNodeDisplayValue(value, displayModel, fieldName, null, false, !itemProperty.CanWrite, isTreeReadOnly, union, itemProperty, new object[] { fieldName }, null, 0, union.Fields[unionFieldIndex].InnerType, union.Fields[unionFieldIndex].StructureField.DataType).PropertyChanged += new PropertyChangedEventHandler(displayModel.child_PropertyChanged);
                }

                return displayModel;
            }

            //display normal structure
            StructuredValue structuredValue = baseComplexValue as StructuredValue;

            // Each structure field becomes a child addressed through the Item indexer by its name.
            if (structuredValue != null && structuredValue.Fields != null)
            {
                for (int i = 0; i < structuredValue.Fields.Count; i++)
                {
                    string fieldName = structuredValue.Fields[i].Name;

                    // The field's InnerType is passed as the type to show when the field value is
                    // null.
                    NodeDisplayValue node = CreateValueNodeDisplayValue((object)structuredValue[fieldName], displayModel, fieldName, null, false, !itemProperty.CanWrite, isTreeReadOnly, structuredValue, itemProperty, new object[] { fieldName }, null, 0, structuredValue.Fields[i].InnerType, structuredValue.Fields[i].StructureField.DataType);
                    node.IsOptional = structuredValue.Fields[i].StructureField.IsOptional;

                    // Optional fields are marked with a label that says so.
                    if (node.IsOptional)
                    {
                        node.ValueContent = new LabelValue(node) { DescriptionString = "Optional Field" };
                    }

                    node.PropertyChanged += new PropertyChangedEventHandler(displayModel.child_PropertyChanged);
                }

            }

            //display option set

            OptionSetValue optionSetValue = baseComplexValue as OptionSetValue;

            if (optionSetValue != null)
            {
                //display all option set fields
                for (int i = 0; i < optionSetValue.OptionSetFields.Length; i++)
                {
                    // Each bit row is named by its position and field name, for example "[2] X"
                    // for the field X at index 2.
                    string displayName = $"[{i}] {optionSetValue.OptionSetFields[i].Name}";
                    var optionSetFieldEnum = new OptionSetFieldEnum(optionSetValue.OptionSetFields[i]);

                    itemProperty = baseComplexValue.GetType().GetProperty("OptionSetFields");

                    // The row is created from an OptionSetFieldEnum, so it takes the option-set
                    // branch of CreateValueNodeDisplayValue, with the OptionSetFields property and
                    // the bit index as index argument.
                    NodeDisplayValue node = CreateValueNodeDisplayValue(optionSetFieldEnum, displayModel, displayName, null, false, false, isTreeReadOnly, optionSetValue, itemProperty, new object[] { i }, null, 0, itemProperty.PropertyType);
                    node.IsShowAddRemoveBtn = false;
                    node.PropertyChanged += new PropertyChangedEventHandler(displayModel.child_PropertyChanged);
                }
            }

            return displayModel;
        }


        /// <summary>
        /// Helper class for numbered drop down in switch field node.
        /// </summary>
        public class SwitchFieldEnum
        {
            /// <summary>
            /// FieldNames and Values are parallel arrays with one entry more than the union has
            /// fields; that extra entry 0 stands for no selection.
            /// </summary>
            public string[] FieldNames = null;
            public int[] Values = null;
            public UnionStructuredValue Union = null;

            public SwitchFieldEnum(UnionStructuredValue union)
            {
                Union = union;
                // Values[0] keeps the default of 0, which matches the no-selection position.
                Values = new int[Union.Fields.Count + 1];
                FieldNames = new string[Union.Fields.Count + 1];

                FieldNames[0] = "(null)";

                // Entry i holds field i - 1, so the array index equals the 1-based
                // SwitchFieldPosition. For example, 3 fields give ["(null)", f1, f2, f3] with
                // values [0, 1, 2, 3].
                for (int i = 1; i <= Union.Fields.Count; i++)
                {
                    FieldNames[i] = Union.Fields[i - 1].Name;
                    Values[i] = i;
                }
            }
        }

        /// <summary>
        /// Helper class for fieldnames drop down in option set node.
        /// </summary>
        public class OptionSetFieldEnum
        {


            public const string NotValid = "Not Valid";
            public const string True = "True";
            public const string False = "False";

            /// <summary>
            /// The option set field whose bit this drop-down shows and edits.
            /// </summary>
            public OptionSetField OptionSetField = null;
            public string[] FieldNames;
            public object[] Values;


            /// <summary>
            /// The static arrays are parallel by index: "Not Valid" pairs with null, "True" with
            /// true and "False" with false.
            /// </summary>
            private static string[] _FieldNames = new string[] { NotValid, True, False };
            private static object[] _Values = new object[] { null, true, false };


            public OptionSetFieldEnum(OptionSetField optionSetField)
            {
                OptionSetField = optionSetField;
                // Every instance is given the same shared array objects, so any change to an
                // element of FieldNames or Values is seen by all instances.
                FieldNames = _FieldNames;
                Values = _Values;
            }
        }

        #endregion

        #region ITreeModel Members

        /// <summary>
        /// The tree cache.
        /// </summary>
        public NodeDisplayValue Root { get; private set; }

        public SessionDisplayItem Session
        {
            get;
            set;
        }



        /// <summary>
        /// Gets the children of the node.
        /// </summary>
        /// <param name="parent">The parent node.</param>
        /// <returns>The children of the node.</returns>
        public IEnumerable GetChildren(object parent)
        {
            // A null parent stands for the top level and is replaced by Root.
            if (parent == null)
            {
                parent = this.Root;
            }
            // A parent that isn't a NodeDisplayValue becomes null through the as cast and throws a
            // NullReferenceException here.
            return (parent as NodeDisplayValue).Children;
        }

        /// <summary>
        /// Determine if the node has chlidren.
        /// </summary>
        /// <param name="parent">The parent node.</param>
        /// <returns>True if the node has chlidren.</returns>
        public bool HasChildren(object parent)
        {
            // Top-level nodes report children even when they have none, so placeholders such as
            // the row for an item without a value still show an expander. Unlike GetChildren, a
            // null parent throws here.
            return (parent as NodeDisplayValue).Children.Count > 0 || (parent as NodeDisplayValue).IsRoot;
        }

        #endregion
    }
}
