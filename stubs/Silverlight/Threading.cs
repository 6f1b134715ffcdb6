// Stands in for the Silverlight runtime: one UI thread that runs queued actions and timer ticks in order.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        internal readonly List<Timer> timers = new List<Timer>();

        // May be called from any thread; once the dispatcher is stopped the action is dropped.
        public void BeginInvoke(Action a)
        {
            try
            {
                queue.Add(a);
            }
            catch (InvalidOperationException)
            {
            }
        }

        // An exception that the application leaves unhandled ends the program, as in the plug-in.
        internal void Run()
        {
            foreach (Action a in queue.GetConsumingEnumerable())
            {
                try
                {
                    a();
                }
                catch (Exception ex)
                {
                    ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(ex);
                    Application.Current.OnUnhandledException(e);
                    if (!e.Handled)
                    {
                        throw;
                    }
                }
            }
        }

        internal void Stop()
        {
            queue.CompleteAdding();
            timers.ForEach(t => t.Dispose());
        }
    }

    public class DispatcherTimer
    {
        private readonly Dispatcher dispatcher = Deployment.Current.Dispatcher;

        public TimeSpan Interval;
        public event EventHandler Tick;

        public void Start()
        {
            dispatcher.timers.Add(new Timer(delegate { dispatcher.BeginInvoke(delegate { Tick(this, EventArgs.Empty); }); }, null, Interval, Interval));
        }
    }
}
