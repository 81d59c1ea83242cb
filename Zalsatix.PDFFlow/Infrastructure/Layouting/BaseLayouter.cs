using Zalsatix.PDFFlow.Core.Utility;
using Zalsatix.PDFFlow.Layouting.Data;
using Zalsatix.PDFFlow.Models.Content;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Zalsatix.PDFFlow.Infrastructure.Layouting
{
    /// <summary>
    /// Base for layouters of item type T. BeginPipeline starts one background consumer per
    /// layouter; GetNextLayout is called once for every context taken from the input pipe.
    /// </summary>
    internal abstract class BaseLayouter<T> : ILayouter<T>
    {
        /// <summary>
        /// Get the next layout to fit the given parameter. Could throw an exception
        /// </summary>
        /// <param name="item">the item to be layouted; not null</param>
        /// <param name="layoutingContext">Layout context; not null</param>
        /// <returns>layout result; not null</returns>
        public abstract LayoutResult GetNextLayout(object item, LayoutingContext layoutingContext);

        /// <summary>
        /// The current LayoutingContext. Null if the layouting pipeline is not yet started
        /// </summary>
        protected LayoutingContext LayoutingContext { get; set; }

        /// <summary>
        /// The current item. Null if the layouting pipeline is not yet started.
        /// </summary>
        public T LayoutingItem { get; protected set; }

        /// <summary>
        /// Start layouting pipeline
        /// </summary>
        /// <param name="item"></param>
        /// <param name="layoutingContext"></param>
        /// <param name="cancellationToken"></param>
        public void BeginPipeline(object item, LayoutingContext layoutingContext, CancellationToken cancellationToken = default)
        {
            // Checked before the task starts, so a null or wrongly typed item throws to the caller
            // and nothing is queued.
            LayoutingItem = ToItemType<T>(item);
            LayoutingContext = layoutingContext ?? throw new ArgumentNullException(nameof(layoutingContext));

            // The task is not awaited or returned, so exceptions raised inside it never reach the
            // caller; the result written to the output pipe is how they are reported.
            Task.Factory.StartNew(() =>
            {
                // Blocks until a context arrives and stops when the pipe is completed; cancelling
                // the token ends the enumeration with an OperationCanceledException inside the
                // task.
                foreach (LayoutingContext context in layoutingContext.InputPipe.Reader.GetConsumingEnumerable(cancellationToken))
                {
                    try
                    {
                        // The original item is passed, not LayoutingItem, so GetNextLayout
                        // receives it as object and does its own cast.
                        LayoutResult layoutResult = GetNextLayout(item, context);
                        layoutingContext.OutputPipe.Writer.Write(layoutResult);
                    }
                    catch (Exception ex)
                    {
                        // The reader of the output pipe needs a result even on failure, or it
                        // would wait forever. If item is not a ContentItem, the result is built
                        // with null.
                        LayoutResult layoutResult = new LayoutResult(item as ContentItem);
                        layoutResult.ReportException(ex);
                        layoutingContext.OutputPipe.Writer.Write(layoutResult);
                        // Rethrowing ends the loop, so after the first failure no further contexts
                        // are consumed by this layouter.
                        throw;
                    }
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Converts the given item to the layouter's item type.
        /// </summary>
        protected T ToItemType(object item) => ToItemType<T>(item);

        /// <summary>
        /// Converts the given item to the each type
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <param name="item"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        protected T1 ToItemType<T1>(object item)
        {
            // Null is rejected first, because the type test below treats null as a wrong type and
            // would report it with a misleading message.
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item)); ;
            }

            if (item is T1 resultingItem)
            {
                return resultingItem;
            }

            // The message names T, the actual runtime type and the requested T1, so a mismatch
            // between the class type and the requested type can be seen.
            throw new ArgumentException(ErrorMessages.FormatWrongItemType(typeof(T).FullName, item.GetType().FullName, typeof(T1).FullName), nameof(item));
        }
    }

    /// <summary>
    /// Extension method for ILayoutProvider.
    /// 
    /// Returns a layouter by type; easier to use as strongly typed as the one that is not strongly typed.
    /// </summary>
    internal static class ILayoutProvideExtension
    {
        /// <summary>
        /// Turns a null lookup result and a layouter of another type into the same
        /// InvalidOperationException, so callers never get null back.
        /// </summary>
        internal static ILayouter<T> GetLayouter<T>(this ILayoutProvider provider)
        {
            ILayouter<T> layouter = provider.GetLayouter(typeof(T)) as ILayouter<T>;
            if (layouter == null)
            {
                throw new InvalidOperationException(ErrorMessages.FormatLayouterWrongType(typeof(T).Name));
            }

            return layouter;
        }

        /// <summary>
        /// The layouter of the item's runtime type, with the same InvalidOperationException when
        /// none is registered.
        /// </summary>
        internal static ILayouter GetLayouterFor(this ILayoutProvider provider, IContentItem item)
        {
            return provider.GetLayouter(item.GetType())
                ?? throw new InvalidOperationException(ErrorMessages.FormatLayouterWrongType(item.GetType().Name));
        }
    }
}
