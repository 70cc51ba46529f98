/*
 * Keeps an object node in a typed field for subclasses, but adds no groups and answers no names of
 * its own. Its display is therefore just the General group and the null values from the base
 * classes.
 */
using System.Windows.Forms;
using System.Resources ;

using Opc.Ua;

using static Calrito.Opc.Client.Model.Events;
using Calrito.Opc.Client.Model.PropertyView.Interfaces;
using Calrito.Opc.Client.Model.PropertyView.Implementation;
using Calrito.Opc.Client.Model.Resources ;
using Calrito.Opc.Ua.Client.Nodes;
namespace Calrito.Opc.Client.Model.PropertyView.ConfigurationItems
{
    public class ObjectNodeDisplayItem : BaseNodeDisplayItem
    {
        #region Fields

        protected ObjectNodeEx _type;

        #endregion

        #region Constructor

        public ObjectNodeDisplayItem(ObjectNodeEx type)
            : base(type)
        {
            _type = type;
        }

        #endregion
    }
}
