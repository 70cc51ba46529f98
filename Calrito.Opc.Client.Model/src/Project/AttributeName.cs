/*
 * Numbers node attributes with the OPC UA attribute identifiers, 1 for NodeId through 27 for
 * AccessLevelEx. The uint base lets a member be cast to and from a numeric attribute id.
 */
namespace Calrito.Opc.Client.Model.Project
{
    /// <summary>
    /// Attribute Names
    /// </summary>
    public enum AttributeName : uint
    {
        NodeId = 1,
        NodeClass = 2,
        BrowseName = 3,
        DisplayName = 4,
        Description = 5,
        WriteMask = 6,
        UserWriteMask = 7,
        IsAbstract = 8,
        Symmetric = 9,
        InverseName = 10,
        ContainsNoLoops = 11,
        EventNotifier = 12,
        /// <summary>
        /// Value is 13, the attribute that carries a variable's data.
        /// </summary>
        Value = 13,
        DataType = 14,
        ValueRank = 15,
        ArrayDimensions = 16,
        AccessLevel = 17,
        UserAccessLevel = 18,
        MinimumSamplingInterval = 19,
        Historizing = 20,
        Executable = 21,
        UserExecutable = 22,
        DataTypeDefinition = 23,
        RolePermissions = 24,
        UserRolePermissions = 25,
        AccessRestrictions = 26,
        AccessLevelEx = 27
    }
}
