/*
 * Holds one ReferenceDescriptionDisplayItem, set once by the constructor and only readable or
 * settable inside this assembly.
 */
using Calrito.Opc.Client.Model.Project;

namespace Calrito.Opc.Client.ConfigurationBrowse
{
    internal class CreateMonitoredItemsArgument
    {
        internal CreateMonitoredItemsArgument(ReferenceDescriptionDisplayItem referenceDescription)
        {
            ReferenceDescription = referenceDescription;
        }

        internal ReferenceDescriptionDisplayItem ReferenceDescription { get; private set; }
    }
}
