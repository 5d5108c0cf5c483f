/*
 * Fixed description of one task, as listed in TasksContainer: its number, what it counts, how
 * often it renews, the value that completes it, its text key and the points it gives. The icon
 * name is not listed per task but follows from the task type.
 */
namespace Mafia.App.Tasks
{
    public class TaskSetup
    {
        private const string ICON_FILE_PREFIX = "task_icon_";


        public TaskSetup(int number, TaskType type, bool oneshot, TaskTimeSpan timeSpan, double completeValue,
            string debugName, string descriptionKey, int pointsCount)
        {
            Number = number;
            Type = type;
            Oneshot = oneshot;
            TimeSpan = timeSpan;
            CompleteValue = completeValue;
            DescriptionKey = descriptionKey;
            PointsCount = pointsCount;
        }


        public int Number { get; }
        public TaskType Type { get; }
        public bool Oneshot { get; }
        public TaskTimeSpan TimeSpan { get; }
        public double CompleteValue { get; }
        public string DescriptionKey { get; }
        public int PointsCount { get; }

        /// <summary>
        /// Sprite name in the task icons atlas, whose icons follow the TaskType order: the type's
        /// ordinal after a fixed prefix, e.g. "task_icon_0" for COMPLETE_HUNTS.
        /// </summary>
        public string IconFile => ICON_FILE_PREFIX + (int) Type;

    }
}
