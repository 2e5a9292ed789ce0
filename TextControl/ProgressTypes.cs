/*
 * Declares callbacks for work run on a BackgroundWorker, each taking an int flags argument. It
 * also declares small adapter interfaces for reading and setting a cancellation flag and for
 * reporting a percentage with a state text.
 */
using System.ComponentModel;

namespace TextControl {
    public delegate bool ProcessHandler(BackgroundWorker backgroundWorker,int flags);
    public delegate void CompleteWorkHandler(int flags);
    public delegate void CancelWorkHandler(int flags);

    /// <summary>   Interface des Cancellation-Adapters. </summary>
    public interface ICancellation {
        bool IsCancellationPending();
        void SetCancellationPending(bool value);
    }

    /// <summary>   Interface des Status-Adapters. </summary>
    public interface IStatusAdapter {
        void printProgress(int percent, string state);
    }

}
