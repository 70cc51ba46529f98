using Opc.Ua;

namespace Calrito.Opc.Ua.Client
{
    /// <summary>
    /// The options of a browse: the base fields plus how many references to return per call and
    /// whether to follow continuation points until every reference is read. A new instance
    /// browses forward along hierarchical references and their subtypes, all node classes.
    /// </summary>
    public class BrowseDescriptionEx : BrowseDescription
    {
        public BrowseDescriptionEx()
        {
            BrowseDirection = BrowseDirection.Forward;
            ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences;
            IncludeSubtypes = true;
            ContinueUntilDone = true;
        }

        /// <summary>
        /// The largest number of references a browse call returns; 0 leaves it to the server.
        /// </summary>
        public uint MaxReferencesReturned { get; set; }

        /// <summary>
        /// True to browse on with the continuation points until all references are read.
        /// </summary>
        public bool ContinueUntilDone { get; set; }
    }
}
