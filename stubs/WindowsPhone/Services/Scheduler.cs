// Stands in for the Windows Phone platform: the phone's scheduler of background agents, a registry of
// scheduled actions by name. LaunchForTest tells the host which agent the phone would run.
using System;
using System.Collections.Generic;
using WindowsPhone.Host;

namespace Microsoft.Phone.Scheduler
{
    public abstract class ScheduledAction
    {
        protected ScheduledAction(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("A scheduled action needs a name.", "name");
            Name = name;
            BeginTime = DateTime.Now;
            ExpirationTime = DateTime.Now.AddDays(14);
        }

        public string Name { get; private set; }
        public DateTime BeginTime { get; set; }
        public DateTime ExpirationTime { get; set; }
        public bool IsEnabled { get; internal set; }
        public bool IsScheduled { get; internal set; }
    }

    public abstract class ScheduledTask : ScheduledAction
    {
        protected ScheduledTask(string name) : base(name) { }

        public string Description { get; set; }
        public DateTime LastScheduledTime { get; internal set; }
    }

    public sealed class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name) : base(name) { }
    }

    public static class ScheduledActionService
    {
        static readonly Dictionary<string, ScheduledAction> actions = new Dictionary<string, ScheduledAction>();

        public static void Add(ScheduledAction action)
        {
            if (action == null) throw new ArgumentNullException("action");
            var task = action as ScheduledTask;
            if (task != null && string.IsNullOrEmpty(task.Description))
                throw new ArgumentException("A scheduled task needs a Description.", "action");
            lock (actions)
            {
                if (actions.ContainsKey(action.Name))
                    throw new InvalidOperationException("A scheduled action named " + action.Name + " already exists.");
                action.IsEnabled = true;
                action.IsScheduled = true;
                actions.Add(action.Name, action);
            }
        }

        public static ScheduledAction Find(string name)
        {
            lock (actions)
            {
                ScheduledAction action;
                return actions.TryGetValue(name, out action) ? action : null;
            }
        }

        public static void Remove(string name)
        {
            lock (actions)
            {
                ScheduledAction action;
                if (!actions.TryGetValue(name, out action))
                    throw new InvalidOperationException("No scheduled action is named " + name + ".");
                action.IsScheduled = false;
                actions.Remove(name);
            }
        }

        public static void LaunchForTest(string name, TimeSpan delay)
        {
            if (Find(name) == null) throw new InvalidOperationException("No scheduled action is named " + name + ".");
            Device.Tell("Background agent " + name + " runs in " + delay.TotalSeconds + " s");
        }
    }
}
