using System;
using System.Diagnostics.CodeAnalysis;
using Calrito.Opc.Ua.Client.Types;
using Newtonsoft.Json;
using Opc.Ua;


namespace Calrito.Opc.Ua.Client.Types
{
    using Ua = global::Opc.Ua;

    /// <summary>
    /// Decodes objects from a stream.
    /// </summary>
    internal interface IEncodeableDecoder
    {
        /// <summary>
        /// Reads the IEncodeable in encoded form from the decoder.
        /// </summary>
        Ua.IEncodeable ReadEncodeable(Ua.IDecoder decoder, string fieldName, Type systemType, ExpandedNodeId encodeableTypeId = null);

        /// <summary>
        /// Reads an array of encodeable objects.
        /// </summary>
        Array ReadEncodeableArray(Ua.IDecoder decoder, string fieldName, Type systemType, ExpandedNodeId encodeableTypeId = null);

        /// <summary>
        /// Reads an extension object.
        /// </summary>
        Ua.ExtensionObject ReadExtensionObject(Ua.IDecoder decoder, string fieldName);

        /// <summary>
        /// Reads an array of extension objects.
        /// </summary>
        ExtensionObjectCollection ReadExtensionObjectArray(Ua.IDecoder decoder, string fieldName);

        /// <summary>
        /// Reads a variant from the decoder.
        /// </summary>
        Variant ReadVariant(Ua.IDecoder decoder, string fieldName);
    }
}
