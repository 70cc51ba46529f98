// Stand-in for the OPC UA stack's sample server base (Opc.Ua.Sample.SampleServer): a StandardServer that tells
// its host when it stops.
using System;
using Opc.Ua.Server;

namespace Opc.Ua.Sample
{
    public class SampleServer : StandardServer
    {
        /// <summary>Raised when Stop begins, before the sessions are closed.</summary>
        public event EventHandler ServerStopping;

        protected override void OnServerStopping()
        {
            EventHandler handler = ServerStopping;
            if (handler != null) handler(this, EventArgs.Empty);
            base.OnServerStopping();
        }
    }
}
