#region Using Directives
using Opc.Ua;
#endregion

namespace Refrigerator
{
    /// <summary>
    /// Handles a call of the OpenCloseDoor method: actOpenClose asks to open (true) or close (false) the door.
    /// </summary>
    public delegate ServiceResult OpenCloseDoorMethodStateMethodCallHandler(
        ISystemContext context,
        MethodState method,
        NodeId objectId,
        bool actOpenClose);
}
