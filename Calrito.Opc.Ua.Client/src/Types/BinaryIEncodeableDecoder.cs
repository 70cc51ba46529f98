/*
 * Decodes encodeable objects from an OPC UA BinaryDecoder. It creates an instance of the requested
 * type, lets that instance decode itself, and wraps the call in a nesting-depth check. The depth
 * and the message context are read from, and written back to, the decoder's own private fields
 * through EncodingHelper, so this class and the decoder share one nesting count. Arrays get their
 * length from the decoder's private ReadArrayLength method and then decode each element through
 * ReadEncodeable. Extension objects and variants go straight to the decoder.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client.Types
{
    using Ua = global::Opc.Ua;

    /// <summary>
    /// Binary Encodeable Decoder Class
    /// </summary>
    internal class BinaryIEncodeableDecoder : IEncodeableDecoder
    {
        #region Public methods

        /// <summary>
        /// Reads the IEncodeable in encoded form from the decoder.
        /// </summary>
        public Ua.IEncodeable ReadEncodeable(Ua.IDecoder decoder, string fieldName, Type systemType, Ua.ExpandedNodeId encodeableTypeId = null)
        {
            if (systemType == null)
            {
                throw new ArgumentNullException(nameof(systemType));
            }

            // Activator needs a public parameterless constructor. A type that builds but does not
            // implement IEncodeable gives null from the as-cast and is rejected below.
            Ua.IEncodeable encodeable = Activator.CreateInstance(systemType) as Ua.IEncodeable;

            // check for valid type.
            if (encodeable == null)
            {
                throw new ServiceResultException(StatusCodes.BadDecodingError,
                    Ua.Utils.Format("Cannot decode type '{0}'.", systemType.FullName));
            }

            // set the instances type id.
            if (encodeableTypeId != null && encodeable is Ua.IComplexTypeInstance instance)
            {
                instance.TypeId = encodeableTypeId;
            }

            Ua.ServiceMessageContext ServiceContext = Client.Types.EncodingHelper.GetDecoderPrivateField<Ua.ServiceMessageContext>(decoder, "m_context");
            uint depth = Client.Types.EncodingHelper.GetDecoderPrivateField<uint>(decoder, "m_nestingLevel");

            // The check runs before the increment. With a limit of 100, a depth of 100 passes and
            // becomes 101, so the next nested call throws.
            if (depth > ServiceContext.MaxEncodingNestingLevels)
            {
                throw ServiceResultException.Create(StatusCodes.BadEncodingLimitsExceeded, "Maximum nesting level of {0} was exceeded", ServiceContext.MaxEncodingNestingLevels);
            }
            Client.Types.EncodingHelper.SetDecoderPrivateField<uint>(decoder, "m_nestingLevel", ++depth);

            encodeable.Decode(decoder);

            // Restores the shared count so that sibling fields read later see the same level as
            // before this object.
            Client.Types.EncodingHelper.SetDecoderPrivateField<uint>(decoder, "m_nestingLevel", --depth);

            return encodeable;
        }

        /// <summary>
        /// Reads an array of encodeable objects.
        /// </summary>
        public Array ReadEncodeableArray(Ua.IDecoder decoder, string fieldName, Type systemType, Ua.ExpandedNodeId encodeableTypeId = null)
        {
            int length = (int)Client.Types.EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "ReadArrayLength", new Type[0], new object[0]);
            // A length of -1 gives null, not an empty array.
            if (length == -1)
            {
                return null;
            }

            Array values = Array.CreateInstance(systemType, length);

            for (int ii = 0; ii < length; ii++)
            {
                // Each element is read with no field name and the same type id.
                values.SetValue(ReadEncodeable(decoder, null, systemType, encodeableTypeId), ii);
            }
            return values;
        }

        /// <summary>
        /// Reads an extension object.
        /// </summary>
        public Ua.ExtensionObject ReadExtensionObject(Ua.IDecoder decoder, string fieldName)
        {
            return decoder.ReadExtensionObject(fieldName);
        }

        /// <summary>
        /// Reads an array of extension objects.
        /// </summary>
        public Ua.ExtensionObjectCollection ReadExtensionObjectArray(Ua.IDecoder decoder, string fieldName)
        {
            return decoder.ReadExtensionObjectArray(fieldName);
        }

        /// <summary>
        /// Reads a variant from the decoder.
        /// </summary>
        public Ua.Variant ReadVariant(Ua.IDecoder decoder, string fieldName)
        {
            return decoder.ReadVariant(fieldName);
        }

        #endregion Public methods
    }
}
