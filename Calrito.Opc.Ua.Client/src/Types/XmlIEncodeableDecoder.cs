using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Calrito.Opc.Ua.Client.Types;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client.Types
{
    /// <summary>
    /// Encapsulates the encoder of IEncodeable objects.
    /// </summary>
    internal class XmlIEncodeableDecoder : IEncodeableDecoder
    {
        /// <summary>
        /// Reads the encodeable.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="systemType">Type of the system.</param>
        /// <param name="encodeableTypeId">The encodeable type identifier.</param>
        /// <returns></returns>
        public IEncodeable ReadEncodeable( IDecoder decoder, string fieldName, Type systemType, ExpandedNodeId encodeableTypeId)
        {
            // Checked up front because Activator.CreateInstance below would otherwise fail with a
            // less specific error.
            if (systemType == null)
            {
                throw new ArgumentNullException(nameof(systemType));
            }

            // systemType needs a public parameterless constructor; "as" turns a type without
            // IEncodeable into null, which is reported as a decoding error.
            IEncodeable encodeable = Activator.CreateInstance(systemType) as IEncodeable;

            // check if its a valid object.
            if (encodeable == null)
            {
                throw new ServiceResultException(StatusCodes.BadDecodingError, Utils.Format("Type does not support IEncodeable interface: '{0}'", systemType.FullName));
            }

            // set the encodeable type.
            if (encodeableTypeId != null)
            {
                // Only complex-type instances take the wire type id; other encodeables keep the
                // type id they define themselves.
                IComplexTypeInstance instance = encodeable as IComplexTypeInstance;

                if (instance != null)
                {
                    instance.TypeId = encodeableTypeId;
                }
            }

            // get private fields.
            XmlReader m_reader = EncodingHelper.GetDecoderPrivateField<XmlReader>(decoder, "m_reader");
            // The context supplies the nesting and array limits, and the namespace stack is needed
            // to recognise this field's end element.
            ServiceMessageContext m_context = EncodingHelper.GetDecoderPrivateField<ServiceMessageContext>(decoder, "m_context");
            Stack<string> m_namespaces = EncodingHelper.GetDecoderPrivateField<Stack<string>>(decoder, "m_namespaces");
            // This is a copy of the decoder's counter, so each change is written back through
            // SetDecoderPrivateField.
            uint m_nestingLevel = EncodingHelper.GetDecoderPrivateField<uint>(decoder, "m_nestingLevel");

            // check the nesting level for avoiding a stack overflow.
            if (m_nestingLevel > m_context.MaxEncodingNestingLevels)
            {
                // Rejects the message before going one level deeper, so a deeply nested message
                // cannot exhaust the stack through recursion.
                throw ServiceResultException.Create(StatusCodes.BadEncodingLimitsExceeded, "Maximum nesting level of {0} was exceeded", m_context.MaxEncodingNestingLevels);
            }

            // update the namespace and nesting level.
            EncodingHelper.SetDecoderPrivateField<uint>(decoder,"m_nestingLevel",++m_nestingLevel);

            // move to the element.
            if (((bool)EncodingHelper.ExecuteDecoderPrivateMethod(decoder,"BeginField", new Type[] { typeof(string), typeof(bool) }, fieldName, true)) == true)
            {
                // Child fields of the body are looked up in the XML namespace registered for
                // systemType, not in the enclosing field's namespace.
                XmlQualifiedName xmlname = EncodeableFactory.GetXmlName(systemType);

                // The push before Decode and the pop after it must stay paired, or later fields
                // resolve against the wrong namespace.
                decoder.PushNamespace(xmlname.Namespace);

                encodeable.Decode(decoder);

                decoder.PopNamespace();

                // Skips whitespace and comments so the loop below starts on a real node.
                m_reader.MoveToContent();

                // advance to the element after the end of the encodeable object.
                while (m_reader.NodeType != XmlNodeType.EndElement || m_reader.LocalName != fieldName || m_reader.NamespaceURI != m_namespaces.Peek())
                {
                    // NodeType None means the reader ran out of input before the field's end tag.
                    if (m_reader.NodeType == XmlNodeType.None)
                    {
                        throw new ServiceResultException(
                            StatusCodes.BadDecodingError,
                            Utils.Format("Unexpected end of stream decoding field '{0}' for type '{1}'.", fieldName, systemType.FullName));
                    }

                    // Skip consumes whole subtrees, so elements the type's Decode did not read,
                    // including nested ones, are passed over in one step each.
                    m_reader.Skip();
                    m_reader.MoveToContent();
                } 

                // done with the field.
                EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "EndField", new Type[] { typeof(string) }, fieldName);
            }

            // update the nesting level.
            EncodingHelper.SetDecoderPrivateField<uint>(decoder, "m_nestingLevel", --m_nestingLevel);
            --m_nestingLevel;

            // return the decoded object.
            return encodeable;
        }
        /// <summary>
        /// Reads the encodeable array.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="systemType">Type of the system.</param>
        /// <param name="encodeableTypeId">The encodeable type identifier.</param>
        /// <returns></returns>
        public Array ReadEncodeableArray(IDecoder decoder, string fieldName, Type systemType, ExpandedNodeId encodeableTypeId)
        {
            // The array element type comes from systemType, so it cannot be null.
            if (systemType == null)
            {
                throw new ArgumentNullException(nameof(systemType));
            }

            bool isNil = false;

            ServiceMessageContext m_context = EncodingHelper.GetDecoderPrivateField<ServiceMessageContext>(decoder, "m_context");
            IEncodeableCollection encodeables = new IEncodeableCollection();
            // BeginField fills the third slot as an out parameter, which is read back below.
            object[] beginFieldArgs = new object[] { fieldName, true, null };

            // look for element.
            if (((bool)EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "BeginField", new Type[] { typeof(string), typeof(bool), typeof(bool) }, beginFieldArgs)) == true)
            {
                isNil = (bool)beginFieldArgs[2];
                // Each array element is an XML element named after the type's XML name, not after
                // the field.
                XmlQualifiedName xmlname = EncodeableFactory.GetXmlName(systemType);

                decoder.PushNamespace(xmlname.Namespace);

                while (((bool)EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "MoveToElement", new Type[] { typeof(string) }, xmlname.Name)) == true)
                {
                    // Each element goes through ReadEncodeable, so the nesting limit also applies
                    // per item.
                    encodeables.Add(ReadEncodeable(decoder, xmlname.Name, systemType, encodeableTypeId));
                }

                // check for length errors.
                if (m_context.MaxArrayLength > 0 && m_context.MaxArrayLength < encodeables.Count)
                {
                    throw new ServiceResultException(StatusCodes.BadEncodingLimitsExceeded);
                }

                // Namespace is popped before EndField so that EndField matches the field in the
                // outer namespace.
                decoder.PopNamespace();

                // done with the field.
                EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "EndField", new Type[] { typeof(string) }, fieldName);

                // copy the list into a new strongly typed array.
                Array array = Array.CreateInstance(systemType, encodeables.Count);

                // Copies into an array of systemType so callers get a typed array rather than
                // IEncodeable[].
                for (int ii = 0; ii < encodeables.Count; ii++)
                {
                    array.SetValue(encodeables[ii], ii);
                }

                // return the decoded value.
                return array;
            }

            // check if non-empty array of null is returned.
            if (isNil)
            {
                return null;
            }

            // return an array with zero elements.
            return Array.CreateInstance(systemType, 0);
        }


        /// <summary>
        /// Reads the extension object.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns></returns>
        public ExtensionObject ReadExtensionObject(IDecoder decoder, string fieldName)
        {
            // move to the element.
            if (((bool)EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "BeginField", new Type[] { typeof(string), typeof(bool) }, fieldName, true)) == false)
            {
                // A missing field gives null rather than an empty extension object.
                return null;
            }

            // read the type of object in the body.
            decoder.PushNamespace(Namespaces.OpcUaXsd);

            // TypeId is read before Body because it decides how the body is decoded.
            NodeId typeId = decoder.ReadNodeId("TypeId");

            ServiceMessageContext m_context = EncodingHelper.GetDecoderPrivateField<ServiceMessageContext>(decoder, "m_context");
            // Converts the type id to its namespace URI form so the factory lookup does not depend
            // on the server's namespace indexes.
            ExpandedNodeId absoluteId = NodeId.ToExpandedNodeId(typeId, m_context.NamespaceUris);
            // A non-null id whose namespace is not in the table is only traced; decoding continues
            // with a null absolute id.
            if (!NodeId.IsNull(typeId) && NodeId.IsNull(absoluteId))
            {
                Utils.Trace("Cannot de-serialized extension objects if the NamespaceUri is not in the NamespaceTable: Type = {0}", typeId);
            }

            // check for a null body.
            if (!((bool)EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "BeginField", new Type[] { typeof(string), typeof(bool) }, "Body", true)) == true)
            {
                // With no Body element, the extension object keeps only its type id.
                decoder.PopNamespace();
                EncodingHelper.ExecuteDecoderPrivateMethod(decoder,"EndField", new Type[] { typeof(string) }, fieldName);
                return new ExtensionObject(absoluteId);
            }

            // read the extension object body.
            object body = ReadExtensionObjectBody(decoder, absoluteId);

            // done with the field.
            EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "EndField", new Type[] { typeof(string) }, "Body");
            // Pops the OpcUaXsd namespace pushed for TypeId and Body before the outer field is
            // closed.
            decoder.PopNamespace();
            EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "EndField", new Type[] { typeof(string) }, fieldName);

            // get absolute type id for the wrapper.
            IEncodeable encodeable = body as IEncodeable;

            // A decoded body's own TypeId replaces the id read from the wire, so the wrapper
            // reports the body's actual type.
            if (encodeable != null)
            {
                absoluteId = encodeable.TypeId;
            }

            // return the extension object.
            return new ExtensionObject(absoluteId, body);
        }

        /// <summary>
        /// Reads the body of an extension object.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        /// <param name="typeId">The type identifier of the body.</param>
        /// <returns></returns>
        private object ReadExtensionObjectBody(IDecoder decoder, ExpandedNodeId typeId)
        {
            // get private fields.
            XmlReader m_reader = EncodingHelper.GetDecoderPrivateField<XmlReader>(decoder, "m_reader");
            ServiceMessageContext m_context = EncodingHelper.GetDecoderPrivateField<ServiceMessageContext>(decoder, "m_context");

            // Positions on the body's first element so its name and namespace can be checked.
            m_reader.MoveToContent();

            // check for a binary encoded body.
            if (m_reader.LocalName == "ByteString" && m_reader.NamespaceURI == Namespaces.OpcUaXsd)
            {
                // A ByteString body is returned as raw bytes without trying to resolve the type.
                decoder.PushNamespace(Namespaces.OpcUaXsd);
                byte[] bytes = decoder.ReadByteString("ByteString");
                decoder.PopNamespace();
                return bytes;
            }

            // check for a known type.
            Type systemType = m_context.Factory.GetSystemType(typeId);

            // Only types registered in the context's factory are decoded into objects; anything
            // else is kept as XML.
            if (systemType != null)
            {
                // The body element's own namespace is pushed so ReadEncodeable matches its start
                // and end tags.
                decoder.PushNamespace(m_reader.NamespaceURI);
                IEncodeable encodeable = ReadEncodeable(decoder, m_reader.LocalName, systemType, typeId);
                decoder.PopNamespace();
                return encodeable;
            }

            // return the body as an XML element.
            XmlDocument document = new XmlDocument();
            // ReadOuterXml consumes the whole element, leaving the decoder's reader just past the
            // body.
            StringReader stringReader = new StringReader(m_reader.ReadOuterXml());
            XmlReaderSettings settings = new XmlReaderSettings();
            // Prohibiting DTDs keeps the re-parsed body from expanding entity declarations.
            settings.DtdProcessing = DtdProcessing.Prohibit;

            using (XmlReader reader = XmlReader.Create(stringReader, settings))
            {
                document.Load(reader);
            }

            // The caller receives an XmlElement, so unknown bodies keep their XML intact.
            return document.DocumentElement;
        }

        /// <summary>
        /// Reads the extension object array.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns></returns>
        public ExtensionObjectCollection ReadExtensionObjectArray(IDecoder decoder, string fieldName)
        {
            bool isNil = false;

            ExtensionObjectCollection extensions = new ExtensionObjectCollection();
            ServiceMessageContext m_context = EncodingHelper.GetDecoderPrivateField<ServiceMessageContext>(decoder, "m_context");
            // The third slot receives BeginField's out value.
            object[] beginFieldArgs = new object[] { fieldName, true, null };

            // look for element.
            if (((bool)EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "BeginField", new Type[] { typeof(string), typeof(bool), typeof(bool) }, beginFieldArgs)) == true)
            {
                isNil = (bool)beginFieldArgs[2];

                decoder.PushNamespace(Namespaces.OpcUaXsd);

                // Only children named ExtensionObject in OpcUaXsd are read; the loop ends at the
                // first other element.
                while (((bool)EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "MoveToElement", new Type[] { typeof(string) }, "ExtensionObject")) == true)
                {
                    extensions.Add(this.ReadExtensionObject(decoder, "ExtensionObject"));
                }

                // check for length errors.
                if (m_context.MaxArrayLength > 0 && m_context.MaxArrayLength < extensions.Count)
                {
                    // The count is checked only after all items are read; a MaxArrayLength of 0
                    // means no limit.
                    throw new ServiceResultException(StatusCodes.BadEncodingLimitsExceeded);
                }

                decoder.PopNamespace();

                // done with the field.
                EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "EndField", new Type[] { typeof(string) }, fieldName);

                // return the decoded value.
                return extensions;
            }

            // check if non-empty array of null is returned.
            if (isNil)
            {
                return null;
            }

            // return an array with zero elements.
            return extensions;
        }
        /// <summary>
        /// Reads the variant object.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns></returns>
        public Variant ReadVariant(IDecoder decoder, string fieldName)
        {
            // get private members.
            ServiceMessageContext m_context = EncodingHelper.GetDecoderPrivateField<ServiceMessageContext>(decoder, "m_context");
            // The Variant nesting check shares the decoder's counter with ReadEncodeable, so mixed
            // nesting of variants and structures counts toward one limit.
            uint m_nestingLevel = EncodingHelper.GetDecoderPrivateField<uint>(decoder, "m_nestingLevel");

            // check the nesting level for avoiding a stack overflow.
            if (m_nestingLevel > m_context.MaxEncodingNestingLevels)
            {
                throw ServiceResultException.Create(StatusCodes.BadEncodingLimitsExceeded, "Maximum nesting level of {0} was exceeded", m_context.MaxEncodingNestingLevels);
            }

            // The counter goes up before any nested read and is restored below on the normal
            // return path.
            EncodingHelper.SetDecoderPrivateField<uint>(decoder, "m_nestingLevel", ++m_nestingLevel);

            // move to the element.
            Variant value = new Variant();

            if (((bool)EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "BeginField", new Type[] { typeof(string), typeof(bool) }, fieldName, true)) == true)
            {
                decoder.PushNamespace(Namespaces.OpcUaXsd);

                // look for the start of the value.
                if (((bool)EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "BeginField", new Type[] { typeof(string), typeof(bool) }, "Value", true)) == true)
                {
                    // read the value from the stream.
                    try
                    {
                        TypeInfo typeInfo = null;
                        // Passing the decoder as XmlDecoder means a decoder of another type
                        // reaches ReadVariantContents as null.
                        object content = this.ReadVariantContents(decoder as XmlDecoder, out typeInfo);
                        value = new Variant(content, typeInfo);
                    }
                    catch (Exception e)
                    {
                        Utils.Trace(e, "Error reading variant.");
                        // A bad value becomes a Bad status variant instead of failing the whole
                        // message, so decoding of the enclosing structure can continue.
                        value = new Variant(StatusCodes.BadEncodingError);
                    }

                    // done with the value field.
                    EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "EndField", new Type[] { typeof(string) }, "Value");
                }

                // Pops the OpcUaXsd namespace pushed for the Value element before the variant
                // field is closed.
                decoder.PopNamespace();

                // done with the variant field.
                 EncodingHelper.ExecuteDecoderPrivateMethod(decoder, "EndField", new Type[] { typeof(string) }, fieldName);
            }

            // Writes the decremented counter back so sibling fields start from the same depth.
            EncodingHelper.SetDecoderPrivateField<uint>(decoder, "m_nestingLevel", --m_nestingLevel);
            return value;
        }


        /// <summary>
        /// Reads the value (a scalar value or an array) from the XML decoder.
        /// </summary>
        /// <param name="xmlDecoder"></param>
        /// <param name="typeInfo">The type Info.</param>
        /// <returns></returns>
        public object ReadVariantContents(XmlDecoder xmlDecoder, out TypeInfo typeInfo)
        {
            // Unknown stays as the result when a list has no decodable content and null is
            // returned.
            typeInfo = TypeInfo.Unknown;

            // get the private reader members.
            XmlReader m_reader = EncodingHelper.GetDecoderPrivateField<XmlReader>(xmlDecoder, "m_reader");
            Stack<string> m_namespaces = EncodingHelper.GetDecoderPrivateField<Stack<string>>(xmlDecoder, "m_namespaces"); 

            // advance to the element.
            while (m_reader.NodeType != XmlNodeType.Element)
            {
                // Advances past whitespace and other non-element nodes; the element's local name
                // identifies the variant type.
                m_reader.Read();
            }

            string field = m_reader.LocalName;

            // A "ListOf" prefix marks an array, e.g. "ListOfVariant" gives element type "Variant".
            if (field.StartsWith("ListOf", StringComparison.Ordinal))
            {
                switch (field.Substring("ListOf".Length))
                {
                    case "ExtensionObject":
                        {
                            // The list element sits in the OpcUaXsd namespace, so it is pushed
                            // directly onto the decoder's stack for the duration of the read.
                            m_namespaces.Push(Namespaces.OpcUaXsd);
                            typeInfo = TypeInfo.Arrays.ExtensionObject;
                            ExtensionObjectCollection extensions = ReadExtensionObjectArray(xmlDecoder, field);
                            m_namespaces.Pop();

                            if (extensions != null)
                            {
                                return extensions.ToArray();
                            }

                            break;
                        }

                    case "Variant":
                        {
                            m_namespaces.Push(Namespaces.OpcUaXsd);
                            typeInfo = TypeInfo.Arrays.Variant;
                            VariantCollection variants = ReadVariantArray(xmlDecoder, field);
                            m_namespaces.Pop();

                            if (variants != null)
                            {
                                return variants.ToArray();
                            }

                            break;
                        }
                    // Lists of built-in types are left to the standard decoder.
                    default:
                        {
                            // return generic array.
                            return xmlDecoder.ReadVariantContents(out typeInfo);
                        }
                }

                // Reached only when an ExtensionObject or Variant list comes back null.
                return null;
            }

            // Scalar extension objects are handled here so their bodies go through the lookup
            // above instead of the standard decoder's.
            if (field == "ExtensionObject")
            {
                m_namespaces.Push(Namespaces.OpcUaXsd);
                typeInfo = TypeInfo.Scalars.ExtensionObject;
                ExtensionObject extension = ReadExtensionObject(xmlDecoder, field);
                m_namespaces.Pop();
                return extension;
            }

            // All other scalars are decoded by the standard decoder.
            return xmlDecoder.ReadVariantContents(out typeInfo);
        }

        /// <summary>
        /// Reads an array of Variants from the XML decoder.
        /// </summary>
        /// <param name="xmlDecoder"></param>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns></returns>
        public VariantCollection ReadVariantArray(XmlDecoder xmlDecoder, string fieldName)
        {
            bool isNil = false;

            // get the private reader members.
            ServiceMessageContext m_context = EncodingHelper.GetDecoderPrivateField<ServiceMessageContext>(xmlDecoder, "m_context");
            EncodingHelper.GetDecoderPrivateField<Stack<string>>(xmlDecoder, "m_namespaces");

            VariantCollection array = new VariantCollection();
            object[] beginFieldArgs = new object[] { fieldName, true, null };

            // look for element.
            if (((bool)EncodingHelper.ExecuteDecoderPrivateMethod(xmlDecoder, "BeginField", new Type[] { typeof(string), typeof(bool), typeof(bool) }, beginFieldArgs)) == true)
            {
                isNil = (bool)beginFieldArgs[2];

                xmlDecoder.PushNamespace(Namespaces.OpcUaXsd);

                // Each Variant child goes through ReadVariant, so every element is depth-checked
                // and may itself hold a list.
                while (((bool)EncodingHelper.ExecuteDecoderPrivateMethod(xmlDecoder, "MoveToElement", new Type[] { typeof(string) }, "Variant")) == true)
                {
                    array.Add(this.ReadVariant(xmlDecoder, "Variant"));
                }

                // check for length errors.
                if (m_context.MaxArrayLength > 0 && m_context.MaxArrayLength < array.Count)
                {
                    // Counted after reading all items; a MaxArrayLength of 0 disables the check.
                    throw new ServiceResultException(StatusCodes.BadEncodingLimitsExceeded);
                }

                xmlDecoder.PopNamespace();

                // done with the field.
                EncodingHelper.ExecuteDecoderPrivateMethod(xmlDecoder, "EndField", new Type[] { typeof(string) }, fieldName);

                // return the decoded value.
                return array;
            }

            // check if non-empty array of null is returned.
            if (isNil)
            {
                return null;
            }

            // return an array with zero elements.
            return array;
        }
    }
}
