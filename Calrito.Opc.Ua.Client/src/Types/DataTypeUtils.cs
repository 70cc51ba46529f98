/*
 * Builds default values for OPC UA data types. GetDataTypeIdByName maps a field name of
 * DataTypeIds to its NodeId by reflection, and GetDefaultValueForDataType produces a scalar, a
 * one-dimensional array or a Matrix filled with per-element defaults. It resolves the CLR type
 * through the encodeable factory and falls back to the factory's type table for simple types.
 * Instances of types derived from BaseComplexTypeValue are then given their TypeId and initialized
 * against the same factory.
 */
using System;
using System.Reflection;
using System.Xml;
using Opc.Ua;
using TypeInfo = Opc.Ua.TypeInfo;
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace Calrito.Opc.Ua.Client.Types
{
    /// <summary>
    /// Provides helper functions for generic data types.
    /// </summary>
    public static class DataTypeUtils
    {
        /// <summary>
        /// Returns the DataTypeId for the specified name (found in the DataTypeIds class).
        /// </summary>
        /// <param name="dataTypeName">The field name.</param>
        public static NodeId GetDataTypeIdByName(string dataTypeName)
        {
            // The lookup is by exact field name on DataTypeIds, and GetValue(null) reads the
            // static field. The method returns null if no field has that name or its value is not
            // a NodeId.
            FieldInfo field = typeof(DataTypeIds).GetRuntimeField(dataTypeName);

            if (field != null)
            {
                return field.GetValue(null) as NodeId;
            }

            return null;
        }

        /// <summary>
        /// Gets the default value for the specified data type.
        /// </summary>
        /// <param name="dataTypeId">The data type id.</param>
        /// <param name="factory">The encodeable factory.</param>
        /// <param name="valueRank">The value rank.</param>
        /// <param name="arrayLength">The array length.</param>
        /// <param name="arrayDimensions">The array dimensions.</param>
        public static object GetDefaultValueForDataType(NodeId dataTypeId, IEncodeableFactory factory, int valueRank = ValueRanks.Scalar, int arrayLength = 0, int[] arrayDimensions = null)
        {
            // A single dimension stands in for a missing length, so arrayDimensions {5} with
            // arrayLength 0 gives 5 elements.
            if (arrayLength == 0 && arrayDimensions != null && arrayDimensions.Length == 1)
            {
                arrayLength = arrayDimensions[0];
            }

            Type systemType = TypeInfo.GetSystemType(dataTypeId, factory);

            // Types derived from BaseComplexTypeValue skip this block and are later created and
            // initialized directly.
            if (systemType == null || !systemType.IsSubclassOf(typeof(BaseComplexTypeValue)))
            {
                ITypeTable typeTable = EncodeableFactoryExtension.GetTypeTable(factory, new Domain());
                object defaultValue = null;

                // Only numeric identifiers in namespace 0 get these overrides; any other id goes
                // straight to the type-table default.
                if (dataTypeId.NamespaceIndex == 0 && dataTypeId.Identifier is uint identifier)
                {
                    switch (identifier)
                    {
                        case DataTypes.DateTime:
                        case DataTypes.Date:
                            defaultValue = DateTime.UtcNow;
                            break;
                        case DataTypes.AxisScaleEnumeration:
                            defaultValue = AxisScaleEnumeration.Linear;
                            break;
                    }
                }

                if (defaultValue == null)
                {
                    // The scalar default is asked for even when an array is wanted, because it
                    // supplies the element type below.
                    defaultValue = TypeInfo.GetDefaultValue(dataTypeId, ValueRanks.Scalar, typeTable);
                }

                // A scalar default found here is returned as is and never reaches the
                // initialization step at the end.
                if (defaultValue != null && valueRank == ValueRanks.Scalar)
                {
                    return defaultValue;
                }

                if (defaultValue != null)
                {
                    systemType = defaultValue.GetType();
                }

                // The built-in type is a last resort; Null, ExtensionObject and Variant give no
                // concrete element type, so systemType stays null and the method returns null.
                if (systemType == null && defaultValue == null)
                {
                    BuiltInType builtInType = TypeInfo.GetBuiltInType(dataTypeId, typeTable);

                    if (builtInType != BuiltInType.Null
                        && builtInType != BuiltInType.ExtensionObject
                        && builtInType != BuiltInType.Variant)
                    {
                        systemType = TypeInfo.GetSystemType(builtInType, ValueRanks.Scalar);
                    }
                }
            }

            object result = null;

            if (systemType != null)
            {
                if (valueRank != ValueRanks.Scalar)
                {
                    // For a multi-dimensional rank the flat length is the product of the
                    // dimensions: {2, 3} gives 6, and an empty dimension list gives 0.
                    if (arrayDimensions != null && valueRank != ValueRanks.OneDimension)
                    {
                        if (arrayDimensions.Length == 0)
                        {
                            arrayLength = 0;
                        }
                        else
                        {
                            int totalLength = 1;
                            foreach (int dimension in arrayDimensions)
                            {
                                totalLength *= dimension;
                            }
                            arrayLength = totalLength;
                        }
                    }
                    else if (valueRank != ValueRanks.OneDimension)
                    {
                        // With no dimensions a non-scalar, non-one-dimensional rank becomes a
                        // plain one-dimensional array of arrayLength, so no Matrix is built.
                        valueRank = ValueRanks.OneDimension;
                        arrayDimensions = new int[] { arrayLength };
                    }

                    Array array = Array.CreateInstance(systemType, arrayLength);
                    for (int index = 0; index < arrayLength; index++)
                    {
                        // Each element comes from a separate scalar call, so every element is its
                        // own instance, and each date element gets its own current time.
                        array.SetValue(GetDefaultValueForDataType(dataTypeId, factory), index);
                    }

                    if (valueRank != ValueRanks.OneDimension)
                    {
                        BuiltInType elementType = BuiltInType.Variant;
                        if (EncodeableFactoryExtension.GetComplexTypeInfo(factory, dataTypeId, new Domain()) == null)
                        {
                            // Complex types keep Variant as the element type; otherwise it is
                            // inferred from the filled array.
                            elementType = TypeInfo.Construct(array).BuiltInType;
                        }

                        if (elementType == BuiltInType.ByteString && systemType == typeof(byte))
                        {
                            // A byte[] is reported as ByteString by TypeInfo.Construct, so it is
                            // forced back to Byte to describe a matrix of single bytes.
                            elementType = BuiltInType.Byte;
                        }

                        return new Matrix(array, elementType, arrayDimensions);
                    }

                    return array;
                }

                try
                {
                    // These types get explicit empty values rather than relying on
                    // Activator.CreateInstance.
                    if (dataTypeId == DataTypeIds.ByteString || systemType == typeof(byte[]))
                    {
                        return new byte[0];
                    }

                    if (systemType == typeof(string))
                    {
                        return string.Empty;
                    }

                    if (systemType == typeof(XmlElement))
                    {
                        return new XmlDocument().CreateElement("Null");
                    }

                    // Needs a parameterless constructor; if there is none, MissingMethodException
                    // leads to the fallback below.
                    result = Activator.CreateInstance(systemType);
                }
                catch (MissingMethodException)
                {
                    // Falls back to the first public instance constructor when no parameterless
                    // one exists.
                    ConstructorInfo constructor = systemType.GetConstructor(Type.EmptyTypes);
                    if (constructor == null)
                    {
                        ConstructorInfo[] constructors = systemType.GetConstructors(BindingFlags.Instance | BindingFlags.Public);
                        if (constructors != null && constructors.Length != 0)
                        {
                            constructor = constructors[0];
                        }
                    }

                    if (constructor != null)
                    {
                        try
                        {
                            ParameterInfo[] parameters = constructor.GetParameters();
                            if (systemType.IsArray)
                            {
                                // Array types are constructed with length 0; other constructors
                                // receive null for every parameter.
                                result = constructor.Invoke(new object[] { 0 });
                            }
                            else
                            {
                                result = constructor.Invoke(new object[parameters.Length]);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Construction failures are only traced, so the method returns null
                            // for this type.
                            Utils.Trace(ex, $"GetDefaultValueForDataType failed for typeId {dataTypeId}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utils.Trace(ex, $"GetDefaultValueForDataType failed for typeId {dataTypeId}");
                }
            }

            if (result is BaseComplexTypeValue complexValue)
            {
                try
                {
                    // TypeId must be set before Initialize, which receives the same factory used
                    // to resolve the type.
                    complexValue.TypeId = dataTypeId;
                    complexValue.Initialize(factory);
                }
                catch (Exception ex)
                {
                    Utils.Trace(ex, $"GetDefaultValueForDataType failed Initialization of custom data type with typeId {dataTypeId}");
                }
            }

            return result;
        }
    }
}
