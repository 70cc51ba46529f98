/*
 * Tracks one endpoint search window through a cancellation source that cancels itself after a
 * delay in milliseconds, 60000 by default.
 */
using System.Threading;

namespace Calrito.Opc.Ua.Client
{
    public class EndpointsDescriptionSearchingState
    {
        private int m_maximumWaitForReverseConnectRequest;
        private EndpointCancellationTokenSource m_cancellationTokenSource;

        public EndpointsDescriptionSearchingState(int maximumWaitForReverseConnectRequest = 60000)
        {
            m_maximumWaitForReverseConnectRequest = maximumWaitForReverseConnectRequest;
            m_cancellationTokenSource = new EndpointCancellationTokenSource(m_maximumWaitForReverseConnectRequest);
        }

        public int MaximumWaitForReverseConnectRequest { get { return m_maximumWaitForReverseConnectRequest; } }

        public CancellationTokenSource CancellationTokenSource { get { return m_cancellationTokenSource; } }

        /// <summary>
        /// True once the current source has been cancelled, by End or by its timer, or disposed.
        /// </summary>
        public bool SearchingState { get { return m_cancellationTokenSource.Disposed || m_cancellationTokenSource.IsCancellationRequested; } }

        public void Start()
        {
            // Replaces the source without cancelling or disposing the old one, so tokens taken
            // before Start stay tied to the old window.
            m_cancellationTokenSource = new EndpointCancellationTokenSource(m_maximumWaitForReverseConnectRequest);
        }

        public void End()
        {
            // Cancel throws on a disposed source, so the Disposed flag guards the call.
            if (!m_cancellationTokenSource.Disposed)
            {
                m_cancellationTokenSource.Cancel();
            }
        }
    }
}
