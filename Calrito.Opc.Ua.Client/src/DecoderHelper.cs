using System;
using Opc.Ua;
using Calrito.Opc.Ua.Client.Types;

namespace Calrito.Opc.Ua.Client
{
    /// <summary>
    /// Helper methods for the Calrito end user OPC calls.
    /// </summary>
    public static class DecoderHelper
    {
        /// <summary>
        /// Decodes the extension object.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns></returns>
        public static ExtensionObject DecodeExtensionObject(IDecoder decoder, string fieldName)
        {
            // Every helper fetches the IEncodeableDecoder matching this decoder first and passes
            // the same decoder on, so reading resumes at the decoder's current position.
            IEncodeableDecoder encodeableDecoder = EncodingHelper.GetEncodeableDecoder(decoder);
            return encodeableDecoder.ReadExtensionObject(decoder, fieldName);
        }

        /// <summary>
        /// Decodes the extension object array.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns></returns>
        public static ExtensionObjectCollection DecodeExtensionObjectArray(IDecoder decoder, string fieldName)
        {
            // The returned collection comes straight from the encodeable decoder, so it follows
            // that decoder's rules for a missing or nil field.
            IEncodeableDecoder encodeableDecoder = EncodingHelper.GetEncodeableDecoder(decoder);
            return encodeableDecoder.ReadExtensionObjectArray(decoder, fieldName);
        }


        /// <summary>
        /// Decodes the variant.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns></returns>
        public static Variant DecodeVariant(IDecoder decoder, string fieldName)
        {
            // The nesting-depth limit is enforced inside ReadVariant and not here, so callers get
            // it without checking themselves.
            IEncodeableDecoder encodeableDecoder = EncodingHelper.GetEncodeableDecoder(decoder);
            return encodeableDecoder.ReadVariant(decoder, fieldName);
        }

        /// <summary>
        /// Decodes the encodeable.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="systemType">Type of the system.</param>
        /// <param name="encodeableTypeId">The encodeable type identifier.</param>
        /// <returns></returns>
        public static IEncodeable DecodeEncodeable(IDecoder decoder, string fieldName, Type systemType, ExpandedNodeId encodeableTypeId)
        {
            // systemType must be non-null and implement IEncodeable, or the encodeable decoder
            // throws before anything is read.
            IEncodeableDecoder encodeableDecoder = EncodingHelper.GetEncodeableDecoder(decoder);
            return encodeableDecoder.ReadEncodeable(decoder, fieldName, systemType, encodeableTypeId);
        }

        /// <summary>
        /// Decodes the encodeable array.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="systemType">Type of the system.</param>
        /// <param name="encodeableTypeId">The encodeable type identifier.</param>
        /// <returns></returns>
        public static Array DecodeEncodeableArray(IDecoder decoder, string fieldName, Type systemType, ExpandedNodeId encodeableTypeId)
        {
            // The result is an array typed as systemType, not an untyped object array, so callers
            // can cast it directly.
            IEncodeableDecoder encodeableDecoder = EncodingHelper.GetEncodeableDecoder(decoder);
            return encodeableDecoder.ReadEncodeableArray(decoder, fieldName, systemType, encodeableTypeId);
        }


    }
}
