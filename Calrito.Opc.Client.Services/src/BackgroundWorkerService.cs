using Calrito.Opc.Client.Interfaces.Services;
using System;
using System.ComponentModel;

namespace Calrito.Opc.Client.Services
{
    /// <summary>
    /// Class which should be used when a service needs to execute the data intensive operations on background.
    /// Use this implementation only if your logic is complex. 
    /// One of the _intended_ usage is to use it inside OnNodeExpanding() function for treeview nodes to load data before expanding the node;
    /// 
    /// The basic usage:
    /// Initialize(true, true)
    /// .DoWork = (e)=> {//some data heavy operations}
    /// .WorkerCompleted = (e)=> {//cleanup code}
    /// .ProgressChanged = (e)=> {//UI handler for progress, if required)
    /// .DoWorkAsync() //async run 
    /// .Cancel() //cancel background operation
    /// .NewInstance() //create new instance when required
    /// </summary>
    public class BackgroundWorkerService : IBackgroundWorkerService
    {
        #region Singleton
        /// <summary>
        /// Singleton pattern because is reusable.
        /// </summary>
        public static IBackgroundWorkerService Instance = new BackgroundWorkerService();
        #endregion

        /// <summary>
        /// Null until Initialize and again after Cancel; DoWorkAsync and Cancel throw
        /// InvalidOperationException while it is null.
        /// </summary>
        BackgroundWorker _bkw;
        const string BackgroundWorkerNullMessage = "Background worker needes to be initialize";

        /// <summary>
        /// *Singleton instance only.
        /// </summary>
        BackgroundWorkerService() { }

        #region Properties

        /// <summary>
        /// The three callbacks are invoked without a null check, so each must be assigned before
        /// the matching worker event fires.
        /// </summary>
        public Action<DoWorkEventArgs> DoWork { get; set; }
        public Action<RunWorkerCompletedEventArgs> WorkerCompleted { get; set; }
        public Action<ProgressChangedEventArgs> ProgressChanged { get; set; }

        #endregion

        #region IBackgroundWorkerService Members

        /// <summary>
        /// Initailize by deciding if this worker supports cancelation and/or progress reporting
        /// </summary>
        /// <param name="supportsCancellation">flag if external worker will need to cancel the operation</param>
        /// <param name="supportsReportsProgress">flag if external worker will need to report progress</param>
        public void Initialize(bool supportsCancellation, bool supportsReportsProgress)
        {
            // Every call builds a fresh worker and wires the handlers again; the previous worker
            // is not disposed here.
            _bkw = new BackgroundWorker { 
                WorkerSupportsCancellation = supportsCancellation,
                WorkerReportsProgress = supportsReportsProgress
            };
            _bkw.DoWork += DoWorkHandler;
            _bkw.ProgressChanged += ProgressChangedHandler;
            _bkw.RunWorkerCompleted += RunWorkerCompletedHandler;
        }

        /// <summary>
        /// BackgroundWorker.ProgressChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProgressChangedHandler(object sender, ProgressChangedEventArgs e)
        {
            // raise event
            ProgressChanged(e);
        }

        /// <summary>
        /// BackgroundWorker.RunWorkerCompleted
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RunWorkerCompletedHandler(object sender, RunWorkerCompletedEventArgs e)
        {
            // raise event
            WorkerCompleted(e);
        }

        /// <summary>
        /// BackgroundWorker.DoWork
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoWorkHandler(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            // A cancel requested before the work starts ends it at once with e.Cancel set, and
            // DoWork is never called.
            if (worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            // raise event 
            DoWork(e);
        }

        /// <summary>
        /// Run worker async
        /// </summary>
        /// <param name="obj">Object that we pass to external worker</param>
        /// <returns>IBackgroundWorkerService to allow fluent intereface</returns>
        public IBackgroundWorkerService DoWorkAsync(object obj)
        {
            // Initialize must have run first, and again after any Cancel.
            ThrowInvalidOperationIfObjectIsNull(_bkw, BackgroundWorkerNullMessage);
            // BackgroundWorker throws InvalidOperationException if the worker is still busy.
            _bkw.RunWorkerAsync(obj);
            return this;
        }

        /// <summary>
        /// Requests cancellation of the background operation and releases the worker
        /// </summary>
        public void Cancel()
        {
            ThrowInvalidOperationIfObjectIsNull(_bkw, BackgroundWorkerNullMessage);
            if (_bkw.WorkerSupportsCancellation)
            {
                _bkw.CancelAsync();
            }
            // The completed handler is detached before disposal, so WorkerCompleted is not raised
            // for a cancelled run.
            _bkw.RunWorkerCompleted -= RunWorkerCompletedHandler;
            _bkw.Dispose();
            // After this the service must be initialised again before it can be reused.
            _bkw = null;
        }

        #endregion

        /// <summary>
        /// Creates new instance and returns created object
        /// </summary>
        /// <returns>IBackgroundWorkerService - new object</returns>
        public IBackgroundWorkerService NewInstance(){
            // Gives a separate worker for callers that must not share the singleton state.
            return new BackgroundWorkerService();
        }

        private void ThrowInvalidOperationIfObjectIsNull(object obj, string message)
        {
            if (obj == null)
            {
                throw new InvalidOperationException(message);
            }
        }
    }
}
