using System;
using System.Threading;

namespace Calrito.Opc.Ua.Client
{
/// <summary>
    ///     This custom CancellationTokenSource, keep track of the state "disposal" for the implemented token in the current OPC UA Endpoint
    /// </summary>
    internal class EndpointCancellationTokenSource : CancellationTokenSource
    {
        public EndpointCancellationTokenSource() : base()
        {
        }

        public EndpointCancellationTokenSource(TimeSpan delay) : base(delay)
        {
        }

        public EndpointCancellationTokenSource(int millisecondsDelay) : base(millisecondsDelay)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // The flag is set after base disposal and for either disposing value, so it is true
            // once any Dispose path has run.
            base.Dispose(disposing);
            Disposed = true;
        }

        public bool Disposed { get; private set; }
    }
}
