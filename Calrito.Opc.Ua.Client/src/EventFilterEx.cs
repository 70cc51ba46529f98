using System.Collections.Generic;
using System.Linq;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client
{
    /// <summary>
    /// An event filter built from select clauses given as an event type and a browse path, with
    /// an optional event type that the events must be of.
    /// </summary>
    public class EventFilterEx : EventFilter
    {
        private NodeId m_eventTypeIdFilter;

        public EventFilterEx()
        {
            SelectOperandList = new List<SelectOperandEx>();
        }

        /// <summary>
        /// The selected fields, in the order the event fields arrive.
        /// </summary>
        public IList<SelectOperandEx> SelectOperandList { get; private set; }

        /// <summary>
        /// The event type (and its subtypes) that events must be of; null takes every event.
        /// </summary>
        public NodeId EventTypeIdFilter
        {
            get { return m_eventTypeIdFilter; }
            set
            {
                m_eventTypeIdFilter = value;
                WhereClause = new ContentFilter();

                if (!NodeId.IsNull(value))
                {
                    ContentFilterElement element = new ContentFilterElement { FilterOperator = FilterOperator.OfType };
                    element.FilterOperands.Add(new ExtensionObject(new LiteralOperand { Value = new Variant(value) }));
                    WhereClause.Elements.Add(element);
                }
            }
        }

        /// <summary>
        /// Selects the field at a browse path (names separated by '/') below an event type.
        /// </summary>
        public void AddSelectClause(NodeId eventTypeId, string browsePath)
        {
            AddSelectClause(eventTypeId, new QualifiedName(browsePath));
        }

        /// <summary>
        /// Selects the field of the given name below an event type; a name with '/' is a browse
        /// path whose parts share the name's namespace index.
        /// </summary>
        public void AddSelectClause(NodeId eventTypeId, QualifiedName propertyName)
        {
            SelectOperandList.Add(new SelectOperandEx { EventTypeId = eventTypeId, PropertyName = propertyName });

            SimpleAttributeOperand operand = new SimpleAttributeOperand { TypeDefinitionId = eventTypeId, AttributeId = Attributes.Value };
            operand.BrowsePath.AddRange(propertyName.Name.Split('/').Select(name => new QualifiedName(name, propertyName.NamespaceIndex)));
            SelectClauses.Add(operand);
        }
    }

    /// <summary>
    /// A selected event field: the event type that declares it and its name (or browse path).
    /// </summary>
    public class SelectOperandEx
    {
        public NodeId EventTypeId { get; set; }

        public QualifiedName PropertyName { get; set; }
    }
}
