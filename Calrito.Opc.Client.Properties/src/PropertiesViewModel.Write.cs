/*
 * Writes values from the properties panel to an OPC UA server. It handles three cases: one node's
 * value, the Argument array under a method's InputArguments node, and one or more subscription
 * items. Several items are grouped by session and sent as one batched Write per session. The node
 * and item write handlers run as background DoWork handlers. They take a ReadWriteArguments, store
 * the resulting StatusCodes on it or on its monitored items, and pass it through e.Result to the
 * matching Completed handler, which marks the rows of the NodeDisplayValueModel from those codes.
 * Before node and item writes the server timestamp is cleared and a set source timestamp is
 * converted to UTC. The single-node and single-item paths retry once without the source timestamp
 * on BadWriteNotSupported. The file also lazily creates commands for updating the session user and
 * for adding, removing or resetting items, and holds the enablement rule for writing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Commands;
using Opc.Ua;
using Calrito.Opc.Client.ControlLibrary.Validation;
using Calrito.Opc.Client.Converters;
using Calrito.Opc.Client.Interfaces;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.HistoricalDa.ConfigurationItems;
using Calrito.Opc.Client.Model.Interfaces;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.Model.PropertyView;
using Calrito.Opc.Client.Model.PropertyView.ConfigurationItems;
using Calrito.Opc.Client.Model.PropertyView.Validation;
using Calrito.Opc.Client.Properties.ComponentModel;
using Calrito.Opc.Client.Services;
using Calrito.Opc.Client.UIModel.AdvancedCollections;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Ua.Client;
using Calrito.Opc.Ua.Client.Types;
using StatusCodes = Opc.Ua.StatusCodes;
using MessageBoxImage = System.Windows.MessageBoxImage;
using Variant = Opc.Ua.Variant;


namespace Calrito.Opc.Client.Properties
{
    public partial class PropertiesViewModel : BaseToolViewModel, IPropertiesViewModel
    {
        #region Write Value

        /// <summary>
        /// DoWork handler for writing one node's value. Without a ReadWriteArguments that carries
        /// both a WriteValue and a display model, it returns with e.Result unset, and the completed
        /// handler then exits without touching the tree. Exceptions are not passed on to the
        /// worker: every outcome, including caught exceptions, becomes a StatusCode on the
        /// argument.
        /// </summary>
        private void ExecuteWriteCommand_WriteValue(object sender, DoWorkEventArgs e)
        {
            ReadWriteArguments argument = e.Argument as ReadWriteArguments;

            if (argument == null || argument.WriteValue == null || argument.NodeDisplayValueModel == null) { return; }

            // if the source timestamp is defined, convert it to universal time. (TimeZone create issues by default)
            DataValue dvalue = argument.WriteValue.Value;
            // Timestamps are changed in place on the DataValue held by the caller's WriteValue, so
            // that object keeps the adjusted values after the write.
            if (dvalue != null)
            {
                // if the server value time stamp is set by the UI, null it. 
                dvalue.ServerTimestamp = DateTime.MinValue;
                if (dvalue.SourceTimestamp != DateTime.MinValue)
                {
                    // A local time from the UI goes out as UTC, e.g. 10:00 local at UTC+2 becomes
                    // 08:00 UTC. A DateTime of Unspecified kind is treated as local by
                    // ToUniversalTime.
                    dvalue.SourceTimestamp = dvalue.SourceTimestamp.ToUniversalTime();
                }
            }

            try
            {
                ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.ExecuteWriteCommand", string.Format("Writing value {0} for NodeId {1}", argument.WriteValue.Value, argument.WriteValue.NodeId), null);
                // Single-value Write on the selected session's session object, returning the code
                // for this one node. A ServiceResultException thrown here keeps its own code in
                // the first catch below.
                global::Opc.Ua.StatusCode result = _projectStructure.SelectedSession.Session.Write(argument.WriteValue);

                // for UA < 1.4: if value cannot be written because source timestamp is invalid, reset it and write again
                if (!global::Opc.Ua.StatusCode.IsGood(result)
                    && dvalue.SourceTimestamp != DateTime.MinValue
                    && result.Code == global::Opc.Ua.StatusCodes.BadWriteNotSupported)
                {
                    // Example: a server that rejects the write with BadWriteNotSupported while a
                    // source timestamp is set gets the same WriteValue again with that timestamp
                    // cleared. The second result replaces the first for all checks below.
                    dvalue.SourceTimestamp = DateTime.MinValue;
                    ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.ExecuteWriteCommand", "Retrying Write without SourceTimestamp", null);
                    result = _projectStructure.SelectedSession.Session.Write(argument.WriteValue);
                }
                else
                {
                    UpdateStatusBar(TraceMasks.Information, "Write succeeded for 'Value'");
                }

                // update the argument data with the result
                if (global::Opc.Ua.StatusCode.IsBad(result))
                {
                    ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.ExecuteWriteCommand", string.Format("Write operation returned StatusCode {0}", result), null);
                    UpdateStatusBar(TraceMasks.Error, string.Format("Write failed for 'Value'. Reason: {0}", result));
                }
                else if (global::Opc.Ua.StatusCode.IsUncertain(result))
                {
                    ApplicationManagement.Log(TraceMasks.Warning, "PropertiesViewModel.ExecuteWriteCommand", string.Format("Write operation returned StatusCode {0}", result), null);
                    UpdateStatusBar(TraceMasks.Uncertain, string.Format("Write failed for 'Value'. Reason: {0}", result));
                }
                // The final code, after any retry, is what the completed handler applies to the
                // root row.
                argument.StatusCode = result;
            }
            catch (global::Opc.Ua.ServiceResultException ex)
            {
                // Service faults keep their specific code so the row can show why the write
                // failed. Any other exception, handled next, is reduced to a generic Bad.
                argument.StatusCode = ex.StatusCode;
                ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.ExecuteWriteCommand", "Write error: " + ex.Message, ex);
            }
            catch (Exception ex)
            {
                argument.StatusCode = global::Opc.Ua.StatusCodes.Bad;
                ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.ExecuteWriteCommand", "Write error: " + ex.Message, ex);
            }

            // Hands the argument, now carrying its StatusCode, to
            // ExecuteWriteCommand_WriteValueCompleted as the worker result.
            e.Result = argument;
        }

        /// <summary>
        /// Completion handler for the single-node write. It applies the stored StatusCode to the
        /// first child under the model root, the row showing the written value, then reports the
        /// code in the status bar. A missing result or model, as when the DoWork handler returned
        /// early, leaves the rows unchanged.
        /// </summary>
        private void ExecuteWriteCommand_WriteValueCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ReadWriteArguments readWriteArguments = e.Result as ReadWriteArguments;

            if ((readWriteArguments == null) ||
                (readWriteArguments.NodeDisplayValueModel == null))
            {
                return;
            }

            Calrito.Opc.Client.Model.PropertyView.NodeDisplayValue rootNode = readWriteArguments.NodeDisplayValueModel.Root.Children[0];
            NodeDisplayValueModel.AnalyzeStatusCodeForRootNode(readWriteArguments.StatusCode, rootNode);

            UpdateStatusBar(readWriteArguments.StatusCode, "Write");
        }

        #endregion

        #region Method Write

        /// <summary>
        /// Clearing MethodWriteCallNotification first means a successful write shows no message:
        /// the completion callback only sets a notification on error, bad or uncertain results.
        /// </summary>
        public void ExecuteMethodCallWrite()
        {
            MethodWriteCallNotification = null;

            ExecuteConfigurationBrowseInputArgumentsValueWrite();
        }

        /// <summary>
        /// Builds one Warning notification from per-argument messages. Each entry adds a line with
        /// its key and a colon, then a line with its display name, e.g. {"Speed": "Out of range"}
        /// gives "Speed:" followed by "Out of range". An empty dictionary appends nothing, so the
        /// current notification is left as it is.
        /// </summary>
        private void DisplayMethodCallWriteNotifications(Dictionary<string, ModelDisplayName<ValidationResultType>> argumentsNotifications)
        {
            StringBuilder notificationMessages = new StringBuilder();

            foreach (KeyValuePair<string, ModelDisplayName<ValidationResultType>> nodeStateNotification in argumentsNotifications)
            {
                notificationMessages.AppendLine(string.Format("{0}:", nodeStateNotification.Key));
                notificationMessages.AppendLine(nodeStateNotification.Value.DisplayName);
            }

            if (notificationMessages.Length > 0)
            {
                MethodWriteCallNotification = new ModelDisplayName<ValidationResultType>()
                {
                    Value = ValidationResultType.Warning,
                    DisplayName = notificationMessages.ToString()
                };
            }
        }

        /// <summary>
        /// Browses the node KnownAttributesSource.NodeId with the selected session for a child
        /// named InputArguments. It rebuilds that child's Argument array from the rows of
        /// InputArgumentsModel and writes the array to the child's Value attribute on a background
        /// worker. If no child has that browse name, nothing is written and no notification is set.
        /// The session is read once, so the browse, the argument build and the write all use the
        /// same one.
        /// </summary>
        private void ExecuteConfigurationBrowseInputArgumentsValueWrite()
        {
            var ownerSession = ProjectStructure.SelectedSession.Session;

            ReferenceDescriptionEx inputArgumentsReference =
                ServerServices.Instance.Browse(ownerSession, KnownAttributesSource.NodeId)
                    .FirstOrDefault(x => x.BrowseName.Name == "InputArguments");

            if (inputArgumentsReference != null)
            {
                List<global::Opc.Ua.Argument> argumentsList = CreateArgumentsFor(
                                                        ownerSession,
                                                        InputArgumentsModel.Root.Children);

                // The Value becomes an array with one Argument per row of InputArgumentsModel, in
                // row order, as built by CreateArgumentsFor.
                DataValue inputArgumentsDataValue = new DataValue();
                inputArgumentsDataValue.Value = argumentsList.ToArray();

                WriteValue writeValue = new WriteValue();
                writeValue.AttributeId = Attributes.Value;
                // A plain NodeId is built from the identifier and namespace index of the browsed
                // reference.
                writeValue.NodeId = new NodeId(inputArgumentsReference.NodeId.Identifier, inputArgumentsReference.NodeId.NamespaceIndex);
                writeValue.Value = inputArgumentsDataValue;

                IBackgroundWorkerService worker = BackgroundWorkerService.Instance.NewInstance();

                worker.Initialize(false, false);
                worker.DoWork = a =>
                {
                    // The returned StatusCode is stored, boxed, as the worker result and cast back
                    // in WorkerCompleted.
                    a.Result = ownerSession.Write(writeValue);
                };

                worker.WorkerCompleted = c =>
                {
                    // A worker error is shown with its message and ends the callback, so c.Result
                    // is never cast in that case.
                    if (c.Error != null)
                    {
                        ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.ExecuteMethodCallWriteCommand", "Write Value error", null);
                        MethodWriteCallNotification = new ModelDisplayName<ValidationResultType>()
                        {
                            Value = ValidationResultType.Error,
                            DisplayName = c.Error.Message
                        };
                        return;
                    }

                    var status = (StatusCode)c.Result;

                    // Bad and uncertain codes become Error and Warning notifications that show the
                    // code's browse name rather than its number. A good code sets nothing, leaving
                    // the notification cleared by ExecuteMethodCallWrite.
                    if (StatusCode.IsBad(status))
                    {
                        ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.ExecuteMethodCallWriteCommand", $"Write error: Received StatusCode {status}", null);
                        MethodWriteCallNotification = new ModelDisplayName<ValidationResultType>()
                        {
                            Value = ValidationResultType.Error,
                            DisplayName = global::Opc.Ua.StatusCodes.GetBrowseName(status.Code)
                        };
                        return;
                    }
                    else if (StatusCode.IsUncertain(status))
                    {
                        ApplicationManagement.Log(TraceMasks.Warning, "PropertiesViewModel.ExecuteMethodCallWriteCommand", $"Write warning: Received StatusCode {status}", null);
                        MethodWriteCallNotification = new ModelDisplayName<ValidationResultType>()
                        {
                            Value = ValidationResultType.Warning,
                            DisplayName = global::Opc.Ua.StatusCodes.GetBrowseName(status.Code)
                        };
                        return;
                    }
                };

                worker.DoWorkAsync(null);
            }
        }

        /// <summary>
        /// Converts each argument row into an Opc.Ua.Argument, in row order. A row whose
        /// ValueContent is not a MethodArgumentsLabelValue still adds a default Argument. The list
        /// length therefore equals the row count, and each position matches its row.
        /// </summary>
        private List<global::Opc.Ua.Argument> CreateArgumentsFor(ClientSession session, ObservableCollection<NodeDisplayValue> argumentsRootChildren)
        {
            List<global::Opc.Ua.Argument> argumentsList = new List<global::Opc.Ua.Argument>();

            foreach (var method in argumentsRootChildren)
            {

                MethodArgumentsLabelValue argument = method.ValueContent as MethodArgumentsLabelValue;
                global::Opc.Ua.Argument newArgumentValue = new global::Opc.Ua.Argument();
                if (argument != null)
                {
                    newArgumentValue.Name = method.Name;
                    // A DataType equal to NodeId 0 counts as not chosen, so the row's DataTypeId
                    // is used instead. E.g. a DataType of i=0 with a DataTypeId of i=11 yields
                    // i=11; any other DataType is taken as is.
                    newArgumentValue.DataType = object.Equals(argument.DataType.Value, new NodeId(0))
                        ? argument.DataTypeId
                        : argument.DataType.Value;

                    newArgumentValue.ValueRank = argument.ValueRank;
                    newArgumentValue.ArrayDimensions = argument.ArrayDimensions;
                    newArgumentValue.Description = argument.Description;
                }

                argumentsList.Add(newArgumentValue);
            }

            return argumentsList;
        }

        #endregion

        #region Monitored items write

        /// <summary>
        /// DoWork handler for writing subscription items. It requires exactly one monitored item
        /// per row under the model root, matched by position, and returns with e.Result unset on a
        /// count mismatch. One item is written through its own monitored item, with enum conversion
        /// and the timestamp retry. Several items are grouped by session, and each session gets one
        /// batched Write.
        /// </summary>
        private void ExecuteWriteCommand_MonitoredItemsWrite(object sender, DoWorkEventArgs e)
        {
            ReadWriteArguments argument = e.Argument as ReadWriteArguments;

            if (argument == null || argument.MonitoredItems == null || argument.MonitoredItems.Count != argument.NodeDisplayValueModel.Root.Children.Count)
            {
                return;
            }

            if (argument.MonitoredItems.Count == 1)
            {
                // The value to write is the DataValue behind the only row; the row's
                // UnderlyingObject must be a DataValue or null for this cast.
                DataValue dvalue = (DataValue)argument.NodeDisplayValueModel.Root.Children[0].UnderlyingObject;

                // if the source timestamp is defined, convert it to universal time. (TimeZone create issues by default)
                if (dvalue != null)
                {
                    // if the server value time stamp is set by the UI, null it. 
                    dvalue.ServerTimestamp = DateTime.MinValue;
                    if (dvalue.SourceTimestamp != DateTime.MinValue)
                    {
                        dvalue.SourceTimestamp = dvalue.SourceTimestamp.ToUniversalTime();
                    }
                }
                else
                {
                    ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.ExecuteWriteCommand", "Write error: Cannot write a null value", null);
                    argument.MonitoredItems[0].Result = global::Opc.Ua.StatusCodes.Bad;
                    // A null value is recorded as Bad without contacting the server. Returning
                    // before e.Result is set means the completed handler does not update the row.
                    return;
                }

                try
                {
                    NodeId typeId = argument.MonitoredItems[0].OwnMonitoredItem.DataType;
                    // The item's DataType is resolved to type info. Only an EnumTypeInfo whose
                    // EnumerationType is not Strings triggers the conversion below; any other type
                    // is written as edited.
                    EnumTypeInfo enumType = _projectStructure.SelectedSession.Session.GetComplexTypeInfo(typeId) as EnumTypeInfo;
                    if (enumType != null && enumType.EnumerationType != EnumerationType.Strings)
                    {
                        // Enum values can be either ExtensionObject->EnumValue or Array of ExtensionObject->EnumValue
                        if (dvalue.Value is ExtensionObject)
                        {
                            ExtensionObject value = (ExtensionObject)dvalue.Value;
                            if (value.TypeId == null)
                            {
                                // An ExtensionObject without a TypeId is given the item's DataType
                                // before its body is inspected.
                                value.TypeId = typeId;
                            }
                            EnumValue enumval = value.Body as EnumValue;
                            if (enumval != null)
                            {
                                // The EnumValue body is replaced by its encoded value. The dynamic
                                // cast lets the Variant constructor be chosen by that value's
                                // runtime type rather than the object overload. The new DataValue
                                // holds only the value, without the timestamps adjusted above.
                                dvalue = new DataValue(new Variant((dynamic)enumval.GetValueToEncode()));
                            }
                        }

                        if (dvalue.Value is ExtensionObject[])
                        {
                            var value = (ExtensionObject[])dvalue.Value;
                            // An array becomes a typed array of the enum's ActualEnumValueType
                            // with the same length. An element whose body is not an EnumValue
                            // keeps that type's default, e.g. 0 for an integer type.
                            var enumArray = Array.CreateInstance(enumType.ActualEnumValueType, value.Length);
                            for (int i = 0; i < enumArray.Length; i++)
                            {
                                var enumval = value[i].Body as EnumValue;
                                if (enumval != null)
                                {
                                    enumArray.SetValue(enumval.GetValueToEncode(), i);
                                }
                            }
                            dvalue = new DataValue(new Variant(enumArray));
                        }
                    }
                    ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.ExecuteWriteCommand", string.Format("Writing value {0} for NodeId {1}", dvalue.Value, argument.MonitoredItems[0].NodeId), null);

                    // Writes through the item's own monitored item, so its node and session are
                    // used. The result may be replaced once by the retry below, under the same
                    // condition as the single-node path.
                    global::Opc.Ua.StatusCode result = argument.MonitoredItems[0].OwnMonitoredItem.Write(dvalue);

                    // for UA < 1.4: if value cannot be written because source timestamp is invalid, reset it and write again
                    if (!global::Opc.Ua.StatusCode.IsGood(result)
                        && dvalue.SourceTimestamp != DateTime.MinValue
                        && result.Code == global::Opc.Ua.StatusCodes.BadWriteNotSupported)
                    {
                        dvalue.SourceTimestamp = DateTime.MinValue;
                        ApplicationManagement.Log(TraceMasks.Information, "PropertiesViewModel.ExecuteWriteCommand", "Retrying Write without SourceTimestamp", null);
                        result = argument.MonitoredItems[0].OwnMonitoredItem.Write(dvalue);
                    }

                    // update the argument data with the result
                    if (global::Opc.Ua.StatusCode.IsBad(result))
                    {
                        ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.ExecuteWriteCommand", string.Format("Write error: Received StatusCode {0}", result), null);
                    }
                    else if (global::Opc.Ua.StatusCode.IsUncertain(result))
                    {
                        ApplicationManagement.Log(TraceMasks.Warning, "PropertiesViewModel.ExecuteWriteCommand", string.Format("Write warning: Received StatusCode {0}", result), null);
                    }

                    // The final code is stored on the item; the completed handler copies it to row
                    // 0.
                    argument.MonitoredItems[0].Result = result;
                }
                catch (global::Opc.Ua.ServiceResultException ex)
                {
                    argument.MonitoredItems[0].Result = ex.StatusCode;
                    ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.ExecuteWriteCommand", "Write error: " + ex.Message, ex);
                }
                catch (Exception ex)
                {
                    argument.MonitoredItems[0].Result = global::Opc.Ua.StatusCodes.Bad;
                    ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.ExecuteWriteCommand", "Write error: " + ex.Message, ex);
                }
            }
            else if (argument.MonitoredItems.Count > 1)
            {
                // Maps each session to the selected items it owns, so that each session receives
                // one Write request holding all of its items.
                Dictionary<ClientSession, List<MonitoredItemDisplayItem>> writeRequests = new Dictionary<ClientSession, List<MonitoredItemDisplayItem>>();

                foreach (MonitoredItemDisplayItem monitoredItem in argument.MonitoredItems)
                {
                    // One disconnected item aborts the whole batch before any write. Returning
                    // with e.Result unset means no row is updated.
                    if (monitoredItem.OwnMonitoredItem.CurrentState == State.Disconnected)
                    {
                        ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.ExecuteWriteCommand", "Write error: Cannot Write while in the Disconnected state", null);
                        return;
                    }
                }

                //loop through selected Monitored Items
                foreach (MonitoredItemDisplayItem monitoredItem in argument.MonitoredItems)
                {
                    // Unselected items, and items without a subscription or session, are skipped.
                    // Their Result keeps its earlier value, and the completed handler still
                    // applies that value to their rows.
                    if (monitoredItem.IsSelected && monitoredItem.OwnMonitoredItem.Subscription != null && monitoredItem.OwnMonitoredItem.Subscription.Session != null)
                    {
                        List<MonitoredItemDisplayItem> logicalConnectionItems;
                        if (!writeRequests.TryGetValue(monitoredItem.OwnMonitoredItem.Subscription.Session, out logicalConnectionItems))
                        {
                            logicalConnectionItems = writeRequests[monitoredItem.OwnMonitoredItem.Subscription.Session] = new List<MonitoredItemDisplayItem>();
                        }
                        // build monitored item list per logical connection
                        logicalConnectionItems.Add(monitoredItem);
                    }
                }

                // WriteValues per logical connection.
                bool errorOccured = false;
                foreach (KeyValuePair<ClientSession, List<MonitoredItemDisplayItem>> writeRequest in writeRequests)
                {
                    List<WriteValue> request = new List<WriteValue>(writeRequest.Value.Count);
                    foreach (MonitoredItemDisplayItem monitoredItemDisplayItem in writeRequest.Value)
                    {
                        WriteValue writeValue = new WriteValue();
                        writeValue.AttributeId = monitoredItemDisplayItem.OwnMonitoredItem.AttributeId;
                        writeValue.NodeId = monitoredItemDisplayItem.OwnMonitoredItem.NodeId;
                        // The value comes from the row at the item's index in MonitoredItems. This
                        // relies on rows and items sharing one order, as required by the count
                        // check at the top.
                        writeValue.Value = (DataValue)argument.NodeDisplayValueModel.Root.Children[argument.MonitoredItems.IndexOf(monitoredItemDisplayItem)].UnderlyingObject;
                        if (writeValue.Value != null)
                        {
                            // if the value time stamp is set by the UI, null it.
                            writeValue.Value.ServerTimestamp = DateTime.MinValue;
                            if (writeValue.Value.SourceTimestamp != DateTime.MinValue)
                            {
                                writeValue.Value.SourceTimestamp = writeValue.Value.SourceTimestamp.ToUniversalTime();
                            }
                        }
                        // The item's IndexRange is copied, so an item monitoring part of an array
                        // writes only that part.
                        writeValue.IndexRange = monitoredItemDisplayItem.OwnMonitoredItem.IndexRange;
                        request.Add(writeValue);
                    }
                    try
                    {
                        // Results come back in request order, which is the order of
                        // writeRequest.Value, so result i belongs to item i. If the counts differ,
                        // no Result in this group is updated.
                        IList<global::Opc.Ua.StatusCode> results = writeRequest.Key.Write(request);
                        if (results.Count == writeRequest.Value.Count)
                        {
                            for (int i = 0; i < results.Count; i++)
                            {
                                writeRequest.Value[i].Result = results[i];
                                // errorOccured limits logging to the first bad or uncertain code
                                // across all sessions. Every result is still stored on its item.
                                if (!errorOccured && global::Opc.Ua.StatusCode.IsBad(results[i]))
                                {
                                    ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.ExecuteWriteCommand", string.Format("Write error: Received StatusCode {0}", results[i]), null);
                                    errorOccured = true;
                                }
                                else if (!errorOccured && global::Opc.Ua.StatusCode.IsUncertain(results[i]))
                                {
                                    ApplicationManagement.Log(TraceMasks.Warning, "PropertiesViewModel.ExecuteWriteCommand", string.Format("Write warning: Received StatusCode {0}", results[i]), null);
                                    errorOccured = true;
                                }
                            }
                        }
                    }
                    catch (global::Opc.Ua.ServiceResultException ex)
                    {
                        // A failed request marks every item of that session with the fault's code.
                        // Requests for the remaining sessions are still sent.
                        foreach (MonitoredItemDisplayItem monitoredItemDisplayItem in writeRequest.Value)
                        {
                            monitoredItemDisplayItem.Result = ex.StatusCode;
                        }
                        ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.ExecuteWriteCommand", "Write error: " + ex.Message, ex);
                    }
                    catch (Exception ex)
                    {
                        foreach (MonitoredItemDisplayItem monitoredItemDisplayItem in writeRequest.Value)
                        {
                            monitoredItemDisplayItem.Result = global::Opc.Ua.StatusCodes.Bad;
                        }
                        ApplicationManagement.Log(TraceMasks.Error, "PropertiesViewModel.ExecuteWriteCommand", "Write error: " + ex.Message, ex);
                    }
                }
            }
            e.Result = argument;
        }

        /// <summary>
        /// Applies each item's Result to the row at the same index, under the same count check as
        /// the DoWork handler. It then triggers a full read of the displayed values.
        /// </summary>
        private void ExecuteWriteCommand_MonitoredItemsWriteCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ReadWriteArguments readWriteArguments = e.Result as ReadWriteArguments;

            if (readWriteArguments == null || readWriteArguments.MonitoredItems == null || readWriteArguments.MonitoredItems.Count != readWriteArguments.NodeDisplayValueModel.Root.Children.Count)
            {
                return;
            }

            for (int index = 0; index < readWriteArguments.MonitoredItems.Count; index++)
            {
                MonitoredItemDisplayItem monitoredItemDisplayItem = readWriteArguments.MonitoredItems[index];
                Calrito.Opc.Client.Model.PropertyView.NodeDisplayValue rootNode = readWriteArguments.NodeDisplayValueModel.Root.Children[index];
                NodeDisplayValueModel.AnalyzeStatusCodeForRootNode(monitoredItemDisplayItem.Result, rootNode);
            }

            // it will refresh values as the server could have updated the DataVariables
            ExecuteReadCommand(null);
        }

        #endregion

        /// <summary>
        /// Decides whether writing is enabled for the current view. The subscription view needs one
        /// row per base monitored item, or no item list at all. The input-argument configuration
        /// view, with a variable source that has a model, needs at least one row, a first row not
        /// named InputArguments or OutputArguments, and no validation errors. Other views need an
        /// error-free model when one exists. Every case not excluded, e.g. a missing model, returns
        /// true.
        /// </summary>
        private bool CanExecuteWriteCommand(object argument)
        {
            if (ShowPropertiesVisible == ShowProperties.Subscription)
            {
                if (BaseMonitoredItems != null && BaseMonitoredItems.Count != NodeDisplayValueModel.Root.Children.Count)
                {
                    return false;
                }
            }
            else if (ShowPropertiesVisible == ShowProperties.ConfigurationWithInputArgument)
            {
                if (Source != null && Source is VariableNodeDisplayItem && ((VariableNodeDisplayItem)Source).Model != null)
                {
                    if (((VariableNodeDisplayItem)Source).Model.Root.Children.Count == 0)
                    {
                        return false;
                    }

                    if (((VariableNodeDisplayItem)Source).Model.Root.Children[0].Name == "InputArguments" || ((VariableNodeDisplayItem)Source).Model.Root.Children[0].Name == "OutputArguments")
                    {
                        return false;
                    }

                    return !((VariableNodeDisplayItem)Source).Model.Root.HasErrors;
                }
            }
            else
            {
                if (NodeDisplayValueModel != null)
                {
                    return !NodeDisplayValueModel.Root.HasErrors;
                }
            }

            return true;
        }

        #region Command binding

        #region UpdateUserCommand

        /// <summary>
        /// Define the command for updating the session user.
        /// </summary>
        public DelegateCommand<object> UpdateUserCommand
        {
            get
            {
                // Created on first access and reused, so bindings and CanExecute refreshes always
                // refer to one instance.
                if (_updateUserCommand == null)
                {
                    _updateUserCommand = new
                        DelegateCommand<object>(ExecuteUpdateUserCommand, CanExecuteUpdateUserCommand);
                }

                return _updateUserCommand;
            }
        }

        /// <summary>
        /// Executes the update user command.
        /// </summary>
        /// <param name="argument">The argument.</param>
        private void ExecuteUpdateUserCommand(object argument)
        {
            // The flag is set and CanExecute re-evaluated before the worker starts. The button
            // therefore disables at once, and a second update cannot be started while one is
            // pending.
            _isUpdatingUser = true;
            RaiseCanExecuteChangedCommand(UpdateUserCommand);
            _backgroundWorkerSession.RunWorkerAsync();
        }

        /// <summary>
        /// Determines whether [can execute update user command] [the specified argument].
        /// </summary>
        /// <param name="argument">The argument.</param>
        /// <returns>
        ///   <c>true</c> if [can execute update user command] [the specified argument]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteUpdateUserCommand(object argument)
        {
            if (_isUpdatingUser)
            {
                return false;
            }

            // A null SessionDisplayItem, or a session whose target state is Disconnected, keeps
            // the command disabled.
            if (SessionDisplayItem != null &&
               SessionDisplayItem.Session.TargetState != State.Disconnected)
            {
                string error = SessionDisplayItem.Error;

                // No error text at all enables the command.
                if (error == string.Empty)
                {
                    return true;
                }

                // A missing value (user name, password, certificate) or one that cannot be applied keeps
                // the command disabled; only errors that can still be applied let the user update.
                return !error.Contains(ValidationResultPrefixes.MandatoryPrefix) &&
                       !error.Contains(ValidationResultPrefixes.InvalidNonAplicablePrefix);
            }

            return false;
        }

        #endregion

        #region AddNewItemCommand

        public DelegateCommand<object> AddNewItemCommand
        {
            get
            {
                // Created on first access and reused for every binding.
                if (_addNewItemCommand == null)
                {
                    _addNewItemCommand = new DelegateCommand<object>(ExecuteAddNewItemCommand, CanExecuteAddNewItemCommand);
                }

                return _addNewItemCommand;
            }
        }

        /// <summary>
        /// Executes the add new item command.
        /// </summary>
        /// <param name="argument">The argument.</param>
        private void ExecuteAddNewItemCommand(object argument)
        {
            // Acts only on a NodeDisplayValue argument. An array item is added, then the length
            // held in the type is updated, with true here and false in the remove command.
            if (argument is NodeDisplayValue listValueItem)
            {
                listValueItem.AddArrayItem();
                listValueItem.UpdateArrayLengthInType(true);
            }
        }

        /// <summary>
        /// Determines whether this instance can execute add new item command.
        /// </summary>
        /// <param name="argument">The argument.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute add new item command; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteAddNewItemCommand(object argument)
        {
            // Always enabled; the argument type is checked when the command runs.
            return true;
        }

        #endregion

        #region RemoveItemCommand

        public DelegateCommand<object> RemoveItemCommand
        {
            get
            {
                // Created on first access and reused for every binding.
                if (_removeItemCommand == null)
                {
                    _removeItemCommand = new DelegateCommand<object>(ExecuteRemoveItemCommand, CanExecuteRemoveItemCommand);
                }

                return _removeItemCommand;
            }
        }

        /// <summary>
        /// Executes the remove item command.
        /// </summary>
        /// <param name="argument">The argument.</param>
        private void ExecuteRemoveItemCommand(object argument)
        {
            // Mirror of the add command: removes an array item, then updates the length held in
            // the type, passing false.
            if (argument is NodeDisplayValue listValueItem)
            {
                listValueItem.RemoveArrayItem();
                listValueItem.UpdateArrayLengthInType(false);
            }
        }

        /// <summary>
        /// Determines whether this instance can execute remove item command.
        /// </summary>
        /// <param name="argument">The argument.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute remove item command; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteRemoveItemCommand(object argument)
        {
            // Always enabled; the argument type is checked when the command runs.
            return true;
        }

        #endregion

        #region ArgumentsResetCommand

        public DelegateCommand<object> ArgumentsResetCommand
        {
            get
            {
                if (_argumentsResetCommand == null)
                {
                    // No CanExecute delegate is passed, so Prism treats this command as always
                    // executable.
                    _argumentsResetCommand = new DelegateCommand<object>(ExecuteArgumentsResetCommand);
                }

                return _argumentsResetCommand;
            }
        }

        #endregion

    #endregion

    }
}
