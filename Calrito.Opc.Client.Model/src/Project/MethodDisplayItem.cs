/*
 * Wraps a ClientMethod for display and editing: it keeps the object and method NodeIds as editable
 * strings, holds the method's input and output argument lists, and calls the method on the server.
 * The constructor copies the IDs and, when the session is connected, reads the argument
 * definitions. Call converts enum inputs, sends one CallMethodRequest, stores the result code and
 * per-input status codes, and writes returned values back into the output arguments. The
 * IDataErrorInfo members turn ID parse errors and a not-good result code into prefixed validation
 * messages.
 */
namespace Calrito.Opc.Client.Model.Project
{
    using Microsoft.Practices.Prism.Commands;
    using Calrito.Opc.Client.Converters;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Calrito.Opc.Ua.Client;
    using Calrito.Opc.Ua.Client.Types;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using global::Opc.Ua;

    /// <summary>
    /// Represents an item for methods.
    /// </summary>
    public class MethodDisplayItem : BaseDisplayItem, IDataErrorInfo
    {
        #region Private Members

        /// <summary>
        /// Owner used for the session-modified mark and the connection check; it may be null, as
        /// the guards in SetSessionIsModified and ArgumentsRefresh allow.
        /// </summary>
        private SubscriptionDisplayItem _subscription;

        protected ClientMethod _method;
        /// <summary>
        /// Filled in place by InternalArgumentsRefresh and AddInputArgument/AddOutputArgument; the
        /// Value fields serve as the default call inputs and receive the call outputs.
        /// </summary>
        protected List<Argument> _inputArguments = new List<Argument>();
        /// <summary>
        /// Replaced with a new list after each call that gets a server response, one entry per
        /// input argument result.
        /// </summary>
        protected List<StatusCode> _inputArgumentsStatusCodes = new List<StatusCode>();
        protected List<Argument> _outputArguments = new List<Argument>();

        /// <summary>
        /// DateTime.MinValue until the first Call; LastCallTime shows an empty string in that case.
        /// </summary>
        protected DateTime _lastCallTime;
        /// <summary>
        /// Read-only views over the two live lists, made once in the constructor, so clearing and
        /// refilling the lists shows through without new wrappers.
        /// </summary>
        private     ReadOnlyCollection<Argument> _readonlyInputArguments;
        private     ReadOnlyCollection<Argument> _readonlyOutputArguments;
        /// <summary>
        /// Starts at 0 (Good), so ResultCode read before any call is built from code 0.
        /// </summary>
        protected StatusCode _resultCode = 0;

        /// <summary>
        /// An empty string means no error; the indexer returns a message only when one of these is
        /// non-empty.
        /// </summary>
        protected    string _errorStringObjectId;
        protected    string _errorStringMethodId;
        protected    string _errorStringResultCode;
        #endregion


        /// <summary>
        /// Initializes a new instance of the <see cref="MethodDisplayItem"/> class.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <param name="subscription">The subscription.</param>
        internal MethodDisplayItem(ClientMethod method, SubscriptionDisplayItem subscription)
            : base()
        {
            _subscription = subscription;
            _method = method;
            _readonlyInputArguments = new ReadOnlyCollection<Argument>(_inputArguments);
            _readonlyOutputArguments = new ReadOnlyCollection<Argument>(_outputArguments);
            // Needs _method set first: copies the IDs into the string fields and may read the
            // arguments from the server.
            this.ReadIDValues();
        }

        #region Protected Methods
        /// <summary>
        /// Marks the owning session as changed; does nothing without a subscription or session.
        /// Virtual so an item that has no project can skip it.
        /// </summary>
        protected virtual void SetSessionIsModified()
        {
            if (this._subscription == null || this._subscription.Session == null)
            {
                return;
            }
            this._subscription.Session.SetSessionIsModified(this);
        }
        #endregion

