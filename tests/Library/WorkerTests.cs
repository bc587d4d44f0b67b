/*
 * Checks that ActionWorkers runs the queued workers of one entry in order, fires the completion
 * callback once the queue ends, and stops the queue when a worker throws. Step records its name in
 * a shared log under a lock, then either completes as Done or throws.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using dorriVan;
using Xunit;

namespace Tests.Library
{
    [Collection("phone")]
    public class ActionWorkersTests
    {
        /// <summary>A worker that notes its run and then ends as told.</summary>
        class Step : ActionWorker<enWebWorker>
        {
            readonly List<string> log; readonly string name; readonly bool fail;
            public Step(ActionEntry e, List<string> log, string name, bool fail = false) : base(e, enWebWorker.DownloadFile)
            { this.log = log; this.name = name; this.fail = fail; }
            protected override void Start(Enum actionType)
            {
                lock (log) log.Add(name);
                // The exception text becomes the entry's state text, as the failure test checks.
                if (fail) throw new InvalidOperationException(name + " failed");
                OnActionCompleted(enActionState.Done);
            }
        }

        static List<string> Run(bool firstFails, out ActionEntry entry)
        {
            Phone.Use();
            var log = new List<string>();
            var e = new ActionEntry { Title = "job" };
            var done = new ManualResetEventSlim();
            var workers = new ActionWorkers();
            var first = new Step(e, log, "first", firstFails);
            // Both workers share the entry e; the second runs only if the first completes without
            // error.
            workers.Start(e, first, new Step(e, log, "second"), (s, a) => done.Set());
            Assert.True(done.Wait(10000));
            // A finished queue leaves no items behind.
            Assert.Empty(workers.Items);
            entry = e;
            return log;
        }

        [Fact]
        public void A_queue_runs_its_workers_in_turn_then_completes()
        {
            ActionEntry e;
            Assert.Equal(new[] { "first", "second" }, Run(false, out e));
            Assert.Equal(Localization.wAppResources.Finished, e.EventArgs.StateInfo);
        }

        [Fact]
        public void A_queue_stops_after_a_worker_fails_and_keeps_its_error()
        {
            ActionEntry e;
            Assert.Equal(new[] { "first" }, Run(true, out e));
            Assert.Equal("first failed", e.EventArgs.StateInfo);
        }
    }
}
