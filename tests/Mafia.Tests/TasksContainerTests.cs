using System.Linq;
using Mafia.App.Tasks;
using Xunit;

namespace Mafia.Tests
{
    public class TasksContainerTests
    {
        /// RefreshTasks deletes a period's tasks by their setup's span and picks 5 of distinct types from it.
        [Theory]
        [InlineData(TaskTimeSpan.DAY)]
        [InlineData(TaskTimeSpan.WEEK)]
        public void PeriodSetupsAreOfThatSpanWithFiveTypes(TaskTimeSpan span)
        {
            var setups = TasksContainer.Get(span);
            Assert.All(setups, s => Assert.Equal(span, s.TimeSpan));
            Assert.True(setups.Select(s => s.Type).Distinct().Count() >= 5);
        }

        /// The eternal track walks each group in order: one type, eternal, by rising target; a task finds its setup by number.
        [Fact]
        public void EternalGroupsHoldOneTypeInRisingOrder()
        {
            foreach (var pair in TasksContainer.GroupedEternalTasks)
            {
                Assert.All(pair.Value, s => Assert.Equal((pair.Key, TaskTimeSpan.ETERNAL), (s.Type, s.TimeSpan)));
                Assert.Equal(pair.Value.OrderBy(s => s.CompleteValue).Select(s => s.Number), pair.Value.Select(s => s.Number));
            }
            Assert.Equal(TasksContainer.Get(TaskTimeSpan.ETERNAL).Count, TasksContainer.GroupedEternalTasks.Values.Sum(l => l.Count));
            Assert.All(TasksContainer.GetAll(), s => Assert.Same(s, TasksContainer.Get(new Task { SetupNumber = s.Number })));
        }
    }
}
