/*
 * Declares one parameterless Refresh method for internal types to implement.
 */
using System.Security.Cryptography.X509Certificates;

internal interface IRefreshable
{
    void Refresh();
}
