/*
 * Declares a contract for running work in the background through callbacks that take the
 * System.ComponentModel worker event args, with setup, start, cancel and a NewInstance factory.
 */
using System;
using System.ComponentModel;

namespace Calrito.Opc.Client.Services
{
    public interface IBackgroundWorkerService
    {
        Action<DoWorkEventArgs> DoWork { get; set; }
        Action<RunWorkerCompletedEventArgs> WorkerCompleted { get; set; }
        void Initialize(bool supportsCancellation, bool supportsReportsProgress);
        IBackgroundWorkerService DoWorkAsync(object obj);
        void Cancel();
        IBackgroundWorkerService NewInstance();
    }
}
