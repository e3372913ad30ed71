/*
 * Implements IParallelService on the Task Parallel Library. Invoke runs actions in parallel, and
 * ForEach splits a range into chunks, each worker folding its chunks into its own local value.
 */
using System;
using System.Collections.Concurrent;
using Java.Lang;
using System.Threading.Tasks;
using DevExpress.Mobile.Core;
using Xamarin.Forms;
using DevExpress.Mobile.DataGrid;
using DevExpress.Mobile.DataGrid.Internal;

namespace DevExpress.Mobile.Core.Internal {
    public class DroidParallelService : IParallelService {
        public void Invoke(params Action[] actions) {
            System.Threading.Tasks.Parallel.Invoke(actions);
        }

        public void ForEach<TLocal>(int fromInclusive, int toExclusive, int rangeSize, Func<TLocal> init, Func<Tuple<int, int>, TLocal, TLocal> partial, Action<TLocal> final) {
            // Partitioner.Create yields (start, end) tuples; for 0 to 10 with rangeSize 4 they are
            // (0,4), (4,8), (8,10).
            System.Threading.Tasks.Parallel.ForEach(Partitioner.Create(fromInclusive, toExclusive, rangeSize), init, (range, state, local) => partial(range, local), final);
        }
    }
}
