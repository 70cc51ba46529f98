/*
 * Decodes encodeable objects, extension objects and variants from a JsonDecoder by working on its
 * parsed tokens. Each method reads its token with ReadField and pushes it onto the decoder's
 * private stack, so that nested decoder reads resolve field names against it. It pops the token in
 * a finally block, which keeps the stack balanced even when decoding throws. The nesting depth and
 * the message context come from the decoder's private fields through EncodingHelper. Array fields
 * and variant bodies are read by invoking the decoder's private ReadArrayField, ReadVariantBody
 * and ReadVariantArrayBody methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client.Types
{
    using Ua = global::Opc.Ua;

    /// <summary>
    /// Json Encodeable Decoder Class
    /// </summary>
    internal class JsonIEncodeableDecoder : IEncodeableDecoder
    {
        #region Public methods

        public Ua.IEncodeable ReadEncodeable(Ua.IDecoder decoder, string fieldName, Type systemType, Ua.ExpandedNodeId encodeableTypeId = null)
        {
            if (systemType == null)
            {
                throw new ArgumentNullException(nameof(systemType));
            }
            object token = null;
            // When the field is absent, this returns null rather than throwing.
            // ReadExtensionObject relies on that null and turns it into ExtensionObject.Null.
            if (!((Ua.JsonDecoder)decoder).ReadField(fieldName, out token))
            {
                //nothing was decoded
                return null;
            }

            Ua.IEncodeable encodeable = Activator.CreateInstance(systemType) as Ua.IEncodeable;

            // check for valid type.
            if (encodeable == null)
            {
                throw new ServiceResultException(StatusCodes.BadDecodingError,
                    Ua.Utils.Format("Type does not support IEncodeable interface: '{0}'", systemType.FullName));
            }

            // set the instances type id.
            if (encodeableTypeId != null && encodeable is Ua.IComplexTypeInstance ctInstance)
            {
                ctInstance.TypeId = encodeableTypeId;
            }

            uint depth = Client.Types.EncodingHelper.GetDecoderPrivateField<uint>(decoder, "m_nestingLevel");
            Ua.ServiceMessageContext ServiceContext = Client.Types.EncodingHelper.GetDecoderPrivateField<Ua.ServiceMessageContext>(decoder, "m_context");
            var m_stack = Client.Types.EncodingHelper.GetDecoderPrivateField<Stack<object>>(decoder, "m_stack");

            // This is the same rule as the binary decoder: the check runs before the increment, so
            // a depth equal to the limit is still accepted.
            if (depth > ServiceContext.MaxEncodingNestingLevels)
            {
                throw ServiceResultException.Create(StatusCodes.BadEncodingLimitsExceeded, "Maximum nesting level of {0} was exceeded", ServiceContext.MaxEncodingNestingLevels);
            }
            Client.Types.EncodingHelper.SetDecoderPrivateField<uint>(decoder, "m_nestingLevel", ++depth);

            try
            {
                // The token becomes the current object while Decode reads its fields, and the
                // finally pops it even if Decode throws.
                m_stack.Push(token);
                encodeable.Decode(decoder);
            }
            finally
            {
                m_stack.Pop();
            }

            Client.Types.EncodingHelper.SetDecoderPrivateField<uint>(decoder, "m_nestingLevel", --depth);
            return encodeable;
        }

        public Array ReadEncodeableArray(Ua.IDecoder decoder, string fieldName, Type systemType, ExpandedNodeId encodeableTypeId = null)
        {
            if (systemType == null)
            {
                throw new ArgumentNullException(nameof(systemType));
            }

            object[] arguments = new object[] { fieldName, null };
            // ReadArrayField fills its second parameter as an out argument. Invoke writes that
            // value back into arguments[1], and ExecuteDecoderPrivateMethod matches the by-ref
            // parameter against typeof(List<object>), so the list is taken from arguments
            // afterwards.
            if (!(bool)Client.Types.EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "ReadArrayField", new Type[] { typeof(string), typeof(List<object>) }, arguments))
            {
                //array is null
                return Array.CreateInstance(systemType, 0);
            }
            List<object> array = arguments[1] as List<object>;

            Array values = Array.CreateInstance(systemType, array.Count);

            var m_stack = Client.Types.EncodingHelper.GetDecoderPrivateField<Stack<object>>(decoder, "m_stack");

            // decode the array.
            for (int ii = 0; ii < array.Count; ii++)
            {
                try
                {
                    // Each element is pushed as the current token before ReadEncodeable reads it
                    // with a null field name, and it is popped in the finally block even if
                    // decoding fails.
                    m_stack.Push(array[ii]);
                    Ua.IEncodeable encodeable = ReadEncodeable(decoder, null, systemType, encodeableTypeId);
                    values.SetValue(encodeable, ii);
                }
                finally
                {
                    m_stack.Pop();
                }
            }
            return values;
        }

        public Ua.ExtensionObject ReadExtensionObject(Ua.IDecoder decoder, string fieldName)
        {
            // ExtensionObject.Null is returned for an absent field, a non-object token, an empty
            // XML or JSON body, and a null encodeable.
            Ua.ExtensionObject extension = Ua.ExtensionObject.Null;
            object token = null;
            if (!((Ua.JsonDecoder)decoder).ReadField(fieldName, out token))
            {
                return extension;
            }

            // Only JSON objects, which are parsed as Dictionary<string, object>, can hold TypeId,
            // Encoding and Body. Any other token yields the null extension.
            if (!(token is Dictionary<string, object> value))
            {
                return extension;
            }

            var ServiceMessageContext = Client.Types.EncodingHelper.GetDecoderPrivateField<Ua.ServiceMessageContext>(decoder, "m_context");
            var m_stack = Client.Types.EncodingHelper.GetDecoderPrivateField<Stack<object>>(decoder, "m_stack");

            try
            {
                m_stack.Push(value);

                // read the type id.
                Ua.ExpandedNodeId typeId = decoder.ReadExpandedNodeId("TypeId");
                // A relative id is mapped through the namespace table. If its namespace URI is not
                // in the table, absoluteId is null, so the original id is kept and a trace is
                // written.
                Ua.ExpandedNodeId absoluteId = (typeId.IsAbsolute)
                    ? typeId
                    : Ua.NodeId.ToExpandedNodeId(Ua.ExpandedNodeId.ToNodeId(typeId, ServiceMessageContext.NamespaceUris), ServiceMessageContext.NamespaceUris);
                if (!Ua.NodeId.IsNull(typeId) && Ua.NodeId.IsNull(absoluteId))
                {
                    Ua.Utils.Trace("Cannot de-serialized extension objects if the NamespaceUri is not in the NamespaceTable: Type = {0}", typeId);
                }
                else
                {
                    typeId = absoluteId;
                }

                // read the encoding type.
                byte encoding = decoder.ReadByte("Encoding");

                // return a object if no body - a null encodeable is sometimes useful.
                if (encoding == (byte)ExtensionObjectEncoding.Binary)
                {
                    byte[] body = decoder.ReadByteString("Body");
                    // A missing binary body becomes an empty byte array, so a binary extension
                    // object always carries a non-null byte body.
                    return new Ua.ExtensionObject(typeId, body ?? Array.Empty<byte>());
                }

                // return the xml body.
                if (encoding == (byte)ExtensionObjectEncoding.Xml)
                {
                    System.Xml.XmlElement body = decoder.ReadXmlElement("Body");

                    if (body == null)
                    {
                        return extension;
                    }

                    return new Ua.ExtensionObject(typeId, body);
                }

                // return the encodeable object.
                if (encoding == (byte)ExtensionObjectEncoding.Json)
                {
                    string body = decoder.ReadString("Body");

                    if (String.IsNullOrEmpty(body))
                    {
                        return extension;
                    }

                    return new Ua.ExtensionObject(typeId, body);
                }

                // find the system type.
                Type systemType = ServiceMessageContext.Factory.GetSystemType(typeId);

                if (systemType != null)
                {
                    // read the encodeable type.
                    Ua.IEncodeable encodeable = ReadEncodeable(decoder, "Body", systemType, typeId);

                    if (encodeable == null)
                    {
                        return extension;
                    }

                    return new Ua.ExtensionObject(typeId, encodeable);
                }

                // build json dump
                MemoryStream stream = new MemoryStream();
                // Disposing the writer flushes it into the stream before ToArray, which still
                // works on a closed MemoryStream.
                using (JsonTextWriter writer = new JsonTextWriter(new StreamWriter(stream)))
                {
                    EncodeAsJson(writer, token);
                }
                return new Ua.ExtensionObject(typeId, stream.ToArray());
            }
            finally
            {
                m_stack.Pop();
            }
        }

        /// <summary>
        /// Rebuilds JSON from parsed tokens by recursion. Dictionaries become objects,
        /// List&lt;object&gt; becomes arrays, and anything else is written as a value. For example,
        /// {"a":[1,2]} is written back with the same shape.
        /// </summary>
        private void EncodeAsJson(JsonTextWriter writer, object value)
        {
            if (value is Dictionary<string, object> dictionary)
            {
                writer.WriteStartObject();
                foreach (KeyValuePair<string, object> field in dictionary)
                {
                    writer.WritePropertyName(field.Key);
                    EncodeAsJson(writer, field.Value);
                }
                writer.WriteEndObject();
                return;
            }

            if (value is List<object> array)
            {
                writer.WriteStartArray();
                foreach (object item in array)
                {
                    EncodeAsJson(writer, item);
                }
                writer.WriteEndArray();
                return;
            }

            writer.WriteValue(value);
        }

        public Ua.ExtensionObjectCollection ReadExtensionObjectArray(Ua.IDecoder decoder, string fieldName)
        {
            Ua.ExtensionObjectCollection values = new Ua.ExtensionObjectCollection();

            List<object> array = null;
            object[] arguments = new object[] { fieldName, null };
            // This uses the same out-argument pattern as ReadEncodeableArray. A false result gives
            // an empty collection rather than null.
            bool result = (bool)Client.Types.EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "ReadArrayField", new Type[] { typeof(string), typeof(List<object>) }, arguments);
            array = arguments[1] as List<object>;

            if (!result)
            {
                return values;
            }

            var m_stack = Client.Types.EncodingHelper.GetDecoderPrivateField<Stack<object>>(decoder, "m_stack");

            // decode the array.
            for (int ii = 0; ii < array.Count; ii++)
            {
                try
                {
                    // The element becomes the current token, so ReadExtensionObject with a null
                    // field name reads this element.
                    m_stack.Push(array[ii]);

                    Ua.ExtensionObject value = ReadExtensionObject(decoder, null);

                    values.Add(value);
                }
                finally
                {
                    m_stack.Pop();
                }
            }
            return values;
        }

        public Ua.Variant ReadVariant(Ua.IDecoder decoder, string fieldName)
        {
            object token = null;
            if (!((Ua.JsonDecoder)decoder).ReadField(fieldName, out token))
            {
                return Ua.Variant.Null;
            }

            if (!(token is Dictionary<string, object> variant))
            {
                return Ua.Variant.Null;
            }

            // The depth goes up inside the try block, and the finally both lowers it and pops the
            // stack. Both are therefore restored on every exit, including the early Variant.Null
            // returns.
            uint depth = Client.Types.EncodingHelper.GetDecoderPrivateField<uint>(decoder, "m_nestingLevel");
            Ua.ServiceMessageContext ServiceContext = Client.Types.EncodingHelper.GetDecoderPrivateField<Ua.ServiceMessageContext>(decoder, "m_context");
            var m_stack = Client.Types.EncodingHelper.GetDecoderPrivateField<Stack<object>>(decoder, "m_stack");

            if (depth > ServiceContext.MaxEncodingNestingLevels)
            {
                throw ServiceResultException.Create(StatusCodes.BadEncodingLimitsExceeded, "Maximum nesting level of {0} was exceeded", ServiceContext.MaxEncodingNestingLevels);
            }

            try
            {
                Client.Types.EncodingHelper.SetDecoderPrivateField<uint>(decoder, "m_nestingLevel", ++depth);
                m_stack.Push(variant);

                // read the type.
                Ua.BuiltInType type = (Ua.BuiltInType)decoder.ReadByte("Type");

                // look up the body.
                if (!(m_stack.Peek() is Dictionary<string, object> encoded) || !encoded.TryGetValue("Body", out token))
                {
                    // return empty variant.
                    return Ua.Variant.Null;
                }

                Ua.Variant value;

                // The body's shape selects the path. A JSON list goes through the array reader and
                // then the Dimensions check. A scalar returns at once, without reading Dimensions.
                if (token is Array)
                {
                    value = ReadVariantBody(decoder, "Body", type);
                }
                else
                {
                    if (token is List<object>)
                    {
                        value = ReadVariantArrayBody(decoder, "Body", type);
                    }
                    else
                    {
                        return ReadVariantBody(decoder, "Body", type);
                    }
                }

                // More than one dimension turns the flat array into a Matrix. For example, six
                // Int32 values with Dimensions [2,3] become a 2 by 3 matrix. A single dimension
                // leaves the plain array.
                Ua.Int32Collection dimensions = decoder.ReadInt32Array("Dimensions");

                // construct matrix.
                if (value.Value is Array && dimensions != null && dimensions.Count > 1)
                {
                    value = new Ua.Variant(new Ua.Matrix((Array)value.Value, type, dimensions.ToArray()));
                }

                return value;
            }
            finally
            {
                Client.Types.EncodingHelper.SetDecoderPrivateField<uint>(decoder, "m_nestingLevel", --depth);
                m_stack.Pop();
            }
        }

        #endregion Public methods

        #region Private methods

        private Ua.Variant ReadVariantBody(Ua.IDecoder decoder, string fieldName, Ua.BuiltInType type)
        {
            // Extension objects are handled here, not by the decoder's own method, so that nested
            // extension objects also go through this class's ReadExtensionObject.
            if (type == Ua.BuiltInType.ExtensionObject)
            {
                return new Ua.Variant(ReadExtensionObject(decoder, fieldName), Ua.TypeInfo.Scalars.ExtensionObject);
            }

            // Anything that is not a Variant, including null when no matching method is found,
            // becomes Variant.Null.
            object result = Client.Types.EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "ReadVariantBody", new Type[] { typeof(string), typeof(Ua.BuiltInType) }, new object[] { fieldName, type });
            if (result is Ua.Variant)
            {
                return (Ua.Variant)result;
            }
            return Ua.Variant.Null;
        }

        /// <summary>
        /// Variant Array, handled on object level
        /// </summary>
        private Ua.Variant ReadVariantArrayBody(Ua.IDecoder decoder, string fieldName, Ua.BuiltInType type)
        {
            // An array of extension objects is routed through ReadExtensionObjectArray for the
            // same reason, and it is wrapped with the extension-object array type info.
            if (type == Ua.BuiltInType.ExtensionObject)
            {
                Ua.ExtensionObjectCollection values = ReadExtensionObjectArray(decoder, fieldName);
                return new Ua.Variant(values, Ua.TypeInfo.Arrays.ExtensionObject);
            }

            // Like the scalar case, any non-Variant result is replaced by Variant.Null.
            object result = Client.Types.EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "ReadVariantArrayBody", new Type[] { typeof(string), typeof(Ua.BuiltInType) }, new object[] { fieldName, type });
            if (result is Ua.Variant)
            {
                return (Ua.Variant)result;
            }
            return Ua.Variant.Null;
        }

        #endregion Private methods
    }
}
