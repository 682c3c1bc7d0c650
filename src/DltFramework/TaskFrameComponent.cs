using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace DltFramework
{
    /// <summary>
    /// Named timed tasks: start runs when added, update every interval seconds, count times and then end;
    /// a count of 0 runs until the task is removed. Adding a name again replaces that task.
    /// </summary>
    public class TaskFrameComponent : FrameComponent<TaskFrameComponent>
    {
        private class TimedTask
        {
            public double interval;
            public double next;
            public int count;
            public int done;
            public UnityAction end;
            public UnityAction update;
        }

        private readonly Dictionary<string, TimedTask> _tasks = new Dictionary<string, TimedTask>();

        public void AddTask(string taskName, float interval, int count, UnityAction start, UnityAction end, UnityAction update)
        {
            _tasks[taskName] = new TimedTask
            {
                interval = interval, next = Time.timeAsDouble + interval, count = count, end = end, update = update
            };
            start?.Invoke();
        }

        public void RemoveTask(string taskName) => _tasks.Remove(taskName);

        private void Update()
        {
            foreach (var pair in _tasks.ToList())
            {
                TimedTask task = pair.Value;
                // A task removed or replaced by an earlier one this frame is skipped.
                if (!_tasks.TryGetValue(pair.Key, out TimedTask current) || current != task || Time.timeAsDouble < task.next - 1e-6)
                {
                    continue;
                }
                task.next += task.interval;
                task.update?.Invoke();
                if (task.count > 0 && ++task.done >= task.count)
                {
                    _tasks.Remove(pair.Key);
                    task.end?.Invoke();
                }
            }
        }
    }
}
