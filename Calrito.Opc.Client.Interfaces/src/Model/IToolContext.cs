/*
 * Exposes read-only paths to the roaming, non-roaming and common application data folders.
 */
namespace Calrito.Opc.Client.Interfaces.Model
{
    public interface IToolContext
    {
        string RoamingAppDataFolderPath { get; }

        string NonRoamingAppDataFolderPath { get; }

        string CommonAppDataFolderPath { get; }
    }
}
