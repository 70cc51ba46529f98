/*
 * Builds display rows (NodeDisplayValue) for the attributes of one node held in a
 * PropertiesModelBase, and writes edits made on those rows back into that model. Each Create
 * method reads the model and returns a row, sometimes with part rows beneath it. For editable
 * attributes it also attaches a PropertyChanged handler. Methods for attributes of one node kind
 * cast the model and return null when it is another kind. For composite values such as Browse
 * Name, Display Name and the data type's Node Id, the handlers keep the parent text and its part
 * rows in step, detaching handlers around their own writes to stop re-entry. Part-row handlers
 * reach their parent through fields set by the Create methods, so the Create call must come before
 * edits on its rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;

using Opc.Ua;

using Calrito.Opc.Client.Model.PropertyView;
using Calrito.Opc.Client.Properties.ComponentModel;

namespace Calrito.Opc.Client.Properties.Data
{
    #region PropertiesPropertyCreator

    /// <summary>
    /// Class <see cref="PropertiesPropertyCreator"/> defines an object that creates NodeDisplayValue's for a propertiesModelBase.  
    /// </summary>
    internal class PropertiesPropertyCreator
    {
        //fields
        #region Fields

        /// <summary>
        /// Property name field 
        /// </summary>
        public const string NodeId = "Node Id";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string NamespaceIndex = "Namespace Index";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string IdType = "IdType";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string Identifier = "Identifier";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string NodeClass = "Node Class";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string BrowseName = "Browse Name";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string DisplayName = "Display Name";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string Locale = "Locale";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string Text = "Text";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string WriteMask = "Write Mask";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string UserWriteMask = "User Write Mask";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string RolePermissions = "Role Permissions";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string UserRolePermissions = "User Role Permissions"; 
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string AccessRestrictions = "Access Restrictions";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string Description = "Description";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string Name = "Name";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string EventNotifier = "Event Notifier";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string Executable = "Executable";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string UserExecutable = "User Executable";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string ArrayDimensions = "Array Dimensions";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string Historizing = "Historizing";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string MinimumSamplingInterval = "Minimum Sampling";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string AccessLevel = "Access Level";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string UserAccessLevel = "User Access Level";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string DataType = "Data Type";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string ValueRank = "Value Rank";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string IsAbstract = "Is Abstract";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string DataTypeDefinition = "Data Type Definition";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string Symmetric = "Symmetric";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string InverseName = "Inverse Name";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string ContainsNoLoops = "Contains No Loops";
        /// <summary>
        /// Property name field 
        /// </summary>
        public const string Value = "Value";

        /// <summary>
        /// The model that every Create method reads and every handler writes. It is set once in the
        /// constructor and never replaced, so all rows built by one instance edit the same model.
        /// </summary>
        private readonly PropertiesModelBase _propertiesModelBase = null;
        /// <summary>
        /// This field and the ones below keep the parent row most recently built by the matching
        /// Create method. Part-row handlers split and rewrite that parent's text, so calling a
        /// Create method again redirects edits on older part rows to the newer parent.
        /// </summary>
        private NodeDisplayValue _nodeIdDataType = null;
        /// <summary>
        /// Parent of the Node Id rows, read and rewritten by NodeIdPropertyChanged when a namespace
        /// or identifier part changes.
        /// </summary>
        private NodeDisplayValue _nodeId = null;
        private NodeDisplayValue _description = null;
        private NodeDisplayValue _displayName = null;
        private NodeDisplayValue _browseName = null;
        /// <summary>
        /// Top Data Type row from CreateDataType; its Node Id child is kept separately in
        /// _nodeIdDataType.
        /// </summary>
        private NodeDisplayValue _dataType = null;
        /// <summary>
        /// Set only when the model is a ReferenceTypePropertiesModel whose InverseName is not null,
        /// because CreateInverseName returns early otherwise.
        /// </summary>
        private NodeDisplayValue _inverseName = null;
        /// <summary>
        /// The Array Dimensions row on which ArrayDimensionsPropertyChanged detaches and reattaches
        /// itself.
        /// </summary>
        private NodeDisplayValue _arrayDimensions = null;
        #endregion

        // Constructors
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the class <see cref="PropertiesPropertyCreator"/>.
        /// </summary>
        public PropertiesPropertyCreator(PropertiesModelBase propertiesModelBase)
        {
            // There is no null check, so a null model makes the first Create call throw when it
            // reads a property.
            this._propertiesModelBase = propertiesModelBase;
        }
        #endregion

        // methods
        #region CommonProperties

        #region NodeId

        /// <summary>
        /// Creates the nodeId node.
        /// </summary>
        /// <returns>the created NodeDisplayValue of nodeId</returns>
        public NodeDisplayValue CreateNodeId()
        {
            // The parent shows the whole id through NodeIdToString, so a namespace 0 id gets an
            // explicit ns=0; prefix. The three part rows below hold the same id split into its
            // pieces.
            _nodeId = new NodeDisplayValue(true)
            {
                Name = NodeId,
                Value = NodeIdToString(_propertiesModelBase.NodeId)
            };
            // Namespace index as decimal text, e.g. 2 for an id in namespace 2.
            NodeDisplayValue nsIndex = new NodeDisplayValue(true)
            {
                Name = NamespaceIndex,
                Value = _propertiesModelBase.NodeId.NamespaceIndex.ToString()
            };
           // The identifier text comes from the identifier object's own ToString, which for a
           // numeric id is the bare number, e.g. 85 from ns=0;i=85.
           NodeDisplayValue idValue = new NodeDisplayValue(true)
            {
                Name = Identifier,
                Value = _propertiesModelBase.NodeId.Identifier.ToString()
            };
            // Children go in the order namespace, IdType, identifier. NodeIdPropertyChanged finds
            // them by Name, so the order matters only for display. No handler is attached to any
            // of these rows here.
            _nodeId.Children.Add(nsIndex);
            _nodeId.Children.Add(new NodeDisplayValue(true)
            {
                Name = IdType,
                Value =  _propertiesModelBase.NodeId.IdType.ToString()
            });
            _nodeId.Children.Add(idValue);
            // The same parent is also held in _nodeId, which the namespace and identifier branches
            // of NodeIdPropertyChanged rewrite.
            return _nodeId;
        }

        /// <summary>
        /// On NodeId property changed event . Changes the node id on trigered events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NodeIdPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes are acted on; changes to any other property pass through
            // untouched. The string constant Value serves both as a row label and as the property
            // name compared here.
            if (e.PropertyName == Value)
            {
                // The cast throws InvalidCastException for a sender of another type, so this
                // handler may only be attached to NodeDisplayValue rows.
                NodeDisplayValue nodeIdPropertyView = (NodeDisplayValue)sender;
                // Whole-id edit. The new text is parsed once and its namespace, id type and
                // identifier are pushed into the part rows found by Name, skipping any that are
                // missing. Text that NodeId.Parse cannot read ends the handler with an exception
                // before any row or the model changes.
                if (nodeIdPropertyView.Name == NodeId)
                {
                    var nodeId = global::Opc.Ua.NodeId.Parse((string)nodeIdPropertyView.Value);
                    var nodeIdns = nodeIdPropertyView.Children.FirstOrDefault(x => x.Name == NamespaceIndex);
                    if (nodeIdns != null)
                    {
                        nodeIdns.Value = nodeId.NamespaceIndex.ToString();
                    }
                    var nodeIdIdType = nodeIdPropertyView.Children.FirstOrDefault(x => x.Name == IdType);
                    if (nodeIdIdType != null)
                    {
                        nodeIdIdType.Value = nodeId.IdType.ToString();
                    }
                    var nodeIdIdentifier = nodeIdPropertyView.Children.FirstOrDefault(x => x.Name == Identifier);
                    if (nodeIdIdentifier != null)
                    {
                        nodeIdIdentifier.Value = nodeId.Identifier.ToString();
                    }
                    // The model takes the parsed id, not the row text, so it holds the library's
                    // form even when the text used an ns=0; prefix.
                    _propertiesModelBase.NodeId = nodeId;
                }
                // Namespace edit. The parent is rewritten with this handler detached, so the write
                // does not re-enter the whole-id branch above. The finally block reattaches it
                // even when parsing fails.
                if (nodeIdPropertyView.Name == NamespaceIndex)
                {
                    try
                    {
                        _nodeId.PropertyChanged -= this.NodeIdPropertyChanged;
                        // Keeps the identifier from the parent's current text and swaps in the new
                        // index, e.g. parent ns=2;s=Pump with index 3 gives ns=3;s=Pump.
                        // ushort.Parse throws for text that is not a whole number from 0 to 65535.
                        var nodeId = new global::Opc.Ua.NodeId(global::Opc.Ua.NodeId.Parse((string)_nodeId.Value).Identifier, ushort.Parse(nodeIdPropertyView.Value));
                        // The parent now holds the library's ToString text rather than
                        // NodeIdToString output, so a result in namespace 0 shows without the
                        // ns=0; prefix.
                        _nodeId.Value = nodeId.ToString();
                        _propertiesModelBase.NodeId = nodeId;
                    }
                    finally
                    {
                        _nodeId.PropertyChanged += this.NodeIdPropertyChanged;
                    }
                }
                // Identifier edit. The id type stays as parsed from the parent, and only the
                // identifier value is replaced after converting it to the .NET type that matches
                // that id type.
                if (nodeIdPropertyView.Name == Identifier)
                {
                    try
                    {
                        _nodeId.PropertyChanged -= this.NodeIdPropertyChanged;
                        // The current parent text decides which converter is used, so an
                        // identifier edit cannot change the id type; e.g. parent ns=2;i=5 with
                        // identifier 42 gives ns=2;i=42.
                        var id = global::Opc.Ua.NodeId.Parse((string)_nodeId.Value);
                        switch (id.IdType)
                        {
                            case global::Opc.Ua.IdType.Numeric:
                                // ConvertFromInvariantString parses the text with the invariant
                                // culture into a uint. Text that is not a number in the uint range
                                // throws, and the finally block still reattaches the handler.
                                _nodeId.Value = new global::Opc.Ua.NodeId(TypeDescriptor.GetConverter(typeof(uint)).ConvertFromInvariantString(nodeIdPropertyView.Value), id.NamespaceIndex).ToString();
                                break;
                            case global::Opc.Ua.IdType.String:
                                _nodeId.Value = new global::Opc.Ua.NodeId(TypeDescriptor.GetConverter(typeof(string)).ConvertFromInvariantString(nodeIdPropertyView.Value), id.NamespaceIndex).ToString();
                                break;
                            case global::Opc.Ua.IdType.Guid:
                                _nodeId.Value = new global::Opc.Ua.NodeId(TypeDescriptor.GetConverter(typeof(Guid)).ConvertFromInvariantString(nodeIdPropertyView.Value), id.NamespaceIndex).ToString();
                                break;
                            case global::Opc.Ua.IdType.Opaque:
                                _nodeId.Value = new global::Opc.Ua.NodeId(TypeDescriptor.GetConverter(typeof(byte[])).ConvertFromInvariantString(nodeIdPropertyView.Value), id.NamespaceIndex).ToString();
                                break;
                        }
                        // The model is re-parsed from the parent text just written, so it matches
                        // what the row shows.
                        _propertiesModelBase.NodeId = global::Opc.Ua.NodeId.Parse(_nodeId.Value);
                    }
                    finally
                    {
                        _nodeId.PropertyChanged += this.NodeIdPropertyChanged;
                    }
                }
            }
        }

        #endregion

        #region Node Class
        /// <summary>
        /// Creates the node class.
        /// </summary>
        /// <returns> the created object of node class</returns>
        public NodeDisplayValue CreateNodeClass()
        {
            // No handler is attached, so an edit to this row never reaches the model.
            NodeDisplayValue nodeClass = new NodeDisplayValue(true)
            {
                Name = NodeClass,
                Value = _propertiesModelBase.NodeClass.ToString()
            };
            return nodeClass;
        }

        #endregion

        #region BrowseName
        /// <summary>
        /// Creates the browse name.
        /// </summary>
        /// <returns>the node display value that represents display </returns>
        public NodeDisplayValue CreateBrowseName()
        {
            // The parent text is the QualifiedName's own ToString. The handler below splits it on
            // ':' and acts only when there are exactly two parts, so it expects index:name form
            // such as 2:Pump. The handler is attached before the part rows exist.
            _browseName = new NodeDisplayValue(false) { Name = BrowseName, Value = _propertiesModelBase.BrowseName.ToString() };
            _browseName.PropertyChanged += BrowseNamePropertyChanged;

            // All three rows share BrowseNamePropertyChanged, which tells them apart by Name; a
            // row whose Name differs from these constants would have its edits ignored.
            NodeDisplayValue nsIndex = new NodeDisplayValue(false) { Name = NamespaceIndex, Value = _propertiesModelBase.BrowseName.NamespaceIndex.ToString() };
            nsIndex.PropertyChanged += BrowseNamePropertyChanged;
            NodeDisplayValue name = new NodeDisplayValue(false) { Name = Name, Value = _propertiesModelBase.BrowseName.Name };
            name.PropertyChanged += BrowseNamePropertyChanged;
            // The part rows hang under the parent returned here, which is also reachable through
            // _browseName; the part-row branches of the handler read the parent's text from there.
            _browseName.Children.Add(nsIndex);
            _browseName.Children.Add(name);

            return _browseName;
        }

        /// <summary>
        /// On BroweNameProperty changed event .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BrowseNamePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Value)
            {
                NodeDisplayValue browseNamePropertyView = (NodeDisplayValue)sender;
                // Whole-name edit, e.g. 3:Valve splits into index 3 and name Valve. Both part rows
                // are updated with their handlers detached, so their own branches do not rewrite
                // the parent in the middle of the update.
                if (browseNamePropertyView.Name == BrowseName)
                {
                    // StringSplitOptions.None keeps empty parts, so ':Valve' gives two parts with
                    // an empty index, which ushort.Parse below rejects with a FormatException.
                    var result = browseNamePropertyView.Value.Split(new string[] { ":" }, StringSplitOptions.None);
                    if (result.Length == 2)
                    {
                        var nsidx = browseNamePropertyView.Children.FirstOrDefault(x => x.Name == NamespaceIndex);
                        NodeDisplayValue name = browseNamePropertyView.Children.FirstOrDefault(x => x.Name == Name);
                        if (nsidx != null && name != null)
                        {
                            nsidx.PropertyChanged -= BrowseNamePropertyChanged;
                            name.PropertyChanged -= BrowseNamePropertyChanged;

                            nsidx.Value = result[0];
                            name.Value = result[1];
                            // The model is built from the part rows just set, so the part texts
                            // and the model agree. The index must parse as a ushort.
                            this._propertiesModelBase.BrowseName = new QualifiedName(name.Value, ushort.Parse(nsidx.Value));

                            nsidx.PropertyChanged += BrowseNamePropertyChanged;
                            name.PropertyChanged += BrowseNamePropertyChanged;
                        }
                    }
                    else
                    {
                        // Any text without exactly one colon, such as Valve alone, is replaced by
                        // the model's current browse name. This write raises the event again on
                        // the same row.
                        browseNamePropertyView.Value = this._propertiesModelBase.BrowseName.ToString();
                    }
                }
                // Index edit. The name part is taken from the parent text, e.g. parent 2:Pump with
                // index 4 gives 4:Pump. Writing _browseName.Value runs the whole-name branch,
                // which re-sets both part rows and the model; the assignment after that sets the
                // model once more to the same value.
                if (browseNamePropertyView.Name == NamespaceIndex)
                {
                    var result = _browseName.Value.Split(new string[] { ":" }, StringSplitOptions.None);
                    if (result.Length == 2)
                    {
                        var browseName = new QualifiedName(result[1], ushort.Parse(browseNamePropertyView.Value));
                        this._browseName.Value = browseName.ToString();
                        this._propertiesModelBase.BrowseName = browseName;
                    }
                }
                // Name edit. The index comes from the parent text and must parse as a ushort, e.g.
                // parent 2:Pump with name Valve gives 2:Valve. If the parent text does not split
                // into two parts, nothing changes.
                if (browseNamePropertyView.Name == Name)
                {
                    var result = _browseName.Value.Split(new string[] { ":" }, StringSplitOptions.None);
                    if (result.Length == 2)
                    {
                        var browseName = new QualifiedName(browseNamePropertyView.Value, ushort.Parse(result[0]));
                        this._browseName.Value = browseName.ToString();
                        this._propertiesModelBase.BrowseName = browseName;
                    }
                }
            }
        }
        #endregion

        #region DisplayName
        /// <summary>
        /// Creates the display name.
        /// </summary>
        /// <returns>the node display value that represents display name</returns>
        public NodeDisplayValue CreateDisplayName()
        {
            // The handler is attached before Value is assigned, so the assignment below can
            // already reach DisplayNamePropertyChanged. At that point no part rows exist, so for
            // two-part text the child lookups find nothing and the model is not touched.
            _displayName = new NodeDisplayValue(false) { Name = DisplayName};
            _displayName.PropertyChanged += DisplayNamePropertyChanged;
            // A null or empty locale or text is shown as two quote characters, so the parent
            // always has a visible part on each side of the colon; e.g. no locale with text Pump
            // gives "":Pump.
            string locale = string.IsNullOrEmpty(_propertiesModelBase.DisplayName.Locale) ? "\"\"" : _propertiesModelBase.DisplayName.Locale;
            string text = string.IsNullOrEmpty(_propertiesModelBase.DisplayName.Text) ? "\"\"" : _propertiesModelBase.DisplayName.Text;

            // The parent joins locale and text with ':', e.g. en:Pump. A colon inside either part
            // leaves the handler with more than two parts to split.
            _displayName.Value = String.Format("{0}:{1}", locale, text);
            // The part rows hold the raw locale and text, possibly null or empty, not the quoted
            // placeholder.
            NodeDisplayValue localeNode = new NodeDisplayValue(false) { Name = Locale, Value = _propertiesModelBase.DisplayName.Locale };
            NodeDisplayValue textNode = new NodeDisplayValue(false) { Name = Text, Value = _propertiesModelBase.DisplayName.Text };
            localeNode.PropertyChanged += DisplayNamePropertyChanged;
            textNode.PropertyChanged += DisplayNamePropertyChanged;
            _displayName.Children.Add(localeNode);
            _displayName.Children.Add(textNode);
            return _displayName;
        }

        /// <summary>
        /// On DisplayName property changed event .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DisplayNamePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Value)
            {
                NodeDisplayValue localeAndTextPropertyView = (NodeDisplayValue)sender;

                // Whole-value edit; a null Value is ignored. Two-part text is copied into the part
                // rows with their handlers detached. The model then gets a new LocalizedText whose
                // locale is null when the locale part is empty.
                if (localeAndTextPropertyView.Name == DisplayName && localeAndTextPropertyView.Value != null)
                {
                    var result = localeAndTextPropertyView.Value.Split(new string[] { ":" }, StringSplitOptions.None);
                    if (result.Length == 2)
                    {
                        var localeNode = localeAndTextPropertyView.Children.FirstOrDefault(x => x.Name == Locale);
                        var textNode = localeAndTextPropertyView.Children.FirstOrDefault(x => x.Name == Text);
                        if (localeNode != null && textNode != null)
                        {
                            localeNode.PropertyChanged -= DisplayNamePropertyChanged;
                            textNode.PropertyChanged -= DisplayNamePropertyChanged;

                            // Replace with null removes every double quote, so the placeholder ""
                            // becomes an empty string, and a quote typed inside the text is
                            // dropped too; e.g. "":Pump gives an empty locale and text Pump.
                            localeNode.Value = result[0].Replace("\"", null);
                            textNode.Value = result[1].Replace("\"", null);
                            // An empty locale is stored as null rather than as an empty string.
                            this._propertiesModelBase.DisplayName = new global::Opc.Ua.LocalizedText(string.IsNullOrEmpty(localeNode.Value) ? null : localeNode.Value, textNode.Value);

                            localeNode.PropertyChanged += DisplayNamePropertyChanged;
                            textNode.PropertyChanged += DisplayNamePropertyChanged;
                        }
                    }
                    else
                    {
                        // Text that does not split into exactly two parts, e.g. en:Pump:A, is
                        // replaced by the model's current display name in the same placeholder
                        // format. The write raises this handler again with that text.
                        string locale = string.IsNullOrEmpty(_propertiesModelBase.DisplayName.Locale) ? "\"\"" : _propertiesModelBase.DisplayName.Locale;
                        string text = string.IsNullOrEmpty(_propertiesModelBase.DisplayName.Text) ? "\"\"" : _propertiesModelBase.DisplayName.Text;
                        localeAndTextPropertyView.Value = String.Format("{0}:{1}", locale, text);
                    }
                }
                // Locale edit. The text part is taken from the current parent text, e.g. parent
                // en:Pump with locale de gives de:Pump, while an emptied locale gives "":Pump.
                if (localeAndTextPropertyView.Name == Locale)
                {
                    var result = _displayName.Value.Split(new string[] { ":" }, StringSplitOptions.None);
                    if (result.Length == 2)
                    {
                        this._displayName.Value = string.Format("{0}:{1}", string.IsNullOrEmpty(localeAndTextPropertyView.Value) ? "\"\"" : localeAndTextPropertyView.Value, result[1]);
                        // Writing the parent value above raises the parent's event first, which
                        // rewrites both children and the model; this line then sets the model
                        // again from the same parts, the text without the placeholder's quotes.
                        this._propertiesModelBase.DisplayName = new global::Opc.Ua.LocalizedText(string.IsNullOrEmpty(localeAndTextPropertyView.Value) ? null : localeAndTextPropertyView.Value, result[1].Replace("\"", null));
                    }
                }
                // Text edit. The locale part comes from the parent text and is kept as written. A
                // placeholder locale, which is empty after quote removal, becomes null in the
                // model.
                if (localeAndTextPropertyView.Name == Text)
                {
                    var result = _displayName.Value.Split(new string[] { ":" }, StringSplitOptions.None);
                    if (result.Length == 2)
                    {
                        // An empty text is shown as the placeholder in the parent, e.g. locale en
                        // with empty text gives en:"". The model assignment below still passes the
                        // row's own text rather than the placeholder.
                        this._displayName.Value = String.Format("{0}:{1}", result[0], string.IsNullOrEmpty(localeAndTextPropertyView.Value) ? "\"\"" : localeAndTextPropertyView.Value);
                        this._propertiesModelBase.DisplayName = new global::Opc.Ua.LocalizedText(string.IsNullOrEmpty(result[0].Replace("\"", null)) ? null : result[0], localeAndTextPropertyView.Value);
                    }
                }
            }
        }
        #endregion

        #region Description
        /// <summary>
        /// Creates the description.
        /// </summary>
        /// <returns>the node display value that represents description</returns>
        public NodeDisplayValue CreateDescription()
        {
            // Same layout as CreateDisplayName, but for the model's Description. The parent shows
            // locale:text with "" for a missing part, and the handler is attached before Value is
            // set.
            _description = new NodeDisplayValue(false) { Name = Description };
            _description.PropertyChanged += DescriptionPropertyChanged;
            string locale = string.IsNullOrEmpty(_propertiesModelBase.Description.Locale) ? "\"\"" : _propertiesModelBase.Description.Locale;
            string text = string.IsNullOrEmpty(_propertiesModelBase.Description.Text) ? "\"\"" : _propertiesModelBase.Description.Text;
            // For example, locale en with text Main pump gives en:Main pump; no locale gives
            // "":Main pump.
            _description.Value = String.Format("{0}:{1}", locale, text);
            // The part rows start with the raw locale and text, which may be null.
            NodeDisplayValue localeNode = new NodeDisplayValue(false) { Name = Locale, Value = _propertiesModelBase.Description.Locale };
            NodeDisplayValue textNode = new NodeDisplayValue(false) { Name = Text, Value = _propertiesModelBase.Description.Text };
            localeNode.PropertyChanged += DescriptionPropertyChanged;
            textNode.PropertyChanged += DescriptionPropertyChanged;
            _description.Children.Add(localeNode);
            _description.Children.Add(textNode);
            return _description;
        }

        /// <summary>
        /// On Description property changed event .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DescriptionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Value)
            {
                NodeDisplayValue localeAndTextPropertyView = (NodeDisplayValue)sender;

                // Whole-description edit, handled as for the display name. The text must split
                // into exactly two parts on ':', and a null Value is ignored.
                if (localeAndTextPropertyView.Name == Description && localeAndTextPropertyView.Value != null)
                {
                    var result = localeAndTextPropertyView.Value.Split(new string[] { ":" }, StringSplitOptions.None);
                    if (result.Length == 2)
                    {
                        var localeNode = localeAndTextPropertyView.Children.FirstOrDefault(x => x.Name == Locale);
                        var textNode = localeAndTextPropertyView.Children.FirstOrDefault(x => x.Name == Text);
                        if (localeNode != null && textNode != null)
                        {
                            localeNode.PropertyChanged -= DescriptionPropertyChanged;
                            textNode.PropertyChanged -= DescriptionPropertyChanged;
                            // Quotes are stripped from both parts, so a placeholder side becomes
                            // empty. The part handlers are detached while these values are set, so
                            // their branches do not rebuild _description mid-update.
                            localeNode.Value = result[0].Replace("\"", null);
                            textNode.Value = result[1].Replace("\"", null);
                            // An empty locale is stored as null.
                            this._propertiesModelBase.Description = new global::Opc.Ua.LocalizedText(string.IsNullOrEmpty(localeNode.Value) ? null : localeNode.Value, textNode.Value);
                            localeNode.PropertyChanged += DescriptionPropertyChanged;
                            textNode.PropertyChanged += DescriptionPropertyChanged;
                        }
                    }
                    else
                    {
                        // Other text, such as a description containing a second colon, is replaced
                        // by the model's current description. The write raises this handler again
                        // on the same row.
                        string locale = string.IsNullOrEmpty(_propertiesModelBase.Description.Locale) ? "\"\"" : _propertiesModelBase.Description.Locale;
                        string text = string.IsNullOrEmpty(_propertiesModelBase.Description.Text) ? "\"\"" : _propertiesModelBase.Description.Text;
                        localeAndTextPropertyView.Value = String.Format("{0}:{1}", locale, text);
                    }
                }
                // Locale edit. Rebuilds _description from the new locale and its current text
                // part. Writing the parent first triggers the whole-description branch, and then
                // the model is set again from the same parts.
                if (localeAndTextPropertyView.Name == Locale)
                {
                    var result = _description.Value.Split(new string[] { ":" }, StringSplitOptions.None);
                    if (result.Length == 2)
                    {
                        this._description.Value = string.Format("{0}:{1}", string.IsNullOrEmpty(localeAndTextPropertyView.Value) ? "\"\"" : localeAndTextPropertyView.Value, result[1]);
                        this._propertiesModelBase.Description = new global::Opc.Ua.LocalizedText(string.IsNullOrEmpty(localeAndTextPropertyView.Value) ? null : localeAndTextPropertyView.Value, result[1].Replace("\"", null));
                    }
                }
                // Text edit. Keeps the current locale part, e.g. parent en:Old with text New gives
                // en:New, and an empty text shows as en:"".
                if (localeAndTextPropertyView.Name == Text)
                {
                    var result = _description.Value.Split(new string[] { ":" }, StringSplitOptions.None);
                    if (result.Length == 2)
                    {
                        this._description.Value = String.Format("{0}:{1}", result[0], string.IsNullOrEmpty(localeAndTextPropertyView.Value) ? "\"\"" : localeAndTextPropertyView.Value);
                        this._propertiesModelBase.Description = new global::Opc.Ua.LocalizedText(string.IsNullOrEmpty(result[0].Replace("\"", null)) ? null : result[0], localeAndTextPropertyView.Value);
                    }
                }
            }
        }
        #endregion

        #region WriteMask
        /// <summary>
        /// Creates the write mask.
        /// </summary>
        /// <returns>the write mask</returns>
        public NodeDisplayValue CreateWriteMask()
        {
            // AttributeWriteMask is a flags enum, so the row shows flag names joined by commas, or
            // the plain number when the bits match no combination of names. The handler parses the
            // same forms back.
            NodeDisplayValue writeMask = new NodeDisplayValue(true)
            {
                Name = WriteMask,
                Value = ((AttributeWriteMask)_propertiesModelBase.WriteMask).ToString()
            };
            // The handler is attached after Value is set, so building the row does not write to
            // the model.
            writeMask.PropertyChanged += WriteMaskPropertyChanged;
            return writeMask;
        }

        /// <summary>
        /// On WriteMask property changed event .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteMaskPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Value)
            {
                NodeDisplayValue writeMaskPropertyView = (NodeDisplayValue)sender;
                // Empty or null text is ignored, leaving the model's write mask as it was.
                if (string.IsNullOrEmpty(writeMaskPropertyView.Value))
                {
                    return;
                }
                // Enum.Parse accepts names joined by commas or a number, e.g. DisplayName,
                // Description; an unknown name throws ArgumentException. The cast to uint stores
                // the combined bits.
                _propertiesModelBase.WriteMask = (uint)(AttributeWriteMask)Enum.Parse(typeof(AttributeWriteMask), writeMaskPropertyView.Value);
            }
        }

        #endregion

        #region UserWriteMask
        /// <summary>
        /// Creates the user write mask.
        /// </summary>
        /// <returns>the user write mask</returns>
        public NodeDisplayValue CreateUserWriteMask()
        {
            // Formatted like the write mask, but with no handler attached, so an edit never
            // reaches the model.
            NodeDisplayValue userWriteMask = new NodeDisplayValue(true)
            {
                Name = UserWriteMask,
                Value = ((AttributeWriteMask)_propertiesModelBase.UserWriteMask).ToString()
            };

            return userWriteMask;
        }
        #endregion

        #region BadStatusCode
        /// <summary>
        /// Creates a Node for Bad <see cref="StatusCode"/>.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public NodeDisplayValue CreateNodeForBadStatusCode(string name, StatusCode statusCode)
        {
            // The row's name comes from the caller and its Value is the status code's text. No
            // handler is attached.
            NodeDisplayValue response = new NodeDisplayValue(true)
            {
                Name = name,
                Value = statusCode.ToString()
            };
            // The content object is created around the row itself, replacing any content set
            // before.
            response.ValueContent = new BadStatusCodeLabelValue(response);
            return response;
        }
        #endregion

        #region RolePermissions
        /// <summary>
        /// Creates the role permission node for edit <see cref="LabelValue"/>.
        /// </summary>
        /// <param name="parentObject"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public NodeDisplayValue CreateRolePermissions(PropertiesModelBase parentObject, String name)
        {
            // Reflection looks up a public property named RolePermissions on the runtime type. If
            // none exists, propertyInfo is null and reading CanWrite below throws.
            PropertyInfo propertyInfo = (parentObject).GetType().GetProperty("RolePermissions");
            // The cast throws InvalidCastException unless the value is a
            // RolePermissionTypeCollection or null.
            RolePermissionTypeCollection value = (RolePermissionTypeCollection)parentObject.RolePermissions;
            // This intermediate row carries only the name and is handed to the factory together
            // with the model and its property.
            NodeDisplayValue rolePermissionsNode = new NodeDisplayValue(false)
            {
                Name = name
            };
            
            // The count is read through a cast to List, so the collection must derive from List of
            // RolePermissionType; a null collection counts as none.
            NodeDisplayValue response = NodeDisplayValueModel.CreateValueNodeDisplayValue(value, rolePermissionsNode, name, String.Format("RolePermissionType[{0}]", parentObject.RolePermissions == null ? 0 : ((List<RolePermissionType>)parentObject.RolePermissions).Count), false, !propertyInfo.CanWrite, false,
                                                                                                                            parentObject,
                                                                                                                           propertyInfo,
                                                                                                                           null,
                                                                                                                           null,
                                                                                                                           0,
                                                                                                                           null,
                                                                                                                           DataTypeIds.RolePermissionType,
                                                                                                                           null);
            // After the factory call, the content is replaced with a LabelValue over the returned
            // row and IsReadOnly is set to false, whatever the factory derived from CanWrite.
            response.ValueContent = new LabelValue(response);
            response.IsReadOnly = false;

            return response;
        }
        #endregion

        #region UserRolePermissions
        /// <summary>
        /// Initialize the UserRolePermissions.
        /// </summary>
        /// <param name="parentObject"></param>
        /// <param name="name"></param>
        public NodeDisplayValue CreateUserRolePermissions(PropertiesModelBase parentObject, string name)
        {
            // The parent text counts the entries, e.g. two entries give RolePermissionType[2]. A
            // null collection gives RolePermissionType[0] and no children. The count comes through
            // a cast to List of RolePermissionType.
            NodeDisplayValue nodeDisplayValue = new NodeDisplayValue(true)
            {
                Name = name,
                Value = String.Format("RolePermissionType[{0}]", parentObject.UserRolePermissions == null ? 0 : ((List<RolePermissionType>)parentObject.UserRolePermissions).Count)
            };
            // The parent is expanded, and each entry row below is named by its position, e.g. [0]
            // and [1] for two entries.
            nodeDisplayValue.IsExpanded = true;
            int index = 0;
            if (parentObject.UserRolePermissions != null)
            {
                // Each entry row gets two children: Role Id, formatted by GetRoleIdString, and
                // Permissions.
                foreach (RolePermissionType permissions in parentObject.UserRolePermissions)
                {
                    NodeDisplayValue rolePermissionTypeNode = new NodeDisplayValue(true)
                    {
                        Name = String.Format("[{0}]", index++),
                        Value = "RolePermissionType"

                    };
                    nodeDisplayValue.Children.Add(rolePermissionTypeNode);
                    NodeDisplayValue roleNode = new NodeDisplayValue(true)
                    {
                        Name = "Role Id",
                        Value = GetRoleIdString(permissions.RoleId),
                    };
                    rolePermissionTypeNode.Children.Add(roleNode);
                    // The uint permission bits are cast to PermissionType and shown as that enum's
                    // text.
                    roleNode = new NodeDisplayValue(true)
                    {
                        Name = "Permissions",
                        Value = ((global::Opc.Ua.PermissionType)permissions.Permissions).ToString()
                    };
                    rolePermissionTypeNode.Children.Add(roleNode);
                }
            }
            return nodeDisplayValue;
        }

        /// <summary>
        /// Gets the string representation of RoleId.
        /// </summary>
        /// <param name="roleNodeId"></param>
        /// <returns></returns>
        private String GetRoleIdString(global::Opc.Ua.NodeId roleNodeId)
        {
            // Starts empty, so an unmatched id still yields a label, with an empty name part.
            String propertyName = "";
            // The identifier object is compared with the well-known role constants. Only an
            // identifier boxed as a uint with one of those values matches, and the namespace index
            // plays no part in the match.
            switch (roleNodeId.Identifier)
            {
                case global::Opc.Ua.Objects.WellKnownRole_Anonymous:
                    propertyName = "Anonymous";
                    break;
                case global::Opc.Ua.Objects.WellKnownRole_AuthenticatedUser:
                    propertyName = "AuthenticatedUser";
                    break;
                case global::Opc.Ua.Objects.WellKnownRole_ConfigureAdmin:
                    propertyName = "ConfigureAdmin";
                    break;
                case global::Opc.Ua.Objects.WellKnownRole_Engineer:
                    propertyName = "Engineer";
                    break;
                case global::Opc.Ua.Objects.WellKnownRole_Observer:
                    propertyName = "Observer";
                    break;
                case global::Opc.Ua.Objects.WellKnownRole_Operator:
                    propertyName = "Operator";
                    break;
                case global::Opc.Ua.Objects.WellKnownRole_SecurityAdmin:
                    propertyName = "SecurityAdmin";
                    break;
                case global::Opc.Ua.Objects.WellKnownRole_Supervisor:
                    propertyName = "Supervisor";
                    break;
            }
            // For namespace 0 the ns=0; prefix is added explicitly, so a matched role shows as its
            // name followed by the full id in parentheses; other namespaces use the library text.
            // An unmatched string id such as ns=2;s=Admin gives " (ns=2;s=Admin)" with a leading
            // space.
            if (roleNodeId.NamespaceIndex == 0)
            {
                return String.Format("{0} (ns=0;{1})", propertyName, roleNodeId);
            }
            else
            {
                return String.Format("{0} ({1})", propertyName, roleNodeId);
            }
        }
        #endregion

        #region Access Restrictions
        /// <summary>
        /// Creates the access restrictions.
        /// </summary>
        /// <returns></returns>
        public NodeDisplayValue CreateAccessRestrictions()
        {
            
            // The row shows the stored restriction bits as the number's text, e.g. 0. The handler
            // parses edits with Enum.Parse, which takes either such a number or
            // AccessRestrictionType names.
            NodeDisplayValue accessRestrictions = new NodeDisplayValue(false)
            {
                Name = AccessRestrictions,
                Value = _propertiesModelBase.AccessRestrictions.ToString()
            };
            // Attached after Value is set, so building the row does not write to the model.
            accessRestrictions.PropertyChanged += this.AccessRestrictionsPropertyChanged;
            return accessRestrictions;
        }
        #endregion

        #region CreateEventNotifier
        /// <summary>
        /// Creates the event notifier.
        /// </summary>
        /// <returns>The create event notifier.</returns>
        public NodeDisplayValue CreateEventNotifier()
        {
            // Only object models have an event notifier; any other model kind gets null and no
            // row.
            ObjectPropertiesModel objectPropertiesModel = this._propertiesModelBase as ObjectPropertiesModel;
            if (objectPropertiesModel != null)
            {
                // The byte is cast to EventNotifiersEnum and shown as that enum's text. No handler
                // is attached.
                NodeDisplayValue eventNotifier = new NodeDisplayValue(true)
                {
                    Name = PropertiesPropertyCreator.EventNotifier,
                    Value = ((EventNotifiersEnum)objectPropertiesModel.EventNotifier).ToString()
                };
                return eventNotifier;
            }
            return null;
        }

        /// <summary>
        /// Creates the executable.
        /// </summary>
        /// <returns>The create executable.</returns>
        public NodeDisplayValue CreateExecutable()
        {
            // Returns null unless the model is a MethodPropertiesModel, so callers must accept a
            // missing row.
            MethodPropertiesModel methodPropertiesModel = this._propertiesModelBase as MethodPropertiesModel;
            if (methodPropertiesModel != null)
            {
                // bool.ToString gives True or False, which bool.Parse in the handler reads back.
                NodeDisplayValue executable = new NodeDisplayValue(true)
                {
                    Name = PropertiesPropertyCreator.Executable,
                    Value = methodPropertiesModel.Executable.ToString()
                };
                executable.PropertyChanged += ExecutablePropertyChanged;
                return executable;
            }

            return null;
        }

        /// <summary>
        /// On Executable property changed event .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExecutablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Value)
            {
                NodeDisplayValue methodPropertyView = (NodeDisplayValue)sender;
                MethodPropertiesModel methodPropertiesModel = this._propertiesModelBase as MethodPropertiesModel;
                if (methodPropertiesModel != null)
                {
                    // bool.Parse ignores case and surrounding white space but throws
                    // FormatException for any other text, e.g. yes, leaving the model unchanged.
                    methodPropertiesModel.Executable = bool.Parse(methodPropertyView.Value);
                }
            }
        }

        /// <summary>
        /// Creates the abstract.
        /// </summary>
        /// <returns>The create abstract.</returns>
        public NodeDisplayValue CreateIsAbstract()
        {
            // Only type models carry IsAbstract; other kinds get null.
            TypesPropertiesModel typesPropertiesModel = this._propertiesModelBase as TypesPropertiesModel;
            if (typesPropertiesModel != null)
            {
                NodeDisplayValue isAbstract = new NodeDisplayValue(true)
                {
                    Name = PropertiesPropertyCreator.IsAbstract,
                    Value = typesPropertiesModel.IsAbstract.ToString()
                };
                isAbstract.PropertyChanged += IsAbstractPropertyChanged;
                return isAbstract;
            }
            return null;
        }

        /// <summary>
        /// On IsAbstract property changed event .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IsAbstractPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Value)
            {
                NodeDisplayValue typesPropertyView = (NodeDisplayValue)sender;
                TypesPropertiesModel typesPropertiesModel = this._propertiesModelBase as TypesPropertiesModel;
                if (typesPropertiesModel != null)
                {
                    // Same parsing rule as for Executable: true or false in any letter case
                    // parses, and other text throws FormatException.
                    typesPropertiesModel.IsAbstract = bool.Parse(typesPropertyView.Value);
                }
            }
        }

        /// <summary>
        /// Creates the data type definition.
        /// </summary>
        /// <returns>The create data type definition.</returns>
        public NodeDisplayValue CreateDataTypeDefinition()
        {
            // Builds a tree that only displays the definition. None of its rows gets a handler, so
            // edits never reach the model.
            DataTypePropertiesModel dataTypePropertiesModel = this._propertiesModelBase as DataTypePropertiesModel;
            // Every path below assigns this variable, so the method never returns null.
            NodeDisplayValue nodeDisplayValue = null;
            // Structure definition
            if (dataTypePropertiesModel != null && dataTypePropertiesModel.DataTypeDefinition != null)
            {
                // Root
                nodeDisplayValue = new NodeDisplayValue(true)
                {
                    Name = PropertiesPropertyCreator.DataTypeDefinition,
                    Value = dataTypePropertiesModel.DataTypeDefinition.GetType().Name
                };
                // The root shows the definition's runtime type name, e.g. StructureDefinition or
                // EnumDefinition, and is expanded.
                nodeDisplayValue.IsExpanded = true;
                // A definition that is neither a structure nor an enum keeps only the root row.
                StructureDefinition structureDefinition = dataTypePropertiesModel.DataTypeDefinition as StructureDefinition;
                if (structureDefinition != null)
                {
                    // Root children
                    // StructureType StructureType
                    NodeDisplayValue structureType = new NodeDisplayValue(true)
                    {
                        Name = "Structure Type",
                        Value = structureDefinition.StructureType.ToString()
                    };
                    nodeDisplayValue.Children.Add(structureType);
                    // StructureType DefaultEncodingId
                    structureType = new NodeDisplayValue(true)
                    {
                        Name = "Default Encoding Id",
                        Value = NodeIdToString(structureDefinition.DefaultEncodingId)
                    };
                    nodeDisplayValue.Children.Add(structureType);
                    // StructureType BaseDataType
                    structureType = new NodeDisplayValue(true)
                    {
                        Name = "Base Data Type",
                        Value = NodeIdToString(structureDefinition.BaseDataType)
                    };
                    nodeDisplayValue.Children.Add(structureType);

                    // The Fields row counts the fields, e.g. StructureField Array[3] for three
                    // fields, and gets one child per field named by its index.
                    NodeDisplayValue fields = new NodeDisplayValue(true)
                    {
                        Name = "Fields",
                        Value = String.Format("StructureField Array[{0}]", structureDefinition.Fields.Count)
                    };
                    nodeDisplayValue.Children.Add(fields);
                    fields.IsExpanded = true;
                    // Fields children
                    // StructureType Fields
                    int index = 0;
                    // Each field row has seven children in a fixed order: name, description in
                    // locale:text form, field data type, value rank name, array dimensions, max
                    // string length and whether the field is optional.
                    foreach (StructureField field in structureDefinition.Fields)
                    {
                        NodeDisplayValue structureField = new NodeDisplayValue(true)
                        {
                            Name = String.Format("[{0}]", index++),
                            Value = "StructureField"
                        };

                        fields.Children.Add(structureField);

                        structureType = new NodeDisplayValue(true)
                        {
                            Name = PropertiesPropertyCreator.Name,
                            Value = field.Name
                        };
                        structureField.Children.Add(structureType);
                        structureType = new NodeDisplayValue(true)
                        {
                            Name = PropertiesPropertyCreator.Description,
                            Value = LocalizedTextToString(field.Description)
                        };
                        structureField.Children.Add(structureType);
                        structureType = new NodeDisplayValue(true)
                        {
                            Name = "Field Data Type",
                            Value = NodeIdToString(field.DataType)
                        };
                        structureField.Children.Add(structureType);
                        // GetValueRankFormat gives an empty string for a rank that matches no
                        // ValueRanks constant. Unlike CreateValueRank, there is no fallback to the
                        // number here.
                        structureType = new NodeDisplayValue(true)
                        {
                            Name = PropertiesPropertyCreator.ValueRank,
                            Value = GetValueRankFormat(field.ValueRank)
                        };
                        structureField.Children.Add(structureType);
                        // Reuses the same builder as the variable's own array dimensions, so each
                        // dimension becomes its own child row. No handler is attached here.
                        structureType = InitializeArrayDimensions(field.ArrayDimensions);
                        structureField.Children.Add(structureType);
                        structureType = new NodeDisplayValue(true)
                        {
                            Name = "Max String Length",
                            Value = field.MaxStringLength.ToString()
                        };
                        structureField.Children.Add(structureType);
                        structureType = new NodeDisplayValue(true)
                        {
                            Name = "Is Optional",
                            Value = field.IsOptional.ToString()
                        };
                        structureField.Children.Add(structureType);
                    }
                }
                else
                {
                    // Enum definition
                    EnumDefinition enumDefinition = dataTypePropertiesModel.DataTypeDefinition as EnumDefinition;
                    if (enumDefinition != null)
                    {
                        // Root children
                        NodeDisplayValue fields = new NodeDisplayValue(true)
                        {
                            Name = "Fields",
                            Value = String.Format("EnumField Array[{0}]", enumDefinition.Fields.Count)
                        };
                        nodeDisplayValue.Children.Add(fields);
                        fields.IsExpanded = true;

                        // Fields children
                        int index = 0;
                        foreach (EnumField enumField in enumDefinition.Fields)
                        {
                            NodeDisplayValue enumNodeField = new NodeDisplayValue(true)
                            {
                                Name = String.Format("[{0}]", index++),
                                Value = "EnumField"
                            };

                            fields.Children.Add(enumNodeField);

                            // Value
                            NodeDisplayValue enumProperty = new NodeDisplayValue(true)
                            {
                                Name = PropertiesPropertyCreator.Value,
                                Value = enumField.Value.ToString()
                            };
                            enumNodeField.Children.Add(enumProperty);
                            // Name
                            enumProperty = new NodeDisplayValue(true)
                            {
                                Name = PropertiesPropertyCreator.Name,
                                Value = enumField.Name
                            };
                            enumNodeField.Children.Add(enumProperty);
                            // DisplayName
                            enumProperty = new NodeDisplayValue(true)
                            {
                                Name = PropertiesPropertyCreator.DisplayName,
                                Value = LocalizedTextToString(enumField.DisplayName)
                            };
                            enumNodeField.Children.Add(enumProperty);
                            // Description
                            enumProperty = new NodeDisplayValue(true)
                            {
                                Name = PropertiesPropertyCreator.Description,
                                Value = LocalizedTextToString(enumField.Description)
                            };
                            enumNodeField.Children.Add(enumProperty);
                        }
                    }
                }
            }
            else
            {
                // A missing definition, or a model that is not a data type model, shows a single
                // row with the text <null/>.
                nodeDisplayValue = new NodeDisplayValue(true)
                {
                    Name = PropertiesPropertyCreator.DataTypeDefinition,
                    Value = "<null/>"
                };
            }
            return nodeDisplayValue;
        }

        /// <summary>
        /// Returns the localized text as string
        /// </summary>
        /// <param name="localizedText"></param>
        /// <returns></returns>
        private string LocalizedTextToString(LocalizedText localizedText)
        {
            // Same placeholder rule as the display name rows, e.g. no locale with text Speed gives
            // "":Speed. The argument itself must not be null, because its Locale is read directly.
            string locale = string.IsNullOrEmpty(localizedText.Locale) ? "\"\"" : localizedText.Locale;
            string text = string.IsNullOrEmpty(localizedText.Text) ? "\"\"" : localizedText.Text;
            return String.Format("{0}:{1}", locale, text);
        }

        /// <summary>
        /// Returns The string representation of NodeId.
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        private String NodeIdToString(global::Opc.Ua.NodeId nodeId)
        {
            // The library's text omits the namespace for index 0, so it is added here, e.g. i=85
            // becomes ns=0;i=85. Other ids keep the library text, such as ns=2;s=Pump. A null id
            // throws.
            if (nodeId.NamespaceIndex == 0)
            {
                return String.Format("ns=0;{0}", nodeId);
            }
            else
            {
                return nodeId.ToString();
            }
        }

        /// <summary>
        /// Creates the contains no loops.
        /// </summary>
        /// <returns>The create contains no loops.</returns>
        public NodeDisplayValue CreateContainsNoLoops()
        {
            // Only view models have ContainsNoLoops; other kinds get null.
            ViewPropertiesModel viewPropertiesModel = this._propertiesModelBase as ViewPropertiesModel;
            if (viewPropertiesModel != null)
            {
                NodeDisplayValue containsNoLoops = new NodeDisplayValue(true)
                {
                    Name = PropertiesPropertyCreator.ContainsNoLoops,
                    Value = viewPropertiesModel.ContainsNoLoops.ToString()
                };
                containsNoLoops.PropertyChanged += ContainsNoLoopsPropertyChanged;
                return containsNoLoops;
            }
            return null;
        }

        /// <summary>
        /// On ContainNoLoop property changed event .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContainsNoLoopsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Value)
            {
                NodeDisplayValue viewPropertyView = (NodeDisplayValue)sender;
                ViewPropertiesModel viewPropertiesModel = this._propertiesModelBase as ViewPropertiesModel;
                if (viewPropertiesModel != null)
                {
                    // Text that bool.Parse rejects throws FormatException and leaves the model
                    // unchanged.
                    viewPropertiesModel.ContainsNoLoops = bool.Parse(viewPropertyView.Value);
                }
            }
        }

        /// <summary>
        /// Creates the user executable.
        /// </summary>
        /// <returns>The create user executable.</returns>
        public NodeDisplayValue CreateUserExecutable()
        {
            // Shown like Executable, but with no handler, so an edit never reaches the model.
            MethodPropertiesModel methodPropertiesModel = this._propertiesModelBase as MethodPropertiesModel;
            if (methodPropertiesModel != null)
            {
                NodeDisplayValue userExecutable = new NodeDisplayValue(true)
                {
                    Name = PropertiesPropertyCreator.UserExecutable,
                    Value = methodPropertiesModel.UserExecutable.ToString()
                };
                return userExecutable;
            }
            return null;
        }

        /// <summary>
        /// Creates the symmetric.
        /// </summary>
        /// <returns>The create symmetric.</returns>
        public NodeDisplayValue CreateSymmetric()
        {
            // Only reference type models have Symmetric; other kinds get null.
            ReferenceTypePropertiesModel referenceTypePropertiesModel = this._propertiesModelBase as ReferenceTypePropertiesModel;
            if (referenceTypePropertiesModel != null)
            {
                NodeDisplayValue symmetric = new NodeDisplayValue(true)
                {
                    Name = PropertiesPropertyCreator.Symmetric,
                    Value = referenceTypePropertiesModel.Symmetric.ToString()
                };
                symmetric.PropertyChanged += this.SymmetricPropertyChanged;
                return symmetric;
            }

            return null;
        }

        /// <summary>
        /// On Symmetric property changed event .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SymmetricPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Value)
            {
                NodeDisplayValue referenceTypePropertiesView = (NodeDisplayValue)sender;
                ReferenceTypePropertiesModel referenceTypePropertiesModel = this._propertiesModelBase as ReferenceTypePropertiesModel;
                if (referenceTypePropertiesModel != null)
                {
                    // bool.Parse accepts true or false in any letter case; other text throws
                    // FormatException.
                    referenceTypePropertiesModel.Symmetric = bool.Parse(referenceTypePropertiesView.Value);
                }
            }
        }
        #endregion

        #region InverseName
        /// <summary>
        /// Creates the inverse name.
        /// </summary>
        /// <returns>the node display value that represents inverse name</returns>
        public NodeDisplayValue CreateInverseName()
        {
            // Returns null both for models that are not reference types and when InverseName is
            // null, so there is no row for editing an absent inverse name.
            ReferenceTypePropertiesModel referenceTypePropertiesModel = this._propertiesModelBase as ReferenceTypePropertiesModel;
            if (referenceTypePropertiesModel != null && referenceTypePropertiesModel.InverseName != null)
            {
                // As with the display name, the handler is attached to the parent before its Value
                // is set, and the same "" placeholder format is used.
                _inverseName = new NodeDisplayValue(false) { Name = InverseName };
                _inverseName.PropertyChanged += InverseNameNamePropertyChanged;

                var locale = string.IsNullOrEmpty(referenceTypePropertiesModel.InverseName.Locale) ? "\"\"" : referenceTypePropertiesModel.InverseName.Locale;
                var text = string.IsNullOrEmpty(referenceTypePropertiesModel.InverseName.Text) ? "\"\"" : referenceTypePropertiesModel.InverseName.Text;
                // For example, locale en with text ContainedIn gives en:ContainedIn.
                _inverseName.Value = string.Format("{0}:{1}", locale, text);

                // The part rows start with the raw locale and text, which may be null.
                NodeDisplayValue localeNode = new NodeDisplayValue(false) { Name = Locale, Value = referenceTypePropertiesModel.InverseName.Locale };
                NodeDisplayValue textNode = new NodeDisplayValue(false) { Name = Text, Value = referenceTypePropertiesModel.InverseName.Text };
                localeNode.PropertyChanged += InverseNameNamePropertyChanged;
                textNode.PropertyChanged += InverseNameNamePropertyChanged;

                _inverseName.Children.Add(localeNode);
                _inverseName.Children.Add(textNode);
                return _inverseName;
            }

            return null;
        }

        /// <summary>
        /// On InvernseName property changed event .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InverseNameNamePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Value)
            {
                // The model kind is checked first, so the whole handler does nothing for other
                // model kinds.
                ReferenceTypePropertiesModel referenceTypesPropertiesModel = this._propertiesModelBase as ReferenceTypePropertiesModel;
                if (referenceTypesPropertiesModel != null)
                {
                    NodeDisplayValue localeAndTextPropertyView = (NodeDisplayValue)sender;

                    // Whole inverse-name edit. Two-part text goes into the part rows with their
                    // handlers detached. The model's locale is null when that part is empty after
                    // quote removal.
                    if (localeAndTextPropertyView.Name == InverseName && localeAndTextPropertyView.Value != null)
                    {
                        var result = localeAndTextPropertyView.Value.Split(new string[] { ":" }, StringSplitOptions.None);

                        if (result.Length == 2)
                        {
                            var localeNode = localeAndTextPropertyView.Children.FirstOrDefault(x => x.Name == Locale);
                            var textNode = localeAndTextPropertyView.Children.FirstOrDefault(x => x.Name == Text);
                            if (localeNode != null && textNode != null)
                            {
                                localeNode.PropertyChanged -= InverseNameNamePropertyChanged;
                                textNode.PropertyChanged -= InverseNameNamePropertyChanged;
                                localeNode.Value = result[0].Replace("\"", null);
                                textNode.Value = result[1].Replace("\"", null);
                                referenceTypesPropertiesModel.InverseName = new global::Opc.Ua.LocalizedText(string.IsNullOrEmpty(localeNode.Value) ? null : localeNode.Value, textNode.Value);
                                localeNode.PropertyChanged += InverseNameNamePropertyChanged;
                                textNode.PropertyChanged += InverseNameNamePropertyChanged;
                            }
                        }
                        else
                        {
                            // Other text is reverted to the model's current inverse name. The
                            // write raises this handler again on the same row.
                            string locale = string.IsNullOrEmpty(referenceTypesPropertiesModel.InverseName.Locale) ? "\"\"" : referenceTypesPropertiesModel.InverseName.Locale;
                            string text = string.IsNullOrEmpty(referenceTypesPropertiesModel.InverseName.Text) ? "\"\"" : referenceTypesPropertiesModel.InverseName.Text;
                            localeAndTextPropertyView.Value = String.Format("{0}:{1}", locale, text);
                        }
                    }

                    // Locale edit. Keeps the current text part of _inverseName, e.g. en:Contains
                    // with locale de gives de:Contains. The parent write runs the whole-value
                    // branch, after which the model is set again.
                    if (localeAndTextPropertyView.Name == Locale)
                    {
                        var result = _inverseName.Value.Split(new string[] { ":" }, StringSplitOptions.None);
                        if (result.Length == 2)
                        {
                            this._inverseName.Value = String.Format("{0}:{1}", string.IsNullOrEmpty(localeAndTextPropertyView.Value) ? "\"\"" : localeAndTextPropertyView.Value, result[1]);
                            referenceTypesPropertiesModel.InverseName = new global::Opc.Ua.LocalizedText(string.IsNullOrEmpty(localeAndTextPropertyView.Value) ? null : localeAndTextPropertyView.Value, result[1].Replace("\"", null));
                        }
                    }

                    // Text edit. Keeps the current locale part. A placeholder locale becomes null
                    // in the model; any other locale is stored as written.
                    if (localeAndTextPropertyView.Name == Text)
                    {
                        var result = _inverseName.Value.Split(new string[] { ":" }, StringSplitOptions.None);
                        if (result.Length == 2)
                        {
                            this._inverseName.Value = String.Format("{0}:{1}", result[0], string.IsNullOrEmpty(localeAndTextPropertyView.Value) ? "\"\"" : localeAndTextPropertyView.Value);
                            referenceTypesPropertiesModel.InverseName = new global::Opc.Ua.LocalizedText(string.IsNullOrEmpty(result[0].Replace("\"", null)) ? null : result[0], localeAndTextPropertyView.Value);
                        }
                    }
                }
            }
        }
        #endregion
        #endregion

        #region VariableCommonProperties
        /// <summary>
        /// Creates the value rank.
        /// </summary>
        /// <returns>The create value rank.</returns>
        public NodeDisplayValue CreateValueRank()
        {
            // Only variable-like models carry a value rank; other kinds get null.
            VariableCommonPropertiesModel variableCommonPropertiesModel = this._propertiesModelBase as VariableCommonPropertiesModel;
            if (variableCommonPropertiesModel != null)
            {
                NodeDisplayValue valueRank;
                // Ranks above 2 show as the plain number, e.g. 3. Others show the name of the
                // ValueRanks constant with that value, e.g. Scalar for -1, or an empty string when
                // none matches. Both branches pass the rank as the second constructor argument.
                if (variableCommonPropertiesModel.ValueRank > 2)
                {
                    valueRank = new NodeDisplayValue(true, variableCommonPropertiesModel.ValueRank)
                    {
                        Name = PropertiesPropertyCreator.ValueRank,
                        Value = variableCommonPropertiesModel.ValueRank.ToString()
                    };
                }
                else
                {
                    valueRank = new NodeDisplayValue(true, variableCommonPropertiesModel.ValueRank)
                    {
                        Name = PropertiesPropertyCreator.ValueRank,
                        Value = PropertiesPropertyCreator.GetValueRankFormat(variableCommonPropertiesModel.ValueRank)
                    };
                }
                return valueRank;
            }

            return null;
        }

        /// <summary>
        /// Ges the value rank format.
        /// </summary>
        /// <param name="valueRank">The value rank.</param>
        /// <returns>The value rank format.</returns>
        public static string GetValueRankFormat(int valueRank)
        {
            // Lists the public static fields of ValueRanks and returns the name of the first one
            // whose value equals the rank; GetValue ignores its argument for static fields. Each
            // field must hold an int, or the cast throws. GetFields does not guarantee an order,
            // so if two fields shared a value, the name picked could vary.
            System.Reflection.FieldInfo[] fields = typeof(global::Opc.Ua.ValueRanks).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            foreach (var item in fields)
            {
                if (valueRank == (int)item.GetValue(typeof(global::Opc.Ua.ValueRanks)))
                {
                    return item.Name;
                }
            }
            // No match gives an empty string rather than null.
            return string.Empty;
        }

        /// <summary>
        /// Create the DataType node.
        /// <param name="dataType"></param>
        /// </summary>
        /// <returns></returns>
        public NodeDisplayValue CreateDataType(string dataType)
        {
            // Only variable-like models have a data type; other kinds get null.
            VariableCommonPropertiesModel variableCommonPropertiesModel = this._propertiesModelBase as VariableCommonPropertiesModel;
            if (variableCommonPropertiesModel != null)
            {
                // With a data type name, the row gets a Node Id child split into namespace, IdType
                // and identifier rows, wired much like the node's own id rows. The IdType row has
                // no handler.
                if (dataType!=null)
                { 
                    // The caller's text is used both as the second constructor argument and as the
                    // shown value.
                    _dataType = new NodeDisplayValue(true, dataType)
                    {
                        Name = DataType,
                        Value = dataType,
                    };
                    // The Node Id row shows the library's text for DataTypeId, without the ns=0;
                    // prefix that NodeIdToString would add. It is kept in _nodeIdDataType for the
                    // part handlers.
                    _nodeIdDataType = new NodeDisplayValue(false, dataType, _dataType) {Name = NodeId, Value = variableCommonPropertiesModel.DataTypeId.ToString()};
                    _nodeIdDataType.PropertyChanged += DataTypePropertyChanged; 
                    NodeDisplayValue nsIndex = new NodeDisplayValue(false) { Name = NamespaceIndex, Value = variableCommonPropertiesModel.DataTypeId.NamespaceIndex.ToString() };
                    nsIndex.PropertyChanged += DataTypePropertyChanged;
                    NodeDisplayValue idValue = new NodeDisplayValue(false) { Name = Identifier, Value = variableCommonPropertiesModel.DataTypeId.Identifier.ToString() };
                    idValue.PropertyChanged += DataTypePropertyChanged;
                    // The Node Id row goes under _dataType and the part rows under the Node Id
                    // row, so the tree is three levels deep.
                    _dataType.Children.Add(_nodeIdDataType);
                    _nodeIdDataType.Children.Add(nsIndex);
                    _nodeIdDataType.Children.Add(new NodeDisplayValue(true) {Name = IdType, Value = variableCommonPropertiesModel.DataTypeId.IdType.ToString()});
                    _nodeIdDataType.Children.Add(idValue);
                }
                else
                {
                    // Without a name, the row shows an empty string and has no children and no
                    // handler. _nodeIdDataType keeps whatever an earlier call left in it.
                    _dataType = new NodeDisplayValue(true, dataType)
                    {
                        Name = DataType,
                        Value = "",
                    };

                }
                return _dataType;
            }
            return null;

        }

        /// <summary>
        /// On DataType property changed event .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataTypePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Value)
            {
                VariableCommonPropertiesModel variableCommonPropertiesModel = this._propertiesModelBase as VariableCommonPropertiesModel;
                if (variableCommonPropertiesModel != null)
                {
                    NodeDisplayValue localeAndTextPropertyView = (NodeDisplayValue)sender;
                    // Whole-id edit. The part rows are not detached here, so each assignment below
                    // that raises a change event re-enters this handler through the namespace or
                    // identifier branch. That branch rebuilds the Node Id row from its current
                    // text; the final assignment then sets the model to the parsed id.
                    if (localeAndTextPropertyView.Name == NodeId)
                    {
                        // Text that NodeId.Parse cannot read throws before any row or the model
                        // changes.
                        var nodeId = global::Opc.Ua.NodeId.Parse((string)localeAndTextPropertyView.Value);
                        var nodeIdns = localeAndTextPropertyView.Children.FirstOrDefault(x => x.Name == NamespaceIndex);
                        if(nodeIdns != null)
                        {
                        nodeIdns.Value = nodeId.NamespaceIndex.ToString();
                        }
                        var nodeIdIdType = localeAndTextPropertyView.Children.FirstOrDefault(x => x.Name == IdType);
                        if (nodeIdIdType != null)
                        { 
                        nodeIdIdType.Value = nodeId.IdType.ToString();
                        }
                        var nodeIdIdentifier = localeAndTextPropertyView.Children.FirstOrDefault(x => x.Name == Identifier);
                        if (nodeIdIdentifier != null)
                        {
                            nodeIdIdentifier.Value = nodeId.Identifier.ToString();
                        }
                        variableCommonPropertiesModel.DataTypeId = nodeId;
                    }
                    // Namespace edit, on the same scheme as the node's own id: e.g. ns=2;i=5 with
                    // index 4 gives ns=4;i=5. The handler on the Node Id row is detached around
                    // the write and reattached in finally.
                    if (localeAndTextPropertyView.Name == NamespaceIndex)
                    {
                        try
                        {
                            _nodeIdDataType.PropertyChanged -= this.DataTypePropertyChanged;
                            var nodeId = new global::Opc.Ua.NodeId(global::Opc.Ua.NodeId.Parse((string)_nodeIdDataType.Value).Identifier, ushort.Parse(localeAndTextPropertyView.Value));
                            _nodeIdDataType.Value = nodeId.ToString();
                            variableCommonPropertiesModel.DataTypeId = nodeId;
                        }
                        finally
                        {
                            _nodeIdDataType.PropertyChanged += this.DataTypePropertyChanged;
                        }
                    }
                    // Identifier edit. The id type stays as parsed from the Node Id row, and the
                    // new text is converted with Convert.ChangeType, which uses the current
                    // culture; e.g. ns=2;i=5 with identifier 63 gives ns=2;i=63.
                    if (localeAndTextPropertyView.Name == Identifier)
                    {
                        try
                        {
                            _nodeIdDataType.PropertyChanged -= this.DataTypePropertyChanged;
                            var id = global::Opc.Ua.NodeId.Parse((string) _nodeIdDataType.Value);
                            switch (id.IdType)
                            {
                                case global::Opc.Ua.IdType.Numeric:
                                {
                                    _nodeIdDataType.Value = new global::Opc.Ua.NodeId(Convert.ChangeType(localeAndTextPropertyView.Value, typeof (uint)), id.NamespaceIndex).ToString();
                                    break;
                                }
                                case global::Opc.Ua.IdType.String:
                                {
                                    _nodeIdDataType.Value =
                                        new global::Opc.Ua.NodeId(
                                            Convert.ChangeType(localeAndTextPropertyView.Value, typeof (string)),
                                            id.NamespaceIndex).ToString();
                                    break;
                                }
                                case global::Opc.Ua.IdType.Guid:
                                {
                                    _nodeIdDataType.Value =
                                        new global::Opc.Ua.NodeId(
                                            Convert.ChangeType(localeAndTextPropertyView.Value, typeof (Guid)),
                                            id.NamespaceIndex).ToString();
                                    break;
                                }
                                case global::Opc.Ua.IdType.Opaque:
                                {
                                    _nodeIdDataType.Value =
                                        new global::Opc.Ua.NodeId(
                                            Convert.ChangeType(localeAndTextPropertyView.Value, typeof (byte[])),
                                            id.NamespaceIndex).ToString();
                                    break;
                                }
                            }
                            // The model is re-parsed from the rewritten row text, so the two
                            // agree.
                            variableCommonPropertiesModel.DataTypeId = global::Opc.Ua.NodeId.Parse(_nodeIdDataType.Value);
                        }
                        finally
                        {
                            _nodeIdDataType.PropertyChanged += this.DataTypePropertyChanged;
                        }
                    }
                }
            }
        }
        #endregion

        #region ArrayDimensions
        /// <summary>
        /// Creates the array dimensions.
        /// </summary>
        /// <returns>The create array dimensions.</returns>
        public NodeDisplayValue CreateArrayDimensions()
        {
            // Only variable-like models have array dimensions; other kinds get null.
            VariableCommonPropertiesModel variableCommonPropertiesModel = this._propertiesModelBase as VariableCommonPropertiesModel;
            if (variableCommonPropertiesModel != null)
            {
                // The row is kept in _arrayDimensions, because its handler detaches and reattaches
                // itself on that field.
                _arrayDimensions = InitializeArrayDimensions(variableCommonPropertiesModel.ArrayDimensions);

                // Only the parent row gets the handler; the child rows built by
                // InitializeArrayDimensions get none here.
                _arrayDimensions.PropertyChanged += ArrayDimensionsPropertyChanged;
                return _arrayDimensions;
            }
            return null;
        }
        /// <summary>
        /// Builds an array-dimensions row with one child per entry, e.g. [2, 3] shows 2 | 3 with
        /// children 2 and 3. The list must not be null, because the loop reads its Count.
        /// </summary>
        private NodeDisplayValue InitializeArrayDimensions(List<uint> arrayDimensionsValue)
        {
            // The second constructor argument is a fresh, empty uint list, not the input list.
            NodeDisplayValue arrayDimensions = new NodeDisplayValue(true, (IList<uint>)new List<uint>())
            {
                Name = PropertiesPropertyCreator.ArrayDimensions,
                Value = this.GetArrayDimensions(arrayDimensionsValue)
            };
            for (int i = 0; i < arrayDimensionsValue.Count; i++)
            {
                uint item = arrayDimensionsValue[i];
                // The loop relies on each AddArrayItem call appending exactly one child, so that
                // Children[i] is the row for the new entry.
                arrayDimensions.AddArrayItem();
                arrayDimensions.Children[i].Value = item.ToString();
                // A child that AddArrayItem leaves without content gets a LabelValue around
                // itself, the same fallback the change handler uses.
                if (arrayDimensions.Children[i].ValueContent == null)
                {
                    arrayDimensions.Children[i].ValueContent = new LabelValue(arrayDimensions.Children[i]);
                }
            }
            return arrayDimensions;
        }
        /// <summary>
        /// On ArrayDimensons property changed event .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ArrayDimensionsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler detaches itself from _arrayDimensions for the whole call, whatever the
            // property name, because it writes the parent's Value below. It is reattached at the
            // end.
            _arrayDimensions.PropertyChanged -= ArrayDimensionsPropertyChanged;
            NodeDisplayValue arrayPropertyView = (NodeDisplayValue)sender;
            if (e.PropertyName == Value)
            {
                VariableCommonPropertiesModel variableCommonPropertiesModel = this._propertiesModelBase as VariableCommonPropertiesModel;
                List<string> values = new List<string>();
                // With children, their texts are collected in order. With none, and a
                // variable-like model, both the row and the model's list are emptied.
                if (arrayPropertyView.Children.Count > 0)
                {
                    foreach (NodeDisplayValue child in arrayPropertyView.Children)
                    {
                        if (child.ValueContent == null)
                        {
                            child.ValueContent = new LabelValue(child);
                        }
                        values.Add(child.Value);
                    }
                }
                else if (variableCommonPropertiesModel != null)
                {
                    // When the sender is _arrayDimensions, this write is not handled again because
                    // the handler is detached.
                    arrayPropertyView.Value = string.Empty;
                    variableCommonPropertiesModel.ArrayDimensions = new List<uint>();
                }

                // Rebuilds the parent text in braces with '|' between items, e.g. children 2 and 3
                // give {2|3}, a different form from the 2 | 3 that GetArrayDimensions produces at
                // creation.
                if (values.Count > 0)
                {
                    StringBuilder value = new StringBuilder();
                    foreach (var val in values)
                    {
                        value.Append("|");
                        value.Append(val);
                    }
                    // The loop puts '|' before every item, so the first character is dropped: |2|3
                    // becomes 2|3, and then the braces are added.
                    value.Remove(0, 1);
                    value.Insert(0, "{");
                    value.Insert(value.Length, "}");
                    arrayPropertyView.Value = value.ToString();
                    if (variableCommonPropertiesModel != null)
                    {
                        // The model gets a new list rather than edits to the old one. Each child
                        // text that is not a uint becomes 0, e.g. children 4 and x give [4, 0].
                        variableCommonPropertiesModel.ArrayDimensions = new List<uint>();
                        foreach (var val in values)
                        {
                            uint index;
                            if (uint.TryParse(val, out index))
                            {
                                variableCommonPropertiesModel.ArrayDimensions.Add(index);
                            }
                            else
                            {
                                variableCommonPropertiesModel.ArrayDimensions.Add(0);
                            }

                        }
                    }
                }
            }

            // Reattached even when nothing was done, because the detach at the start runs for
            // every event.
            _arrayDimensions.PropertyChanged += ArrayDimensionsPropertyChanged;
        }

        /// <summary>
        /// Gets the array dimnesions.
        /// </summary>
        /// <param name="arrayDimensions">The array dimensions.</param>
        /// <returns></returns>
        private string GetArrayDimensions(List<uint> arrayDimensions)
        {
            // Null and empty lists both give an empty string.
            if (arrayDimensions != null)
            {
                if (arrayDimensions.Count == 0)
                {
                    return string.Empty;
                }

                string result = string.Empty;
                // A copy is iterated, so the loop works on a snapshot. Items are joined by ' | ',
                // e.g. [2, 3, 5] gives 2 | 3 | 5 and [4] gives 4.
                List<uint> dimensionsCopy = arrayDimensions.ToList();
                for (int i = 0; i < dimensionsCopy.Count; i++)
                {
                    if (i + 1 == dimensionsCopy.Count)
                    {
                        result = result + dimensionsCopy[i];
                    }
                    else
                    {
                        result = result + dimensionsCopy[i] + " | ";
                    }
                }
                return result;
            }
            return string.Empty;
        }
        #endregion

        #region VariableProperties
        /// <summary>
        /// Creates the access level.
        /// </summary>
        /// <returns>The create access level.</returns>
        public NodeDisplayValue CreateAccessLevel()
        {
            // Only variable models have an access level; other kinds get null.
            VariablePropertiesModel variablePropertiesModel = this._propertiesModelBase as VariablePropertiesModel;
            if (variablePropertiesModel != null)
            {
                // The byte is cast to AccessLevelsEnum and shown as that enum's text; the handler
                // parses the same text back.
                NodeDisplayValue accessLevel = new NodeDisplayValue(true)
                {
                    Name = PropertiesPropertyCreator.AccessLevel,
                    Value = ((AccessLevelsEnum)variablePropertiesModel.AccessLevel).ToString()
                };
                accessLevel.PropertyChanged += AccessLevelPropertyChanged;
                return accessLevel;
            }
            return null;
        }

        /// <summary>
        /// Accesses the level property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void AccessLevelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Value)
            {
                NodeDisplayValue accessLevelPropertyView = (NodeDisplayValue)sender;
                VariablePropertiesModel variablePropertiesModel = this._propertiesModelBase as VariablePropertiesModel;
                if (variablePropertiesModel != null)
                {
                    // Enum.Parse accepts enum names or a number; an unknown name throws
                    // ArgumentException and the model keeps its old value.
                    variablePropertiesModel.AccessLevel = (byte)(AccessLevelsEnum)Enum.Parse(typeof(AccessLevelsEnum), accessLevelPropertyView.Value);
                }
            }
        }

        /// <summary>
        /// On AccessRestrictions property changed event .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AccessRestrictionsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Value)
            {
                NodeDisplayValue accessRestrictionsNodeDisplayValue = (NodeDisplayValue)sender;
                // Unlike the write-mask handler, there is no empty-text check, so empty text
                // reaches Enum.Parse and throws ArgumentException. Names or a number are accepted
                // and stored as uint bits.
                _propertiesModelBase.AccessRestrictions = (uint)(AccessRestrictionType)Enum.Parse(typeof(AccessRestrictionType), accessRestrictionsNodeDisplayValue.Value);
            }
        }

        /// <summary>
        /// Creates the user access level.
        /// </summary>
        /// <returns>The create user access level.</returns>
        public NodeDisplayValue CreateUserAccessLevel()
        {
            // Shown like the access level, but with no handler, so an edit never reaches the
            // model.
            VariablePropertiesModel variablePropertiesModel = this._propertiesModelBase as VariablePropertiesModel;
            if (variablePropertiesModel != null)
            {
                NodeDisplayValue userAccessLevel = new NodeDisplayValue(true)
                {
                    Name = PropertiesPropertyCreator.UserAccessLevel,
                    Value = ((AccessLevelsEnum)variablePropertiesModel.UserAccessLevel).ToString()
                };
                return userAccessLevel;
            }
            return null;
        }

        /// <summary>
        /// Creates the minimum sampling interval.
        /// </summary>
        /// <returns>The create minimum sampling interval.</returns>
        public NodeDisplayValue CreateMinimumSamplingInterval()
        {
            VariablePropertiesModel variablePropertiesModel = this._propertiesModelBase as VariablePropertiesModel;
            if (variablePropertiesModel != null)
            {
                // Formatted with the invariant culture, so a fractional interval always uses '.'
                // as the decimal separator, e.g. 250 or 0.5.
                NodeDisplayValue minimumSamplingInterval = new NodeDisplayValue(false)
                {
                    Name = PropertiesPropertyCreator.MinimumSamplingInterval,
                    Value = variablePropertiesModel.MinimumSamplingInterval.ToString(System.Globalization.CultureInfo.InvariantCulture)
                };
                minimumSamplingInterval.PropertyChanged += MinimumSamplingIntervalPropertyChanged;
                return minimumSamplingInterval;
            }
            return null;
        }

        /// <summary>
        /// Minimum sampling interval property changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void MinimumSamplingIntervalPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Value)
            {
                NodeDisplayValue minimumSamplingIntervalPropertyView = (NodeDisplayValue)sender;
                VariablePropertiesModel variablePropertiesModel = this._propertiesModelBase as VariablePropertiesModel;
                double interval;
                // Only a parsable, strictly positive number is stored, e.g. 250. Values such as 0
                // or -1, and text that does not parse, are ignored, and the row keeps the text
                // that was entered.
                if (variablePropertiesModel != null && double.TryParse(minimumSamplingIntervalPropertyView.Value, out interval) && interval > 0)
                {
                    variablePropertiesModel.MinimumSamplingInterval = interval;
                }
            }
        }

        /// <summary>
        /// Creates the historizing.
        /// </summary>
        /// <returns>The create historizing.</returns>
        public NodeDisplayValue CreateHistorizing()
        {
            // Only variable models have Historizing; other kinds get null.
            VariablePropertiesModel variablePropertiesModel = this._propertiesModelBase as VariablePropertiesModel;
            if (variablePropertiesModel != null)
            {
                NodeDisplayValue historizing = new NodeDisplayValue(true)
                {
                    Name = PropertiesPropertyCreator.Historizing,
                    Value = variablePropertiesModel.Historizing.ToString()
                };
                historizing.PropertyChanged += HistorizingPropertyChanged;
                return historizing;
            }
            return null;
        }

        /// <summary>
        /// Historizing property changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void HistorizingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Value)
            {
                NodeDisplayValue historizingPropertyView = (NodeDisplayValue)sender;
                VariablePropertiesModel variablePropertiesModel = this._propertiesModelBase as VariablePropertiesModel;
                if (variablePropertiesModel != null)
                {
                    // bool.Parse accepts true or false in any letter case; other text throws
                    // FormatException.
                    variablePropertiesModel.Historizing = bool.Parse(historizingPropertyView.Value);
                }
            }
        }
        #endregion

        #region GetProperty
        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="property">The property.</param>
        public static string GetProperty(string property)
        {
            // Maps a row label from the constants above to the attribute's browse name via the
            // library, e.g. Display Name gives DisplayName and Minimum Sampling gives
            // MinimumSamplingInterval.
            switch (property)
            {
                case DisplayName:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.DisplayName);
                case Description:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.Description);
                case WriteMask:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.WriteMask);
                case NodeId:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.NodeId);
                case BrowseName:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.BrowseName);
                case IsAbstract:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.IsAbstract);
                case Symmetric:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.Symmetric);
                case InverseName:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.InverseName);
                case ContainsNoLoops:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.ContainsNoLoops);
                case EventNotifier:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.EventNotifier);
                case ValueRank:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.ValueRank);
                case AccessLevel:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.AccessLevel);
                case MinimumSamplingInterval:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.MinimumSamplingInterval);
                case Historizing:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.Historizing);
                case Executable:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.Executable);
                case ArrayDimensions:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.ArrayDimensions);
                case Value:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.Value);
                case RolePermissions:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.RolePermissions);
                case AccessRestrictions:
                    return Attributes.GetBrowseName(global::Opc.Ua.Attributes.AccessRestrictions);
                // Labels without a case, such as Locale, Text, Name or User Write Mask, land here.
                // Those starting with Data Type, which include Data Type Definition, map to
                // DataTypeId; all others map to null. A null label also lands here and throws at
                // StartsWith.
                default:
                    if (property.StartsWith("Data Type"))
                        return "DataTypeId";
                    return null;
            }
        }
        #endregion
    }
    #endregion
}
