using System;
using Zalsatix.PDFFlow.Models.Content;

namespace Zalsatix.PDFFlow.Layouting.Data
{
    /// <summary>
    /// The outcome of one layout step: its snapshot and whether the item is done, needs a new
    /// context, or failed.
    /// </summary>
    internal class LayoutResult
    {
        public LayoutResult(IContentItem item)
            : this(new LayoutSnapshot(item))
        {
        }

        internal LayoutResult(LayoutSnapshot snapshot)
        {
            Snapshot = snapshot;
            State = LayoutState.NotStartedYet;
        }

        public LayoutSnapshot Snapshot { get; }

        public LayoutState State { get; private set; }

        /// <summary>
        /// The failure reported with State Exception.
        /// </summary>
        public Exception Exception { get; private set; }

        public void Complete() => State = LayoutState.Completed;

        public void NotEnoughArea() => State = LayoutState.NotEnoughArea;

        public void PendingForNewContext() => State = LayoutState.PendingForNewContext;

        public void ReportException(Exception exception)
        {
            Exception = exception;
            State = LayoutState.Exception;
        }

        /// <summary>
        /// Rethrows the reported failure, with its own stack trace, when State is Exception.
        /// </summary>
        public void ThrowIfFailed()
        {
            if (State == LayoutState.Exception)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(Exception).Throw();
        }
    }
}