        #region Private Methods
        private void ReadIDValues()
        {
            // Resets all three error texts; the ID strings are then taken straight from the
            // method, bypassing the MethodId and ObjectId setters, so no session-modified mark or
            // change notification is raised.
            _errorStringObjectId = _errorStringMethodId = _errorStringResultCode = string.Empty;
            _methodId = _method.MethodId.ToString();
            _objectId = _method.ObjectId.ToString();
            this.ArgumentsRefresh();
        }

        /// <summary>
        /// Refreshes the method's input and output arguments.
        /// </summary>
        public virtual void ArgumentsRefresh()
        {
            // Without the full session chain, or while the session targets the Disconnected state,
            // the existing argument lists are left as they are.
            if (this._subscription == null || this._subscription.Session == null || this._subscription.Session.Session == null)
            {
                return;
            }

            if (this._subscription.Session.Session.TargetState == State.Disconnected)
            {
                return;
            }

            this.InternalArgumentsRefresh();
        }

        /// <summary>
        /// Reads both argument lists from the server and copies them into the existing lists
        /// instead of replacing them, which keeps the read-only views valid. A null list from the
        /// read leaves the matching list empty.
        /// </summary>
        protected void InternalArgumentsRefresh()
        {
            List<Argument> inputs;
            List<Argument> outputs;
            _method.ReadArguments(out inputs, out outputs);

            _inputArguments.Clear();
            if (inputs != null)
            {
                foreach (var arg in inputs)
                {
                    _inputArguments.Add(arg);
                }
            }

            _outputArguments.Clear();
            if (outputs != null)
            {
                foreach (var arg in outputs)
                {
                    _outputArguments.Add(arg);
                }
            }
        }

        /// <summary>
        /// Appended entries last until the next refresh, which clears both lists.
        /// </summary>
        public void AddInputArgument(Argument argument)
        {
            _inputArguments.Add(argument);
        }

