// Stands in for the Windows Phone platform: the UI thread. One thread runs all queued UI work in order;
// the host waits for it through WindowsPhone.Host.Ui.
using System;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public sealed class DispatcherOperation
    {
        internal Delegate Method;
        internal object[] Args;
    }

    public sealed class Dispatcher
    {
        readonly object gate = new object();
        readonly Queue<DispatcherOperation> queue = new Queue<DispatcherOperation>();
        readonly Thread thread;
        int busy;
        long executed;

        /// <summary>How many queued operations have run (the host watches it to see the UI settle).</summary>
        internal long Executed { get { return Interlocked.Read(ref executed); } }

        internal Dispatcher()
        {
            // The stub starts its own background thread to act as the UI thread, so the process
            // can end while work is still queued. On the phone, the dispatcher belongs to the UI
            // thread that the runtime runs the app on.
            thread = new Thread(Run) { IsBackground = true, Name = "Phone UI thread" };
            thread.Start();
        }

        internal Thread Thread { get { return thread; } }

        public bool CheckAccess() { return Thread.CurrentThread == thread; }

        public DispatcherOperation BeginInvoke(Action a) { return Enqueue(a, null); }

        public DispatcherOperation BeginInvoke(Delegate d, params object[] args) { return Enqueue(d, args); }

        DispatcherOperation Enqueue(Delegate d, object[] args)
        {
            if (d == null) throw new ArgumentNullException("d");
            var op = new DispatcherOperation { Method = d, Args = args };
            lock (gate) { queue.Enqueue(op); Monitor.PulseAll(gate); }
            return op;
        }

        void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(this));
            while (true)
            {
                DispatcherOperation op;
                lock (gate)
                {
                    while (queue.Count == 0) { Monitor.PulseAll(gate); Monitor.Wait(gate); }
                    op = queue.Dequeue();
                    busy++;
                }
                // An exception from queued work is caught and handed to the host, and this thread
                // goes on with the next item. On the phone, such an exception raises
                // Application.UnhandledException, and the app closes unless a handler marks it
                // handled.
                try { Execute(op.Method, op.Args); }
                catch (Exception ex)
                {
                    if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                    Report(ex);
                }
                finally
                {
                    lock (gate) { busy--; executed++; Monitor.PulseAll(gate); }
                }
            }
        }

        internal static void Execute(Delegate d, object[] args)
        {
            var a = d as Action;
            if (a != null && (args == null || args.Length == 0)) a();
            else d.DynamicInvoke(args ?? new object[0]);
        }

        internal static void Report(Exception ex)
        {
            try { WindowsPhone.Host.Ui.OnUnhandled(ex); }
            catch (Exception inner) { Console.Error.WriteLine("[phone] " + inner); }
        }

        /// <summary>Waits until the queue is empty and nothing runs (false on timeout).</summary>
        internal bool WaitIdle(int timeoutMs)
        {
            if (CheckAccess()) throw new InvalidOperationException("WaitIdle on the UI thread would never return.");
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (gate)
            {
                while (queue.Count > 0 || busy > 0)
                {
                    var left = end - DateTime.UtcNow;
                    if (timeoutMs >= 0 && left <= TimeSpan.Zero) return false;
                    Monitor.Wait(gate, timeoutMs < 0 ? 100 : (int)Math.Min(100, Math.Max(1, left.TotalMilliseconds)));
                }
            }
            return true;
        }
    }

    public sealed class DispatcherSynchronizationContext : SynchronizationContext
    {
        readonly Dispatcher dispatcher;
        public DispatcherSynchronizationContext(Dispatcher dispatcher) { this.dispatcher = dispatcher; }
        public override void Post(SendOrPostCallback d, object state) { dispatcher.BeginInvoke(new Action(() => d(state))); }
        public override void Send(SendOrPostCallback d, object state) { WindowsPhone.Host.Ui.Invoke(() => d(state)); }
        public override SynchronizationContext CreateCopy() { return this; }
    }

    public class DispatcherTimer
    {
        Timer timer;
        TimeSpan interval;
        int generation;

        public DispatcherTimer() { }

        public TimeSpan Interval
        {
            get { return interval; }
            set { interval = value; if (IsEnabled) { Stop(); Start(); } }
        }

        public bool IsEnabled { get; private set; }

        public event EventHandler Tick;

        public void Start()
        {
            if (IsEnabled) return;
            IsEnabled = true;
            int gen = ++generation;
            var ms = (long)Math.Max(1, interval.TotalMilliseconds);
            timer = new Timer(_ =>
            {
                Deployment.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (!IsEnabled || gen != generation) return;
                    var h = Tick;
                    if (h != null) h(this, EventArgs.Empty);
                }));
            }, null, ms, ms);
        }

        public void Stop()
        {
            IsEnabled = false;
            generation++;
            if (timer != null) { timer.Dispose(); timer = null; }
        }
    }
}

namespace System.Windows
{
    using System.Windows.Threading;

    public class Deployment : DependencyObject
    {
        static readonly Deployment current = new Deployment();
        static Dispatcher dispatcher;
        static readonly object gate = new object();

        public static Deployment Current { get { return current; } }

        internal static Dispatcher UiDispatcher
        {
            get
            {
                if (dispatcher == null) lock (gate) if (dispatcher == null) dispatcher = new Dispatcher();
                return dispatcher;
            }
        }
    }
}
