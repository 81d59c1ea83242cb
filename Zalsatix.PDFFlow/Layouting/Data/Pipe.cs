using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Zalsatix.PDFFlow.Layouting.Data
{
    /// <summary>
    /// A one-way blocking channel between the controller and a layouter pipeline: one side writes,
    /// the other reads and blocks until a value arrives or the pipe is completed.
    /// </summary>
    internal sealed class Pipe<T>
    {
        private readonly BlockingCollection<T> _items = new BlockingCollection<T>();

        public Pipe()
        {
            Reader = new PipeReader<T>(_items);
            Writer = new PipeWriter<T>(_items);
        }

        public PipeReader<T> Reader { get; }

        public PipeWriter<T> Writer { get; }
    }

    internal sealed class PipeReader<T>
    {
        private readonly BlockingCollection<T> _items;

        internal PipeReader(BlockingCollection<T> items)
        {
            _items = items;
        }

        /// <summary>
        /// Blocks until a value is written; throws InvalidOperationException once the pipe is
        /// completed and empty.
        /// </summary>
        public T Read() => _items.Take();

        /// <summary>
        /// Yields values as they are written and ends when the pipe is completed.
        /// </summary>
        public IEnumerable<T> GetConsumingEnumerable(CancellationToken cancellationToken) => _items.GetConsumingEnumerable(cancellationToken);
    }

    internal sealed class PipeWriter<T>
    {
        private readonly BlockingCollection<T> _items;

        internal PipeWriter(BlockingCollection<T> items)
        {
            _items = items;
        }

        public void Write(T value) => _items.Add(value);

        /// <summary>
        /// No more values will come; a reader waiting on an empty pipe is released.
        /// </summary>
        public void Complete() => _items.CompleteAdding();
    }
}
