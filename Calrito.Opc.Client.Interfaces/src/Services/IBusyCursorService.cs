/*
 * Lets callers put the user interface into a busy state with a single call.
 */
namespace Calrito.Opc.Client.Interfaces.Services
{
    public interface IBusyCursorService
    {
        void SetBusyState();        
    }
}