        public void AddOutputArgument(Argument argument)
        {
            _outputArguments.Add(argument);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the method.
        /// </summary>
        /// <value>
        /// The method.
        /// </value>
        public ClientMethod Method
        {
            get
            {
                return _method;
            }
        }

        /// <summary>
        /// Gets the subscription.
        /// </summary>
        /// <value>
        /// The subscription.
        /// </value>
        public SubscriptionDisplayItem Subscription
        {
            get
            {
                return _subscription;
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public override string Name
        {
            get
            {
                return _method.DisplayName;
            }
            set
            {
                // Only a real change marks the session modified and notifies.
                if (_method.DisplayName != value)
                {
                    _method.DisplayName = value;
                    this.SetSessionIsModified();
                    this.OnPropertyChanged("Name");
                }
            }
        }

        #region MethodId
        private    string _methodId;
        public string MethodId
        {
            get
            {
                return _methodId;
            }
            set
            {
                NodeId methodNodeId = null;
                // The raw text is kept even when invalid, so the UI shows what was typed; the
                // method's MethodId changes only when parsing succeeds. A text that NodeId cannot
                // parse is logged, sets MethodIDInvalidMsg and leaves _method.MethodId at its
                // previous value.
                _methodId = value;
                _errorStringMethodId = string.Empty;

                // try to convert string into a NodeId
                try
                {
                    methodNodeId = new NodeId(value);
                }
                catch (Exception exception)
                {
                    ApplicationManagement.Log(TraceMasks.StackTrace, "MethodDisplayItem.MethodId", "Invalid NodeId error: " + exception.Message, exception);
                    _errorStringMethodId = Resources.ResModel.MethodIDInvalidMsg;
                    this.OnPropertyChanged("Error");
                }
                
                if (_errorStringMethodId == string.Empty)
                {
                    _method.MethodId = methodNodeId;
                }

                // The session is marked modified whether or not the text parsed.
                this.SetSessionIsModified();
                this.OnPropertyChanged("MethodId");
            }
        }
        #endregion

        #region ObjectId
        private    string _objectId;
        public string ObjectId
        {
            get
            {
                return _objectId;
            }
            set
            {
                NodeId objectNodeId = null;
                // Same flow as MethodId: the text is stored as entered, and _method.ObjectId is
                // updated only if the NodeId parse succeeds.
                _objectId = value;

                _errorStringObjectId = string.Empty;

                // try to convert string into a NodeId
                try
                {
                    objectNodeId = new NodeId(value);
                }
                catch (Exception exception)
                {
                    ApplicationManagement.Log(TraceMasks.StackTrace, "MethodDisplayItem.ObjectId", "Invalid ObjectId error: " + exception.Message, exception);
                    _errorStringObjectId = Resources.ResModel.ObjectIdInvalidMsg;
                    this.OnPropertyChanged("Error");
                }
                
                if (_errorStringObjectId == string.Empty)
                {
                    _method.ObjectId = objectNodeId;
                }

                this.SetSessionIsModified();
                this.OnPropertyChanged("ObjectId");
            }
        }
        #endregion

        #region Input Arguments

        /// <summary>
        /// Gets the input arguments.
        /// </summary>
        /// <value>
        /// The input arguments.
        /// </value>
        public ReadOnlyCollection<Argument> InputArguments
        {
            get
            {
                return this._readonlyInputArguments;
            }
        }

        /// <summary>
        /// Returns the field directly, so after a call the getter yields the new list built by
        /// Call, not an earlier one.
        /// </summary>
        public List<StatusCode> InputArgumentsStatusCodes
        {
            get => _inputArgumentsStatusCodes;
        }
        #endregion

        /// <summary>
        /// Gets the output arguments.
        /// </summary>
        /// <value>
        /// The output arguments.
        /// </value>
        public ReadOnlyCollection<Argument> OutputArguments
        {
            get
            {
                return this._readonlyOutputArguments;
            }
        }

        /// <summary>
        /// Gets the service result.
        /// </summary>
        /// <value>
        /// The service result.
        /// </value>
        public string ResultCode
        {
            get
            {
                // Reading this property also refreshes _errorStringResultCode, which the
                // ResultCode indexer entry uses; the error text is set only for a not-good code.
                _errorStringResultCode = string.Empty;
                if (StatusCode.IsNotGood(_resultCode))
                {
                    _errorStringResultCode = StatusCodes.GetBrowseName(_resultCode.Code);
                    if (string.IsNullOrEmpty(_errorStringResultCode))
                    {
                        _errorStringResultCode = "0x" + _resultCode.Code.ToString("X");                       
                    }
                }

                // The returned text is the browse name of the code, or hex when no name is found;
                // e.g. code 0x12340000 without a name gives "0x12340000", and 0x1A gives "0x1A",
                // as ToString("X") adds no padding.
                var resultString = StatusCodes.GetBrowseName(_resultCode.Code);
                if (string.IsNullOrEmpty(resultString))
                {
                    resultString = "0x" + _resultCode.Code.ToString("X");
                }

                return resultString;
            }
        }

        public StatusCode ResultStatusCode => this._resultCode;

        /// <summary>
        /// Gets the last call time.
        /// </summary>
        /// <value>
        /// The last call time.
        /// </value>
        public string LastCallTime
        {
            get
            {
                return (this._lastCallTime == DateTime.MinValue) ? string.Empty : this._lastCallTime.ToString();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is expanded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsExpanded { get; set; }

        #endregion

        #region Private Properties

        /// <summary>
        /// Updates the input arguments value for enumerations.
        /// </summary>
        /// <param name="inputArguments">The input arguments.</param>
        private void UpdateInputArgumentsForEnumerations(IList<object> inputArguments)
        {
            // Rewrites the caller's list in place, so on return every element is a Variant.
            if (inputArguments == null) { return; }
            for (int i = 0; i < inputArguments.Count; i++)
            {
                if (inputArguments[i] is Enum)
                {
                    // An enum value becomes its underlying integral value, e.g. an enum backed by
                    // byte with value 3 becomes byte 3.
                    inputArguments[i] = System.Convert.ChangeType(inputArguments[i], inputArguments[i].GetType().GetEnumUnderlyingType());
                }
                else if (inputArguments[i] != null && inputArguments[i].GetType().IsArray && inputArguments[i].GetType().GetElementType().IsEnum)
                {
                    var temp = inputArguments[i] as Array; // Cast to Array for access to the Length Property
                    var elementType = inputArguments[i].GetType().GetElementType().GetEnumUnderlyingType();
                    // An enum array becomes an array of the underlying type with the same length
                    // and values.
                    Array underlyingValues = Array.CreateInstance(elementType, temp.Length); //  Create an array with the underlying type (byte, etc.) the same Length and has the same values

                    for (int j = 0; j < temp.Length; j++) // Set all the values
                    {
                        underlyingValues.SetValue(System.Convert.ChangeType(temp.GetValue(j), elementType), j);
                    }
                    inputArguments[i] = underlyingValues;
                }
                else if (inputArguments[i] is EnumValue)
                {
                    // EnumValue supplies its own value to encode.
                    inputArguments[i] = ((EnumValue)inputArguments[i]).GetValueToEncode();
                }
                else if (inputArguments[i] is EnumValue[])
                {
                    var enumValues = inputArguments[i] as EnumValue[];
                    // A non-empty EnumValue[] becomes an array of the first element's
                    // ActualEnumValueType; an empty one is kept unchanged.
                    if (enumValues != null && enumValues.Length != 0)
                    {
                        Array newArray = Array.CreateInstance(enumValues[0].ActualEnumValueType, enumValues.Length);
                        for (int j = 0; j < enumValues.Length; j++)
                        {
                            newArray.SetValue(((EnumValue)enumValues.GetValue(j)).GetValueToEncode(), j);
                        }
                        inputArguments[i] = newArray;
                    }
                }

                // Every element, including null and already converted values, is wrapped in a
                // Variant at the end of its iteration.
                inputArguments[i] = new Variant(inputArguments[i]);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Calls the method.
        /// </summary>
        /// <param name="inputArguments">The input arguments.</param>
        public void Call(IList<object> inputArguments = null)
        {
            // With no arguments given, the current Value of each stored input argument is used, in
            // order.
            if (inputArguments == null)
            {
                inputArguments = new List<object>();
                if (this._inputArguments != null)
                {
                    for (int i = 0; i < this._inputArguments.Count; i++)
                    {
                        inputArguments.Add(this._inputArguments[i].Value);
                    }
                }
            }
            
            IList<object> outputArguments = new List<object>();
            // Check if the client is connected.
            if (_method.Session.CurrentState == State.Disconnected)
            {
                // This check is outside the try, so the exception reaches the caller and the
                // result code, outputs and call time stay unchanged.
                throw new ServiceResultException(StatusCodes.BadInvalidState, "Cannot Call method while in the Disconnected state");
            }

            Utils.Trace((int)Utils.TraceMasks.ExternalSystem, "Method.Call - Call operation started for method {0}, MethodId: {1}.", _method.DisplayName, _method.MethodId);
            try
            {
                // Conversion runs inside the try, so a failed enum conversion ends as a Bad result
                // code rather than an exception.
                this.UpdateInputArgumentsForEnumerations(inputArguments);
                object[] inputArgs = inputArguments.ToArray();
                VariantCollection inputValues = new VariantCollection();
                if (inputArgs != null)
                {
                    for (int i = 0; i < inputArgs.Length; i++)
                    {
                        // After the conversion each element is already a Variant and is added as
                        // is.
                        inputValues.Add(inputArgs[i] is Variant ? (Variant)inputArgs[i] : new Variant(inputArgs[i]));
                    }
                }

                // A single request is sent, so results[0] below is its only result.
                CallMethodRequest methodToCall = new CallMethodRequest()
                {
                    ObjectId = this._method.ObjectId,
                    MethodId = this._method.MethodId,
                    InputArguments = inputValues
                };

                CallMethodRequestCollection methodsToCall = new CallMethodRequestCollection();
                methodsToCall.Add(methodToCall);

                global::Opc.Ua.CallMethodResultCollection results;
                global::Opc.Ua.DiagnosticInfoCollection diagnosticInfos;
                
                // Called with no request header; results and diagnostics come back as out
                // parameters.
                this._method.Session.CoreSession.Call(null, methodsToCall, out results, out diagnosticInfos);

                // Validate the response
                ClientBase.ValidateResponse(results, methodsToCall);
                // An exception from the call or these checks is caught below and becomes the
                // result code, and the per-input status codes then keep their previous list.
                ClientBase.ValidateDiagnosticInfos(diagnosticInfos, methodsToCall);

                // Only the raw values of the returned Variants are kept; they are matched to
                // output arguments by position further down.
                foreach (var item in results[0].OutputArguments)
                {
                    outputArguments.Add(item.Value);
                }

                this._inputArgumentsStatusCodes = new List<StatusCode>();
                foreach (var item in results[0].InputArgumentResults)
                {
                    this._inputArgumentsStatusCodes.Add(item);
                }

                // Save the result
                this._resultCode = results[0].StatusCode;
            }
            catch (ServiceResultException se)
            {
                Utils.Trace(se, "MethodDisplayItem.Call");
                // A service fault keeps its own status code; any other exception is recorded as
                // plain Bad.
                this._resultCode = se.StatusCode;
            }
            catch (Exception e)
            {
                Utils.Trace(e, "MethodDisplayItem.Call");
                this._resultCode = StatusCodes.Bad;
            }

            // Trace level follows the result: Uncertain logs as Information, Bad as Error, and
            // everything else as ExternalSystem.
            int traceMask = (int)Utils.TraceMasks.ExternalSystem;
            if (StatusCode.IsUncertain(_resultCode))
            {
                traceMask = (int)Utils.TraceMasks.Information;
            }
            else if (StatusCode.IsBad(_resultCode))
            {
                traceMask = (int)Utils.TraceMasks.Error;
            }

            Utils.Trace(traceMask, "Method.Call - Call of method {0} completed with result code {1}.", _method.DisplayName, _resultCode);

            // Copy the outputs
            this._lastCallTime = DateTime.Now;
            // The call time is stamped for every call that got past the connection check, whatever
            // its result. Outputs are copied only for a Good code; otherwise all are cleared to
            // null.
            if (StatusCode.IsGood(_resultCode))
            {
                if (_outputArguments != null)
                {
                    // Each stored output's current Value acts as a template for converting the
                    // server value at the same position; positions the server did not return are
                    // set to null.
                    for (int i = 0; i < _outputArguments.Count; i++)
                    {
                        if (i < outputArguments.Count)
                        {
                            // An EnumValue is updated in place with the integer the server
                            // returned.
                            if (_outputArguments[i].Value is EnumValue)
                            {
                                ((EnumValue)_outputArguments[i].Value).Value = System.Convert.ToInt32(outputArguments[i]);
                            }                            
                            else if (_outputArguments[i].Value is EnumValue[] && outputArguments[i] is Array)
                            {
                                var temp = outputArguments[i] as Array;
                                // A fresh EnumValue array sized to the returned array is built
                                // from the data type, and each element gets the returned integer;
                                // e.g. returned {1, 4} gives two EnumValues with Value 1 and 4.
                                var enumArray = _method.Session.GetDefaultValueForDatatype(_outputArguments[i].DataType, ValueRanks.OneDimension, temp.Length, null) as EnumValue[];
                                for (int j = 0; j < temp.Length; j++)
                                {
                                    enumArray[j].Value = System.Convert.ToInt32(temp.GetValue(j));
                                }
                                _outputArguments[i].Value = enumArray;
                            }                            
                            else if (_outputArguments[i].Value is Enum)
                            {
                                // A plain enum is parsed from the returned value's text, which
                                // accepts both a numeric string and a member name.
                                _outputArguments[i].Value = Enum.Parse(_outputArguments[i].Value.GetType(), outputArguments[i].ToString());
                            }
                            else if (_outputArguments[i].Value is Array && _outputArguments[i].Value.GetType().GetElementType().IsEnum && outputArguments[i] is Array)
                            {
                                var temp = outputArguments[i] as Array; // updated values from server
                                var elementType = _outputArguments[i].Value.GetType().GetElementType();
                                // For enum arrays a new array of the returned length comes from
                                // the data type default, then each element is parsed the same way.
                                Array enumValues = _method.Session.GetDefaultValueForDatatype(_outputArguments[i].DataType, ValueRanks.OneDimension, temp.Length, null) as Array;
                                for (int j = 0; j < temp.Length; j++)
                                {
                                    enumValues.SetValue(Enum.Parse(elementType, temp.GetValue(j).ToString()), j);
                                }
                                _outputArguments[i].Value = enumValues;
                            }
                            else
                            {
                                // Any other type takes the returned value unchanged.
                                _outputArguments[i].Value = outputArguments[i];
                            }                            
                        }
                        else
                        {
                            _outputArguments[i].Value = null;
                        }
                    }
                }
            }
            else
            {
                // A not-good result leaves no output values, so values from an earlier call are
                // not shown.
                if (this._outputArguments != null)
                {
                    for (int i = 0; i < this._outputArguments.Count; i++)
                    {
                        this._outputArguments[i].Value = null;
                    }
                }
            }

            // Only ResultCode and LastCallTime are announced; InputArgumentsStatusCodes and
            // OutputArguments raise no notification here.
            this.OnPropertyChanged("ResultCode");
            this.OnPropertyChanged("LastCallTime");
        }
        #endregion
        #region IDataErrorInfo Members

        /// <summary>
        /// Joins the three column messages; with no errors this is an empty string.
        /// </summary>
        public string Error { get { return this["MethodId"] + this["ObjectId"] + this["ResultCode"]; } }

        public string this[string columnName]
        {
            get
            {
                // Gives a prefixed message for a failed MethodId or ObjectId parse, and for a
                // not-good ResultCode as last computed by the ResultCode getter; Uncertain codes
                // get the applicable prefix, others the non-applicable one. Any other column name
                // gives an empty string.
                if (columnName == "MethodId")
                {
                    if (_errorStringMethodId != string.Empty)
                    {
                        return Calrito.Opc.Client.ControlLibrary.Validation.ValidationResultPrefixes.InvalidNonAplicablePrefix + _errorStringMethodId;
                    }
                }
                else if(columnName == "ObjectId")
                {
                    if (_errorStringObjectId != string.Empty)
                    {
                        return Calrito.Opc.Client.ControlLibrary.Validation.ValidationResultPrefixes.InvalidNonAplicablePrefix + _errorStringObjectId;
                    }
                }
                else if (columnName == "ResultCode")
                {
                    if (_errorStringResultCode != string.Empty)
                    {
                        if (StatusCode.IsUncertain(_resultCode))
                        {
                            return Calrito.Opc.Client.ControlLibrary.Validation.ValidationResultPrefixes.InvalidApplicablePrefix + _errorStringResultCode;
                        }
                        else
                        {
                            return Calrito.Opc.Client.ControlLibrary.Validation.ValidationResultPrefixes.InvalidNonAplicablePrefix + _errorStringResultCode;
                        }
                    }
                }

                return string.Empty;
            }
        }

        #endregion
    }
}
