namespace Calrito.Opc.Client.Properties.Data {
    using Calrito.Opc.Client.UIModel.MVVM;
    using System;

    /// <summary>
    /// Item class.
    /// </summary>
    public abstract class Item : NotifyPropertyChangedObject, IDisposable {
        private bool _disposed;

        #region IDisposable Members
        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        protected bool Disposed {
            get { return _disposed; }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing) {
            // Only the first call does anything. Derived overrides should release their own
            // resources and then call this base.
            if (!Disposed) {
                _disposed = true;
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            // Once Dispose(true) has run, the finalizer is suppressed so Dispose(false) never
            // follows it.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="Item"/> is reclaimed by garbage collection.
        /// </summary>
        ~Item() {
            // Passes false because managed objects may already be finalized; overrides must then
            // release only unmanaged resources.
            Dispose(false);
        }
        #endregion

        #region public constructors
        /// <summary>
        /// Initializes a new instance of the .Item class without parameters.
        /// </summary>
        protected Item() { }
        #endregion
    }
}
