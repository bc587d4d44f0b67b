// Stands in for the Windows Phone platform: the phone's scheduler of background agents, a registry of
// scheduled actions by name.
using System;
using System.Collections.Generic;

namespace Microsoft.Phone.Scheduler
{
    public abstract class ScheduledAction
    {
        protected ScheduledAction(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("A scheduled action needs a name.", "name");
            Name = name;
        }

        public string Name { get; private set; }
    }

    public abstract class ScheduledTask : ScheduledAction
    {
        protected ScheduledTask(string name) : base(name) { }

        public string Description { get; set; }
    }

    public sealed class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name) : base(name) { }
    }

    public static class ScheduledActionService
    {
        static readonly Dictionary<string, ScheduledAction> actions = new Dictionary<string, ScheduledAction>();

        /// <summary>
        /// The stub only records the action. It never runs a background agent, while the phone runs
        /// a registered periodic task's agent about every thirty minutes.
        /// </summary>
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
                if (!actions.Remove(name)) throw new InvalidOperationException("No scheduled action is named " + name + ".");
        }
    }
}
