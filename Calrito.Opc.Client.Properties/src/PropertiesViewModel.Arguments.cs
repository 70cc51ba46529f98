/*
 * Holds the argument-carrying types and command handlers that this part of the properties view
 * model uses when reading, writing and calling methods. When the user changes a method argument's
 * data type, the matching input or output argument gets a default value for the new type, and its
 * row is rebuilt in the same position. The data-type command opens a picker, copies the chosen
 * name and node id into the edited value, and then writes the property. The status-bar helpers
 * turn a trace mask or an OPC UA status code into an icon number and a message.
 */
using Microsoft.Practices.Prism.Commands;
using Opc.Ua;
using Opc.Ua.Client;
using Calrito.Opc.Client.Interfaces.ViewModel;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.Model.PropertyView;
using Calrito.Opc.Client.Model.PropertyView.ConfigurationItems;
using Calrito.Opc.Client.Properties.ComponentModel;
using Calrito.Opc.Client.Properties.Resources;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Ua.Client;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Calrito.Opc.Client.Properties
{
    public partial class PropertiesViewModel : BaseToolViewModel, IPropertiesViewModel, IViewModel
    {
        // private class used for passing different read/write arguments
        private class ReadWriteArguments
        {
            /// <summary>
            /// Each constructor fills only its own subset of these properties, and
            /// NodeDisplayValueModel is the only one that all three set. The rest stay null, or 0
            /// for ValueRank. DataValue and StatusCode are the only ones with public setters, so
            /// read and write results are stored on the object after it is constructed.
            /// </summary>
            public ObservableCollection<MonitoredItemDisplayItem> MonitoredItems { get; private set; }

            public NodeDisplayValueModel NodeDisplayValueModel { get; private set; }

            public ClientSession Session { get; private set; }

            public ReadValueId ReadValueId { get; private set; }

            public DataValueEx DataValue { get; set; }

            public string DisplayName { get; private set; }

            public string DataType { get; private set; }

            public NodeId DataTypeId { get; private set; }

            public Int32 ValueRank { get; private set; }

            public WriteValue WriteValue { get; private set; }

            public StatusCode StatusCode { get; set; }

            /// <summary>
            /// Form for work on monitored items. The session, the read or write descriptors and the
            /// type metadata stay unset.
            /// </summary>
            public ReadWriteArguments(ObservableCollection<MonitoredItemDisplayItem> MonitoredItems, NodeDisplayValueModel NodeDisplayValueModel)
            {
                this.MonitoredItems = MonitoredItems;
                this.NodeDisplayValueModel = NodeDisplayValueModel;
            }

            /// <summary>
            /// Form for a write. Only the WriteValue and the display model are carried.
            /// </summary>
            public ReadWriteArguments(WriteValue writeValue, NodeDisplayValueModel NodeDisplayValueModel)
            {
                WriteValue = writeValue;
                this.NodeDisplayValueModel = NodeDisplayValueModel;
            }

            /// <summary>
            /// Form for a read. It carries the session and node descriptor plus the display name,
            /// data type and value rank needed to present the value that comes back.
            /// </summary>
            public ReadWriteArguments(ClientSession session, ReadValueId readValueId, string displayName, string dataType, NodeId dataTypeId, Int32 valueRank, NodeDisplayValueModel NodeDisplayValueModel)
            {
                Session = session;
                ReadValueId = readValueId;
                DisplayName = displayName;
                DataType = dataType;
                DataTypeId = dataTypeId;
                ValueRank = valueRank;
                this.NodeDisplayValueModel = NodeDisplayValueModel;
            }
        }

        #region Commands
        public void ChangeMethodArgumentsTypeSelection(MethodArgumentsLabelValue methodArgumentsLabelValue, bool isReadOnly, string argumentName)
        {
            try
            {
                // If no session is selected, this dereference throws, and the outer catch logs it
                // as an Error.
                var session = ProjectStructure.SelectedSession.Session;

                // Value rank matters here: the same DataTypeId can give a scalar default or an
                // array default, depending on the rank.
                var value = new Variant(session.GetDefaultValueForDatatype(
                    methodArgumentsLabelValue.DataTypeId,
                    methodArgumentsLabelValue.ValueRank));

                // Captured before the fallback below, so the type check against the row's object
                // type uses the type of the session's default value and stays null when that
                // default was null, even if a fallback instance is then built.
                var valueType = value.Value?.GetType();

                // Fallback for types without a session default. The DataTypeId is mapped through
                // the session's factory to a system type, and an instance is built. If that fails,
                // the error is logged as Critical and the Variant keeps its null value.
                if (value.Value == null)
                {
                    try
                    {
                        var arguments = Activator.CreateInstance(DataTypes.GetSystemType(methodArgumentsLabelValue.DataTypeId, session.Factory));
                        value = new Variant(arguments);
                    }
                    catch (Exception ex)
                    {
                        ApplicationManagement.Log(TraceMasks.Critical, "ChangeMethodArgumentsTypeSelection", ex.Message, ex);
                    }
                }

                // The row is rebuilt only when its current object type differs from the default's
                // type. For example, a row holding Int32 that is switched to Double is rebuilt. If
                // the default was null, valueType is null, so any row with a non-null ObjectType
                // is rebuilt using the fallback value.
                if (methodArgumentsLabelValue.Parent.ObjectType != valueType)
                {
                    // Only the exact strings "InputArguments" and "OutputArguments" select a
                    // model. Any other name leaves both models untouched.
                    if (argumentName == "InputArguments")
                    {
                        var argumentsList = InputArgumentsModel.Root.GetArguments();
                        // Arguments are matched by name and only the first match is used, so a
                        // duplicate name updates only the earliest argument.
                        var argName = argumentsList.FirstOrDefault(x => x.Name == methodArgumentsLabelValue.Parent.Name);
                        if (argName != null)
                        {
                            argName.Value = value.Value;

                            // Builds a throwaway model holding just this argument. Its first root
                            // child is the freshly typed row that replaces the old one.
                            var model = NodeDisplayValueModel.CreateModel(new List<Argument> { argName }, false);

                            var removeItem = InputArgumentsModel.Root.Children.FirstOrDefault(x => x.Name == argName.Name);
                            if (removeItem != null)
                            {
                                // Removing and inserting at the same index keeps argument order.
                                // Marking the new row selected keeps the selection on the argument
                                // that was just edited.
                                var index = InputArgumentsModel.Root.Children.IndexOf(removeItem);
                                if (index > -1)
                                {
                                    InputArgumentsModel.Root.Children.RemoveAt(index);
                                    model.Root.Children[0].IsSelected = true;
                                    InputArgumentsModel.Root.Children.Insert(index, model.Root.Children[0]);
                                }
                            }
                        }
                    }

                    // Same replacement as above, applied to the output-argument tree.
                    if (argumentName == "OutputArguments")
                    {
                        var argumentsList = OutputArgumentsModel.Root.GetArguments();
                        var argName = argumentsList.FirstOrDefault(x => x.Name == methodArgumentsLabelValue.Parent.Name);
                        if (argName != null)
                        {
                            argName.Value = value.Value;

                            var model = NodeDisplayValueModel.CreateModel(new List<Argument> { argName }, false);

                            var removeItem = OutputArgumentsModel.Root.Children.FirstOrDefault(x => x.Name == argName.Name);
                            if (removeItem != null)
                            {
                                var index = OutputArgumentsModel.Root.Children.IndexOf(removeItem);
                                if (index > -1)
                                {
                                    OutputArgumentsModel.Root.Children.RemoveAt(index);
                                    model.Root.Children[0].IsSelected = true;
                                    OutputArgumentsModel.Root.Children.Insert(index, model.Root.Children[0]);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged as Error and swallowed, so the UI keeps running. Changes
                // made before the exception stay in place.
                ApplicationManagement.Log(TraceMasks.Error, "ChangeMethodArgumentsTypeSelection", ex.Message, ex);
            }
        }

        // used when calling methods
        public class MethodCallArguments
        {
            /// <summary>
            /// Exactly one of Method or MethodNode is set, depending on which constructor was used.
            /// CallResult and Error are empty until the call has run and recorded its outcome here.
            /// </summary>
            public MethodDisplayItem Method;

            public NodeDisplayValueModel InputArgumentsModel;

            public MethodNodeDisplayItem MethodNode;

            public SessionDisplayItem Session;

            public StatusCode CallResult;

            public Exception Error;

            public MethodCallArguments(MethodDisplayItem method, NodeDisplayValueModel nodeDisplayValueModel, SessionDisplayItem session)
            {
                Method = method;
                InputArgumentsModel = nodeDisplayValueModel;
                Session = session;
            }
            public MethodCallArguments(MethodNodeDisplayItem methodNode, NodeDisplayValueModel nodeDisplayValueModel, SessionDisplayItem session)
            {
                MethodNode = methodNode;
                InputArgumentsModel = nodeDisplayValueModel;
                Session = session;
            }
        }
        #endregion
        public ObservableCollection<NodeDisplayValue> Value
        {
            get
            {
                // Created lazily, so the getter never returns null, even after the private setter
                // was given null.
                if (_value == null)
                {
                    _value = new ObservableCollection<NodeDisplayValue>();
                }

                return _value;
            }
            private set
            {
                _value = value;

                // Raises the change notification only on assignment, not when items are added to
                // the existing collection.
                OnPropertyChanged("Value");
            }
        }

        public ICommand SelectDataTypeCommand
        {
            get
            {
                if (_selectDataTypeCommand == null)
                {
                    // Created once and cached, so bindings always see the same command instance.
                    _selectDataTypeCommand = new DelegateCommand<object>(ExecuteSelectDataTypeCommand);
                }

                return _selectDataTypeCommand;
            }
        }

        private void ExecuteSelectDataTypeCommand(object obj)
        {
            // Any parameter that is not a NodeDisplayValue makes the command do nothing.
            var nodeDisplayValue = obj as NodeDisplayValue;
            if (nodeDisplayValue != null)
            {
                INodeIdPickerViewModel viewmodel = ShellViewModel.Shell.ShowNodeIdPickerForDataType();
                // A missing dialog result means nothing is changed or written.
                if (viewmodel.ShowDialogResult.HasValue)
                {
                    // Requires a confirmed dialog and at least one child, because child 0 receives
                    // the node id text. A node without children is silently ignored.
                    if (viewmodel.ShowDialogResult.Value && nodeDisplayValue.Children.Count > 0)
                    {
                        nodeDisplayValue.Value = viewmodel.DisplayName.Text;
                        nodeDisplayValue.Children[0].Value = viewmodel.Node.ToString();

                        // Runs only after both the display name and the node id have been updated,
                        // so the write sees the new pair.
                        ExecuteWritePropertyCommand(nodeDisplayValue);
                    }
                }
            }
        }

        public void UpdateStatusBar(TraceMasks traceMask, string message)
        {
            // Icon codes are Information 1, Error 2 and Warning 3. Every other mask maps to 0.
            switch (traceMask)
            {
                case TraceMasks.Information:
                    ProjectStructure.StatusBarActionIcon = 1;
                    break;

                case TraceMasks.Error:
                    ProjectStructure.StatusBarActionIcon = 2;
                    break;

                case TraceMasks.Warning:
                    ProjectStructure.StatusBarActionIcon = 3;
                    break;

                default:
                    ProjectStructure.StatusBarActionIcon = 0;
                    break;
            }

            // The message is always logged under ExternalSystem, whatever mask was passed, and
            // then shown as the status-bar text.
            ApplicationManagement.Log(TraceMasks.ExternalSystem, null, message, null);
            ProjectStructure.StatusBarActionResult = message;
        }

        private void UpdateStatusBar(StatusCode statusCode, string action)
        {
            // Bad codes use the Error icon and uncertain codes use the Warning icon, and both use
            // the "failed" wording. For example, action "Write" with a bad code shows "Write
            // failed. Reason: " followed by the code, while a good code shows "Write succeeded."
            if (StatusCode.IsBad(statusCode))
            {
                UpdateStatusBar(TraceMasks.Error, String.Format("{0} failed. Reason: {1}", action, statusCode));
            }
            else
            if (StatusCode.IsUncertain(statusCode))
            {
                UpdateStatusBar(TraceMasks.Warning, String.Format("{0} failed. Reason: {1}", action, statusCode));
            }
            else
            {
                UpdateStatusBar(TraceMasks.Information, action + " succeeded.");
            }
        }
    }
}
