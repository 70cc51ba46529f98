namespace Calrito.Opc.Client.Properties.ComponentModel
{
    using System.Collections.Generic;
    using global::Opc.Ua;

    /// <summary>
    /// The attributes every node has, as the properties panel shows and edits them.
    /// </summary>
    public class PropertiesModelBase
    {
        public NodeId NodeId { get; set; }

        public NodeClass NodeClass { get; set; }

        public QualifiedName BrowseName { get; set; }

        public LocalizedText DisplayName { get; set; }

        public LocalizedText Description { get; set; }

        public uint WriteMask { get; set; }

        public uint UserWriteMask { get; set; }

        public RolePermissionTypeCollection RolePermissions { get; set; }

        public RolePermissionTypeCollection UserRolePermissions { get; set; }

        public uint AccessRestrictions { get; set; }
    }

    /// <summary>
    /// The attributes of a type node.
    /// </summary>
    public class TypesPropertiesModel : PropertiesModelBase
    {
        public bool IsAbstract { get; set; }

        /// <summary>
        /// Appends the type's own attributes to the input arguments of a node creation.
        /// </summary>
        public virtual void SetTypesInputArguments(IList<object> inputArguments)
        {
        }
    }

    public class ObjectPropertiesModel : PropertiesModelBase
    {
        public byte EventNotifier { get; set; }
    }

    public class MethodPropertiesModel : PropertiesModelBase
    {
        public bool Executable { get; set; }

        public bool UserExecutable { get; set; }
    }

    public class DataTypePropertiesModel : TypesPropertiesModel
    {
        /// <summary>
        /// A StructureDefinition or an EnumDefinition.
        /// </summary>
        public object DataTypeDefinition { get; set; }
    }

    public class ViewPropertiesModel : PropertiesModelBase
    {
        public bool ContainsNoLoops { get; set; }
    }

    public class ReferenceTypePropertiesModel : TypesPropertiesModel
    {
        public bool Symmetric { get; set; }

        public LocalizedText InverseName { get; set; }
    }

    /// <summary>
    /// The attributes variables and variable types share.
    /// </summary>
    public class VariableCommonPropertiesModel : PropertiesModelBase
    {
        public int ValueRank { get; set; }

        public NodeId DataTypeId { get; set; }

        public List<uint> ArrayDimensions { get; set; }
    }

    public class VariablePropertiesModel : VariableCommonPropertiesModel
    {
        public byte AccessLevel { get; set; }

        public byte UserAccessLevel { get; set; }

        public double MinimumSamplingInterval { get; set; }

        public bool Historizing { get; set; }
    }
}
