/*
 * Supplies the template DataObjectBase needs for property structures. BuildPropertyStructure
 * creates an empty root and fills it through the virtual PopulatePropertyStructure, which adds the
 * General group first. General has no items here, because PopulatePropertyGroupGeneral is empty
 * until a subclass overrides it.
 */
using Calrito.Opc.Client.Model.Resources;

namespace Calrito.Opc.Client.Model.PropertyView.Implementation
{
    public class DataItemBase : DataObjectBase
    {

        public DataItemBase()
            :
            base()
        {

        }

        public override void Dispose()
        {
        }

        protected virtual PropertyGroup BuildPropertyGroupGeneral()
        {
            var group = new PropertyGroup(ResModel.PropertyGroupLabelGeneral);
            PopulatePropertyGroupGeneral(group);

            return group;
        }

        protected override PropertyRoot BuildPropertyStructure()
        {
            var root = new PropertyRoot();
            PopulatePropertyStructure(root);
            return root;
        }


        protected virtual void PopulatePropertyGroupGeneral(PropertyGroup group)
        {
        }

        public virtual void PopulatePropertyStructure(PropertyRoot root)
        {
            PropertyGroup group1 = BuildPropertyGroupGeneral();
            // The check lets an override of BuildPropertyGroupGeneral return null to leave the
            // General group out entirely.
            if (group1 != null)
            {
                root.AddGroup(group1);
            }
        }
    }
}
