/*
 * Converts between OPC UA attribute ids and the flags of an AttributeWriteMask bit field held as a
 * uint. IsWriteable tests an attribute's flag, AddMask sets it, RemoveMask clears it, and
 * GetMaskValues lists every enum flag whose attribute IsWriteable reports as set. GetAttributeIdBy
 * maps a flag back to its attribute id, and the switch-based methods share the same
 * attribute-to-flag pairs, so converting in one direction and back gives the starting value. The
 * Value attribute pairs with the ValueForVariableType flag. All methods are static and work only
 * on their arguments; masks are passed and returned by value, so callers must keep the returned
 * mask.
 */
namespace Calrito.Opc.Client.Services
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Linq;
    using global::Opc.Ua;

    #endregion

    /// <summary>
    /// Holds no state, so any method may be called in any order and from any thread without setup.
    /// </summary>
    public static class WriteMaskServices
    {
        #region Public Members

        /// <summary>
        ///     Gets the write mask values <see cref="AttributeWriteMask"/>.
        /// </summary>
        public static IList<uint> GetMaskValues(uint writeMask)
        {
            // Enum.GetNames returns names sorted by the members' unsigned values, so the collected
            // flags come out in ascending value order.
            var maskValues = new List<uint>();

            // Every name the enum declares is visited, so a flag is listed only if both
            // GetAttributeIdBy and IsWriteable have a case for it.
            foreach (var maskName in System.Enum.GetNames(typeof(AttributeWriteMask)).ToList())
            {
                // Parse turns each name back into its enum value; it cannot miss here because
                // every name came from the same enum type.
                var mask = (AttributeWriteMask)System.Enum.Parse(typeof(AttributeWriteMask), maskName);
                // A member without a case in GetAttributeIdBy yields id 0, which no case in
                // IsWriteable matches, so such a member is never listed.
                var attributeId = GetAttributeIdBy(mask);
                // The test maps the flag to its id and IsWriteable maps it back, so the bit
                // checked in writeMask is the same flag being considered. Example: writeMask 0
                // gives an empty list, and a mask holding only the DisplayName and Description
                // flags gives exactly those two flag values.
                if (IsWriteable(attributeId, writeMask))
                {
                    // The flag value is stored rather than the attribute id, so ORing the list
                    // together rebuilds the mapped bits of the original mask.
                    maskValues.Add((uint)mask);
                }
            }

            // Never null; empty when no mapped bit is set. Bits in writeMask that belong to no
            // enum member are silently dropped.
            return maskValues;
        }

        /// <summary>
        /// Gets the attribute ids by its write mask.
        /// </summary>
        public static uint GetAttributeIdBy(AttributeWriteMask mask)
        {
            // Expects a single flag; a combined value such as DisplayName | Description matches no
            // case and falls through to the 0 return.
            switch (mask)
            {
                // The case order carries no meaning, because each flag value is listed once and a
                // switch picks its case by value.
                case AttributeWriteMask.AccessLevel:
                    {
                        return Attributes.AccessLevel;
                    }
                case AttributeWriteMask.Description:
                    {
                        return Attributes.Description;
                    }
                case AttributeWriteMask.BrowseName:
                    {
                        return Attributes.BrowseName;
                    }
                case AttributeWriteMask.DataType:
                    {
                        return Attributes.DataType;
                    }
                case AttributeWriteMask.DisplayName:
                    {
                        return Attributes.DisplayName;
                    }
                case AttributeWriteMask.Executable:
                    {
                        return Attributes.Executable;
                    }
                case AttributeWriteMask.Historizing:
                    {
                        return Attributes.Historizing;
                    }
                case AttributeWriteMask.InverseName:
                    {
                        return Attributes.InverseName;
                    }
                case AttributeWriteMask.IsAbstract:
                    {
                        return Attributes.IsAbstract;
                    }
                case AttributeWriteMask.EventNotifier:
                    {
                        return Attributes.EventNotifier;
                    }
                case AttributeWriteMask.MinimumSamplingInterval:
                    {
                        return Attributes.MinimumSamplingInterval;
                    }
                case AttributeWriteMask.Symmetric:
                    {
                        return Attributes.Symmetric;
                    }
                case AttributeWriteMask.UserAccessLevel:
                    {
                        return Attributes.UserAccessLevel;
                    }
                case AttributeWriteMask.UserExecutable:
                    {
                        return Attributes.UserExecutable;
                    }
                case AttributeWriteMask.UserWriteMask:
                    {
                        return Attributes.UserWriteMask;
                    }
                // The Value attribute is reached through this one flag; AddMask, RemoveMask and
                // IsWriteable use the same pairing, so a round trip stays consistent.
                case AttributeWriteMask.ValueForVariableType:
                    {
                        return Attributes.Value;
                    }
                case AttributeWriteMask.DataTypeDefinition:
                    {
                        return Attributes.DataTypeDefinition;
                    }
                case AttributeWriteMask.RolePermissions:
                    {
                        return Attributes.RolePermissions;
                    }
                case AttributeWriteMask.AccessRestrictions:  
                    {
                        return Attributes.AccessRestrictions;
                    }
                case AttributeWriteMask.NodeClass:           
                    {
                        return Attributes.NodeClass;
                    }
                case AttributeWriteMask.NodeId:              
                    {
                        return Attributes.NodeId;
                    }
                case AttributeWriteMask.ArrayDimensions:     
                    {
                        return  Attributes.ArrayDimensions;
                    }
                case AttributeWriteMask.ValueRank:           
                    {
                        return  Attributes.ValueRank;
                    }
                case AttributeWriteMask.ContainsNoLoops:     
                    {
                        return Attributes.ContainsNoLoops;
                    }
                // WriteMask and UserWriteMask have flags of their own, so a mask can record
                // whether the mask attributes themselves may be written.
                case AttributeWriteMask.WriteMask:           
                    {
                        return Attributes.WriteMask;
                    }
                case AttributeWriteMask.AccessLevelEx:
                    {
                        return Attributes.AccessLevelEx;
                    }
            }

            // Any value without a case returns 0. Attribute ids in Attributes start at 1, so 0
            // names no attribute, and every method here treats it as having no flag.
            return 0;
        }

        /// <summary>
        /// Sets the attribute's flag with OR, so adding a flag that is already set returns the same
        /// mask. Example: AddMask(Attributes.DisplayName, 0) returns the DisplayName flag value,
        /// and passing that result in again returns it unchanged.
        /// </summary>
        public static uint AddMask(uint attributeId, uint writeMask)
        {
            // An id with no case, such as 0 or an unknown value, leaves the mask exactly as given.
            switch (attributeId)
            {
                case Attributes.ValueRank:
                    {
                        // The compound assignment only changes the local copy of the parameter;
                        // the caller sees the new mask only through the return value.
                        return writeMask |= (uint)AttributeWriteMask.ValueRank;
                    }
                case Attributes.AccessLevel:
                    {
                        return writeMask |= (uint)AttributeWriteMask.AccessLevel;
                    }
                // The Value attribute sets the ValueForVariableType flag, matching the pairing
                // used in GetAttributeIdBy and IsWriteable.
                case Attributes.Value:
                    {
                        return writeMask |= (uint)AttributeWriteMask.ValueForVariableType;
                    }
                case Attributes.Executable:
                    {
                        return writeMask |= (uint)AttributeWriteMask.Executable;
                    }
                case Attributes.DataType:
                    {
                        return writeMask |= (uint)AttributeWriteMask.DataType;
                    }
                case Attributes.BrowseName:
                    {
                        return writeMask |= (uint)AttributeWriteMask.BrowseName;
                    }
                case Attributes.Description:
                    {
                        return writeMask |= (uint)AttributeWriteMask.Description;
                    }
                case Attributes.Symmetric:
                    {
                        return writeMask |= (uint)AttributeWriteMask.Symmetric;
                    }
                case Attributes.NodeClass:
                    {
                        return writeMask |= (uint)AttributeWriteMask.NodeClass;
                    }
                case Attributes.DisplayName:
                    {
                        return writeMask |= (uint)AttributeWriteMask.DisplayName;
                    }
                case Attributes.IsAbstract:
                    {
                        return writeMask |= (uint)AttributeWriteMask.IsAbstract;
                    }
                case Attributes.NodeId:
                    {
                        return writeMask |= (uint)AttributeWriteMask.NodeId;
                    }
                case Attributes.RolePermissions:
                    {
                        return writeMask |= (uint)AttributeWriteMask.RolePermissions;
                    }
                case Attributes.InverseName:
                    {
                        return writeMask |= (uint)AttributeWriteMask.InverseName;
                    }
                case Attributes.UserAccessLevel:
                    {
                        return writeMask |= (uint)AttributeWriteMask.UserAccessLevel;
                    }
                case Attributes.ContainsNoLoops:
                    {
                        return writeMask |= (uint)AttributeWriteMask.ContainsNoLoops;
                    }
                case Attributes.UserExecutable:
                    {
                        return writeMask |= (uint)AttributeWriteMask.UserExecutable;
                    }
                case Attributes.MinimumSamplingInterval:
                    {
                        return writeMask |= (uint)AttributeWriteMask.MinimumSamplingInterval;
                    }
                case Attributes.EventNotifier:
                    {
                        return writeMask |= (uint)AttributeWriteMask.EventNotifier;
                    }
                // Setting this flag records that the WriteMask attribute itself is writable; it
                // does not change which other flags are set.
                case Attributes.WriteMask:
                    {
                        return writeMask |= (uint)AttributeWriteMask.WriteMask;
                    }
                case Attributes.UserWriteMask:
                    {
                        return writeMask |= (uint)AttributeWriteMask.UserWriteMask;
                    }
                case Attributes.Historizing:
                    {
                        return writeMask |= (uint)AttributeWriteMask.Historizing;
                    }
                case Attributes.DataTypeDefinition:
                    {
                        return writeMask |= (uint)AttributeWriteMask.DataTypeDefinition;
                    }
                case Attributes.ArrayDimensions:
                    {
                        return writeMask |= (uint)AttributeWriteMask.ArrayDimensions;
                    }
                case Attributes.AccessRestrictions:
                    {
                        return writeMask |= (uint)AttributeWriteMask.AccessRestrictions;
                    }
                case Attributes.AccessLevelEx:
                    {
                        return writeMask |= (uint)AttributeWriteMask.AccessLevelEx;
                    }
            }

            // Reached for unmapped ids, so no bits are changed and the input mask comes back as it
            // was.
            return writeMask;
        }

        /// <summary>
        /// Clears the flag of the attribute; a flag that is not set leaves the mask unchanged.
        /// </summary>
        public static uint RemoveMask(uint attributeId, uint writeMask)
        {
            // This guard is what makes the XOR below clear a bit: XOR flips the flag, so without
            // the check an unset flag would be switched on instead. Because IsWriteable returns
            // false for unmapped ids, those also return here untouched.
            if (!IsWriteable(attributeId, writeMask)) return writeMask;
            // Each case flips exactly one flag that is already known to be set, so all other bits
            // stay as they were. Example: with a mask holding the DisplayName and Description
            // flags, RemoveMask(Attributes.DisplayName, mask) returns just the Description flag.
            switch (attributeId)
            {
                case Attributes.ValueRank:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.ValueRank;
                    }
                case Attributes.AccessLevel:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.AccessLevel;
                    }
                case Attributes.Value:
                    {
                        // Clears the ValueForVariableType bit for the Value attribute.
                        return writeMask ^= (uint)AttributeWriteMask.ValueForVariableType;
                    }
                case Attributes.Executable:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.Executable;
                    }
                case Attributes.DataType:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.DataType;
                    }
                case Attributes.BrowseName:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.BrowseName;
                    }
                case Attributes.Description:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.Description;
                    }
                case Attributes.Symmetric:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.Symmetric;
                    }
                // Clearing NodeClass works like any other case; the method does not check whether
                // the flag makes sense for a given node.
                case Attributes.NodeClass:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.NodeClass;
                    }
                case Attributes.DisplayName:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.DisplayName;
                    }
                case Attributes.IsAbstract:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.IsAbstract;
                    }
                case Attributes.NodeId:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.NodeId;
                    }
                case Attributes.RolePermissions:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.RolePermissions;
                    }
                case Attributes.InverseName:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.InverseName;
                    }
                case Attributes.UserAccessLevel:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.UserAccessLevel;
                    }
                case Attributes.ContainsNoLoops:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.ContainsNoLoops;
                    }
                case Attributes.UserExecutable:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.UserExecutable;
                    }
                case Attributes.MinimumSamplingInterval:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.MinimumSamplingInterval;
                    }
                case Attributes.EventNotifier:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.EventNotifier;
                    }
                case Attributes.WriteMask:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.WriteMask;
                    }
                case Attributes.UserWriteMask:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.UserWriteMask;
                    }
                case Attributes.Historizing:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.Historizing;
                    }
                case Attributes.DataTypeDefinition:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.DataTypeDefinition;
                    }
                case Attributes.ArrayDimensions:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.ArrayDimensions;
                    }
                case Attributes.AccessRestrictions:
                    {
                        return writeMask ^= (uint)AttributeWriteMask.AccessRestrictions;
                    }
                case Attributes.AccessLevelEx:
                    {
                        // AccessLevelEx has its own flag, so clearing it leaves the AccessLevel
                        // flag as it was.
                        return writeMask ^= (uint)AttributeWriteMask.AccessLevelEx;
                    }
            }

            // Only reachable for an id that IsWriteable accepts but no case here handles; with the
            // two case lists matching, no id gets here.
            return writeMask;
        }

        /// <summary>
        /// Tests whether the attribute's flag is set by ANDing writeMask with that flag and
        /// comparing with zero. Only the bit is looked at, not the node class the attribute belongs
        /// to. Example: IsWriteable(Attributes.BrowseName, mask) is true exactly when mask contains
        /// the BrowseName flag, whatever other bits are set.
        /// </summary>
        public static bool IsWriteable(uint attributeId, uint writeMask)
        {
            switch (attributeId)
            {
                case Attributes.ValueRank:
                    {
                        return (writeMask & (uint)AttributeWriteMask.ValueRank) != 0;
                    }
                case Attributes.AccessLevel:
                    {
                        return (writeMask & (uint)AttributeWriteMask.AccessLevel) != 0;
                    }
                // Value is checked against the ValueForVariableType flag; GetMaskValues, AddMask
                // and RemoveMask rely on this same pairing.
                case Attributes.Value:
                    {
                        return (writeMask & (uint)AttributeWriteMask.ValueForVariableType) != 0;
                    }
                case Attributes.Executable:
                    {
                        return (writeMask & (uint)AttributeWriteMask.Executable) != 0;
                    }
                case Attributes.DataType:
                    {
                        return (writeMask & (uint)AttributeWriteMask.DataType) != 0;
                    }
                case Attributes.BrowseName:
                    {
                        return (writeMask & (uint)AttributeWriteMask.BrowseName) != 0;
                    }
                case Attributes.Description:
                    {
                        return (writeMask & (uint)AttributeWriteMask.Description) != 0;
                    }
                case Attributes.Symmetric:
                    {
                        return (writeMask & (uint)AttributeWriteMask.Symmetric) != 0;
                    }
                case Attributes.NodeClass:
                    {
                        return (writeMask & (uint)AttributeWriteMask.NodeClass) != 0;
                    }
                case Attributes.DisplayName:
                    {
                        return (writeMask & (uint)AttributeWriteMask.DisplayName) != 0;
                    }
                case Attributes.IsAbstract:
                    {
                        return (writeMask & (uint)AttributeWriteMask.IsAbstract) != 0;
                    }
                case Attributes.NodeId:
                    {
                        return (writeMask & (uint)AttributeWriteMask.NodeId) != 0;
                    }
                case Attributes.RolePermissions:
                    {
                        return (writeMask & (uint)AttributeWriteMask.RolePermissions) != 0;
                    }
                case Attributes.InverseName:
                    {
                        return (writeMask & (uint)AttributeWriteMask.InverseName) != 0;
                    }
                case Attributes.UserAccessLevel:
                    {
                        return (writeMask & (uint)AttributeWriteMask.UserAccessLevel) != 0;
                    }
                case Attributes.ContainsNoLoops:
                    {
                        return (writeMask & (uint)AttributeWriteMask.ContainsNoLoops) != 0;
                    }
                case Attributes.UserExecutable:
                    {
                        return (writeMask & (uint)AttributeWriteMask.UserExecutable) != 0;
                    }
                case Attributes.MinimumSamplingInterval:
                    {
                        return (writeMask & (uint)AttributeWriteMask.MinimumSamplingInterval) != 0;
                    }
                case Attributes.EventNotifier:
                    {
                        return (writeMask & (uint)AttributeWriteMask.EventNotifier) != 0;
                    }
                case Attributes.WriteMask:
                    {
                        return (writeMask & (uint)AttributeWriteMask.WriteMask) != 0;
                    }
                case Attributes.UserWriteMask:
                    {
                        return (writeMask & (uint)AttributeWriteMask.UserWriteMask) != 0;
                    }
                case Attributes.Historizing:
                    {
                        return (writeMask & (uint)AttributeWriteMask.Historizing) != 0;
                    }
                case Attributes.DataTypeDefinition:
                    {
                        return (writeMask & (uint)AttributeWriteMask.DataTypeDefinition) != 0;
                    }
                case Attributes.ArrayDimensions:
                    {
                        return (writeMask & (uint)AttributeWriteMask.ArrayDimensions) != 0;
                    }
                case Attributes.AccessRestrictions:
                    {
                        return (writeMask & (uint)AttributeWriteMask.AccessRestrictions) != 0;
                    }
                case Attributes.AccessLevelEx:
                    {
                        return (writeMask & (uint)AttributeWriteMask.AccessLevelEx) != 0;
                    }
            }

            // Unmapped ids, including the 0 from GetAttributeIdBy, report false. This keeps them
            // out of GetMaskValues and makes RemoveMask return its input.
            return default(bool);
        }

        #endregion Public Members
    }
}
