using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client.Types
{
    /// <summary>
    /// The base of the values of data types that are known only from the server's type system
    /// (structures, unions, option sets, enumerations). Its layout comes from the type's
    /// BaseComplexTypeInfo, which the factory's registrations hold (EncodeableFactoryExtension).
    /// </summary>
    public abstract class BaseComplexTypeValue : IComplexTypeInstance
    {
        /// <summary>
        /// The data type id; set to an encoding id (as decoders do), it becomes the data type id
        /// once the value is initialized.
        /// </summary>
        public ExpandedNodeId TypeId { get; set; }

        public ExpandedNodeId BinaryEncodingId
        {
            get { return ComplexTypeInfo != null ? ComplexTypeInfo.BinaryEncoding : ExpandedNodeId.Null; }
        }

        public ExpandedNodeId XmlEncodingId
        {
            get { return ComplexTypeInfo != null ? ComplexTypeInfo.XmlEncoding : ExpandedNodeId.Null; }
        }

        /// <summary>
        /// The type's name, in the namespace of its data type.
        /// </summary>
        public XmlQualifiedName TypeName
        {
            get { return ComplexTypeInfo != null ? ComplexTypeInfo.TypeName : null; }
        }

        /// <summary>
        /// The metadata of the type, once initialized.
        /// </summary>
        public BaseComplexTypeInfo ComplexTypeInfo { get; private set; }

        /// <summary>
        /// The factory whose registrations describe the type.
        /// </summary>
        protected IEncodeableFactory Factory { get; private set; }

        /// <summary>
        /// Looks up the type of TypeId in the factory and lays out the value with its defaults.
        /// Fails with BadDataTypeIdUnknown when the factory does not know the type.
        /// </summary>
        public void Initialize(IEncodeableFactory factory)
        {
            BaseComplexTypeInfo info = EncodeableFactoryExtension.GetComplexTypeInfo(factory, TypeId, new Domain());
            if (info == null)
            {
                throw ServiceResultException.Create(StatusCodes.BadDataTypeIdUnknown, "The data type {0} is not known.", TypeId);
            }

            Factory = factory;
            ComplexTypeInfo = info;
            TypeId = info.TypeId;
            OnInitialize(info);
        }

        /// <summary>
        /// Lays out the value for its type.
        /// </summary>
        protected abstract void OnInitialize(BaseComplexTypeInfo info);

        /// <summary>
        /// The values the value is made of, compared by IsEqual.
        /// </summary>
        protected abstract IEnumerable<object> Values { get; }

        /// <summary>
        /// Reads the value; the decoder's factory must know the type.
        /// </summary>
        public void Decode(IDecoder decoder)
        {
            if (ComplexTypeInfo == null || Factory != decoder.Context.Factory)
            {
                Initialize(decoder.Context.Factory);
            }

            decoder.PushNamespace(TypeName != null ? TypeName.Namespace : Namespaces.OpcUaXsd);
            try
            {
                OnDecode(decoder);
            }
            finally
            {
                decoder.PopNamespace();
            }
        }

        protected abstract void OnDecode(IDecoder decoder);

        public bool IsEqual(IEncodeable encodeable)
        {
            BaseComplexTypeValue other = encodeable as BaseComplexTypeValue;
            return ReferenceEquals(this, other)
                || (other != null && GetType() == other.GetType() && TypeId == other.TypeId && Utils.IsEqual(Values.ToArray(), other.Values.ToArray()));
        }
    }
}
