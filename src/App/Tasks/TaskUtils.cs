/*
 * Builds and keeps up to date the stored quest list for three periods: day, week and a permanent
 * track. For day and week, RefreshTasks checks a saved period number and the count of stored
 * quests, and only when either is off does it replace that period's quests with five new ones of
 * distinct types. It then saves the new period number and clears the period's all-prizes-taken
 * flag. For the permanent track it walks each group of setups in order and adds at most one new
 * quest per group, once the previous one is completed. Every new quest gets its reward from
 * SetupTaskPrize, chosen by type, period and CompleteValue.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using Mafia.App.Chests;
using Mafia.App.Common;
using static Mafia.App.Common.MafiaContext;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.Library;
using Mafia.Library.Collections;
using Mafia.Library.Utils;

namespace Mafia.App.Tasks
{
	/// <summary>
	/// Stateless helper. All state lives behind DataHelper (stored Task records and long
	/// preferences) and TasksContainer (read-only quest setups).
	/// </summary>
	public static class TaskUtils
	{
		/// <summary>
		/// Used both as the number of quests generated per day or week and as the exact count
		/// IsDailyTasksValid and IsWeekTasksValid require. Changing it makes every stored set fail
		/// the check, so the next refresh replaces it.
		/// </summary>
		private const int DEFAULT_TASKS_COUNT = 5;

		/// <summary>
		/// Keys are built as prefix + enum value, which string concatenation turns into the enum
		/// name, so each period gets its own key. The stored value is the period index, not a tick
		/// count.
		/// </summary>
		private const string TIME_SPAN_NUMBER_PREF_PREFIX = "TaskUtils_time_span_number_";
		/// <summary>
		/// Holds 1 or 0 per period, written by SetAllPrizesTaken and reset to 0 whenever
		/// RefreshTasks builds a new set.
		/// </summary>
		private const string TIME_SPAN_ALL_PRIZES_PREF_PREFIX = "TaskUtils_time_span_all_prizes_";

		/// <summary>
		/// True only when both the saved day number equals the current UTC day number and exactly
		/// DEFAULT_TASKS_COUNT stored quests have a daily setup. A missing quest or an extra one
		/// also forces a rebuild.
		/// </summary>
		private static bool IsDailyTasksValid()
		{
			// Whole days elapsed since tick zero in UTC, so the day rolls over at UTC midnight
			// whatever the device's time zone.
			long day = DateTime.UtcNow.Ticks / TimeSpan.TicksPerDay;
			long timeSpanNumber = DataHelper.GetLong(TIME_SPAN_NUMBER_PREF_PREFIX + TaskTimeSpan.DAY);

			// Counts every stored Task, looking up each one's setup to filter by period, so the
			// cost grows with the total number of stored quests.
			int count = DataHelper.Get<Task>()
				.Count(task => TasksContainer.Get(task).TimeSpan == TaskTimeSpan.DAY);

			return day == timeSpanNumber && count == DEFAULT_TASKS_COUNT;
		}

		/// <summary>
		/// Same check as IsDailyTasksValid, but with a seven-day period index.
		/// </summary>
		private static bool IsWeekTasksValid()
		{
			// Weeks are fixed seven-day blocks counted from tick zero, so the boundary always
			// falls on the same UTC weekday and never depends on locale.
			long week = DateTime.UtcNow.Ticks / (TimeSpan.TicksPerDay * 7);
			long timeSpanNumber = DataHelper.GetLong(TIME_SPAN_NUMBER_PREF_PREFIX + TaskTimeSpan.WEEK);

			int count = DataHelper.Get<Task>()
				.Count(task => TasksContainer.Get(task).TimeSpan == TaskTimeSpan.WEEK);

			return week == timeSpanNumber && count == DEFAULT_TASKS_COUNT;
		}

		/// <summary>
		/// Turns the saved period index back into ticks: index × period length. For example, a
		/// saved day index of 10 gives 10 × TimeSpan.TicksPerDay, which is the start of that UTC
		/// day. Any value other than DAY, ETERNAL included, is scaled by the weekly length.
		/// </summary>
		public static long GetTimeSpanStartTime(TaskTimeSpan timeSpan)
		{
			long timeSpanNumber = DataHelper.GetLong(TIME_SPAN_NUMBER_PREF_PREFIX + timeSpan);
			return timeSpanNumber * (timeSpan == TaskTimeSpan.DAY
				               ? TimeSpan.TicksPerDay
				               : TimeSpan.TicksPerDay * 7);
		}

		/// <summary>
		/// The entry point for (re)building quests of one period. It returns early, without
		/// broadcasting, when the day or week set is still valid. In every other case, including
		/// the permanent track and any unhandled period value, it broadcasts the tasks-changed
		/// message at the end.
		/// </summary>
		public static void RefreshTasks(TaskTimeSpan timeSpan, BonusesSetup bonusesSetup)
		{
			// Snapshot into a new list, so the deletions below run over a fixed sequence rather
			// than the collection being changed.
			List<Task> tasks = new List<Task>(DataHelper.Get<Task>());

			if (timeSpan == TaskTimeSpan.DAY || timeSpan == TaskTimeSpan.WEEK)
			{
				// Rebuilds only when the period rolled over or the count is wrong. Without this
				// guard, every call would reroll the player's quests and reset the prize flag.
				if ((timeSpan == TaskTimeSpan.DAY && IsDailyTasksValid()) ||
				    (timeSpan == TaskTimeSpan.WEEK && IsWeekTasksValid()))
				{
					return;
				}

				// Removes every quest of this period, completed or not. Progress on the old set is
				// discarded along with it.
				foreach (Task task in tasks)
				{
					if (TasksContainer.Get(task.SetupNumber).TimeSpan == timeSpan)
					{
						DataHelper.Delete<Task>(task);
					}
				}

				// Grows as quests are created, so each new pick excludes the types already chosen
				// in this batch.
				List<Task> collisionTasks = new List<Task>();

				// Needs at least DEFAULT_TASKS_COUNT setups of distinct types for the period.
				// After each pick the candidate pool shrinks by every setup sharing the picked
				// type.
				for (int i = 0; i < DEFAULT_TASKS_COUNT; ++i)
				{
					Task task = GetNewTask(timeSpan, collisionTasks, bonusesSetup);
					DataHelper.Set(task);
					// Added only after DataHelper.Set, so the next iteration's type filter already
					// sees this task. Moving this line or dropping it would allow duplicate types
					// in the batch.
					collisionTasks.Add(task);
				}

				// Saves the period index and clears the all-prizes flag only after the new set is
				// stored. Together with the task count, this is what the next validity check
				// compares against.
				if (timeSpan == TaskTimeSpan.DAY)
				{
					DataHelper.SetLong(TIME_SPAN_NUMBER_PREF_PREFIX + TaskTimeSpan.DAY,
						DateTime.UtcNow.Ticks / TimeSpan.TicksPerDay);
					SetAllPrizesTaken(TaskTimeSpan.DAY, false);
				}
				else
				{
					DataHelper.SetLong(TIME_SPAN_NUMBER_PREF_PREFIX + TaskTimeSpan.WEEK,
						DateTime.UtcNow.Ticks / (TimeSpan.TicksPerDay * 7));
					SetAllPrizesTaken(TaskTimeSpan.WEEK, false);
				}
			}
			else if (timeSpan == TaskTimeSpan.ETERNAL)
			{
				// Groups are ordered by the Type of their first setup, so the order in which
				// permanent quests are added is stable. First() throws on an empty group, so every
				// group must hold at least one setup.
				var eternalTasksListsList = TasksContainer.GroupedEternalTasks.Values.ToList()
					.OrderBy(list => list.First().Type);

				// Keyed by setup number, so a later stored task with the same setup number
				// overwrites an earlier one in this map.
				Dictionary<int, Task> activeEternalTasks = new Dictionary<int, Task>();

				foreach (Task task in tasks)
				{
					var setup = TasksContainer.Get(task);
					if (setup.TimeSpan == TaskTimeSpan.ETERNAL)
					{
						activeEternalTasks[task.SetupNumber] = task;
					}
				}

				// Unlock walk: within each group, setups are visited in list order. A completed
				// quest lets the walk move on, and the first missing setup is created. For
				// example, with a group [A, B, C] where A is completed and B is absent, B is
				// created; if B were present but not completed, nothing would be created.
				foreach (var taskList in eternalTasksListsList)
				{
					foreach (var taskSetup in taskList)
					{
						// At most one new quest per group per call, because the break stops the
						// walk right after creating it.
						if (!activeEternalTasks.ContainsKey(taskSetup.Number))
						{
							Task task = GetNewTask(taskSetup, bonusesSetup);
							DataHelper.Set(task);
							break;
						}
						else if (!activeEternalTasks[taskSetup.Number].Completed)
						{
							// An unfinished quest blocks the rest of its group, so later setups
							// stay locked until this one is completed.
							break;
						}
					}
				}
			}

			Messenger.Broadcast("MessageKeys_tasks_changed");
		}

		/// <summary>
		/// Any stored value above zero counts as taken. SetAllPrizesTaken only ever writes 1 or 0.
		/// </summary>
		public static bool IsAllPrizesTaken(TaskTimeSpan timeSpan)
		{
			return DataHelper.GetLong(TIME_SPAN_ALL_PRIZES_PREF_PREFIX + timeSpan) > 0;
		}

		/// <summary>
		/// Its only caller in this class is RefreshTasks, which passes false. Setting the flag to
		/// true is left to callers elsewhere.
		/// </summary>
		public static void SetAllPrizesTaken(TaskTimeSpan timeSpan, bool taken)
		{
			DataHelper.SetLong(TIME_SPAN_ALL_PRIZES_PREF_PREFIX + timeSpan, taken ? 1 : 0);
		}

		/// <summary>
		/// Picks a random setup of the given period whose Type is not used by any task in
		/// collisionTasks, then builds it with its reward.
		/// </summary>
		public static Task GetNewTask(TaskTimeSpan timeSpan, List<Task> collisionTasks, BonusesSetup bonusesSetup)
		{
			// Lazy sequence that is evaluated inside the Where below. ToList forces it before the
			// caller appends to collisionTasks, so the filter reflects the list as it was on
			// entry.
			IEnumerable<TaskType> collisionTypes = collisionTasks.Select(tmpTask => TasksContainer.Get(tmpTask).Type);

			// The candidate list must not be empty, which holds only while the period has more
			// distinct types than there are tasks in collisionTasks.
			return GetNewTask(TasksContainer.Get(timeSpan).Where(setup => !collisionTypes.Contains(setup.Type))
				.ToList().Random(), bonusesSetup);
		}

		/// <summary>
		/// Creates a Task that references its setup only by Number, then attaches the reward. The
		/// permanent track calls this directly with a specific setup instead of a random one.
		/// </summary>
		public static Task GetNewTask(TaskSetup taskSetup, BonusesSetup bonusesSetup)
		{
			return SetupTaskPrize(new Task {SetupNumber = taskSetup.Number}, taskSetup, bonusesSetup);
		}

		/// <summary>
		/// Fills the reward fields (diamonds, money minutes, bonus index and count, chest type and
		/// count) from the setup's Type, its period and the threshold in CompleteValue.
		/// Combinations with no case, and values above a ladder's top threshold, leave the task as
		/// it was constructed.
		/// </summary>
		private static Task SetupTaskPrize(Task task, TaskSetup taskSetup, BonusesSetup bonusesSetup)
		{
			// Ladders use ascending <= bounds and take the first match. For example, a weekly
			// BONUS_USES quest with CompleteValue 20 fails <= 10, matches <= 25 and gets
			// BonusCount 5.
			switch (taskSetup.Type)
			{
				case TaskType.COMPLETE_HUNTS:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.DAY:
							task.DiamondsCount = (long) taskSetup.CompleteValue;
							break;
						case TaskTimeSpan.WEEK:
							// Scales the weekly diamond reward with the target. For example,
							// CompleteValue 20 gives 3 + 20 / 5 = 7 diamonds.
							task.DiamondsCount = (long) (3 + taskSetup.CompleteValue / 5);
							break;
						case TaskTimeSpan.ETERNAL:
							// Targets up to 50 give a bronze chest and targets from 51 to 100 a
							// gold chest. Anything above 100 gets no chest.
							if (taskSetup.CompleteValue <= 50)
							{
								task.ChestType = ChestType.BRONZE;
								task.ChestCount = 1;
							}
							else if (taskSetup.CompleteValue <= 100)
							{
								task.ChestType = ChestType.GOLD;
								task.ChestCount = 1;
							}

							break;
					}

					break;
				}
				case TaskType.BUY_ROBBERY:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.DAY:
							task.MoneyCountMinutes = taskSetup.CompleteValue;
							break;
						case TaskTimeSpan.WEEK:
							// The same formula as the weekly hunt diamonds, applied here to money
							// minutes. For example, a target of 10 gives 3 + 10 / 5 = 5.
							task.MoneyCountMinutes = (long) (3 + taskSetup.CompleteValue / 5);
							break;
					}

					break;
				}
				case TaskType.BONUS_USES:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.DAY:
						{
							// Picks a random non-null Location bonus with WholeRatio at most 6 and
							// stores its index. The index is found by reference, so Array.IndexOf
							// returns the position of the element that was just picked.
							task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesSetup.BonusesData
								.Where(data => data != null && data.PlaceType == BonusPlaceType.Location &&
								               data.WholeRatio <= 6).ToList().Random());
							// One bonus per five target units plus one, capped at 5. For example,
							// 12 gives floor(12 / 5) + 1 = 3, and 30 gives 7, which is capped to
							// 5.
							task.BonusCount =
								(int) Math.Min(MathA.Floor(taskSetup.CompleteValue / 5) + 1, 5);
							break;
						}
						case TaskTimeSpan.WEEK:
						{
							// Seven-day bonus-use ladder. BonusCount is set here, but BonusNumber
							// is not.
							if (taskSetup.CompleteValue <= 10)
							{
								task.BonusCount = 3;
							}
							else if (taskSetup.CompleteValue <= 25)
							{
								task.BonusCount = 5;
							}
							else if (taskSetup.CompleteValue <= 50)
							{
								task.BonusCount = 7;
							}
							else if (taskSetup.CompleteValue <= 75)
							{
								task.BonusCount = 8;
							}
							else if (taskSetup.CompleteValue <= 100)
							{
								task.BonusCount = 9;
							}

							break;
						}
						case TaskTimeSpan.ETERNAL:
						{
							if (taskSetup.CompleteValue <= 250)
							{
								task.DiamondsCount = 5;
							}
							else if (taskSetup.CompleteValue <= 500)
							{
								task.ChestType = ChestType.BRONZE;
								task.ChestCount = 1;
							}
							else if (taskSetup.CompleteValue <= 1000)
							{
								task.ChestType = ChestType.PLATINUM;
								task.ChestCount = 1;
							}

							break;
						}
					}

					break;
				}
				case TaskType.UP_ROBBERS_COUNT:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.DAY:
							// Targets of 3 or less give a bronze chest; anything higher gives
							// gold.
							task.ChestType = taskSetup.CompleteValue <= 3 ? ChestType.BRONZE : ChestType.GOLD;
							task.ChestCount = 1;
							break;
						case TaskTimeSpan.WEEK:
							task.ChestType = ChestType.GOLD;
							task.ChestCount = 1;
							break;
					}

					break;
				}
				case TaskType.BUY_UPGRADES:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.DAY:
						{
							// Daily upgrade ladder mapping the target to 1 to 5 money minutes. For
							// example, 15 upgrades falls in the <= 20 step and gives 3.
							if (taskSetup.CompleteValue <= 5)
							{
								task.MoneyCountMinutes = 1;
							}
							else if (taskSetup.CompleteValue <= 10)
							{
								task.MoneyCountMinutes = 2;
							}
							else if (taskSetup.CompleteValue <= 20)
							{
								task.MoneyCountMinutes = 3;
							}
							else if (taskSetup.CompleteValue <= 50)
							{
								task.MoneyCountMinutes = 4;
							}
							else if (taskSetup.CompleteValue <= 100)
							{
								task.MoneyCountMinutes = 5;
							}

							break;
						}
						case TaskTimeSpan.WEEK:
						{
							if (taskSetup.CompleteValue <= 50)
							{
								task.MoneyCountMinutes = 3;
							}
							else if (taskSetup.CompleteValue <= 100)
							{
								task.MoneyCountMinutes = 4;
							}
							else if (taskSetup.CompleteValue <= 200)
							{
								task.MoneyCountMinutes = 5;
							}
							else if (taskSetup.CompleteValue <= 500)
							{
								task.MoneyCountMinutes = 6;
							}
							else if (taskSetup.CompleteValue <= 1000)
							{
								task.MoneyCountMinutes = 7;
							}

							break;
						}
					}

					break;
				}
				case TaskType.BUY_BONUSES:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.DAY:
						{
							task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesSetup.BonusesData
								.Where(data => data != null && data.PlaceType == BonusPlaceType.Workplace &&
								               data.WholeRatio <= 6).ToList().Random());
							// The reward count equals the target. For example, a target of 4
							// bonuses gives 4 of a random low-ratio Workplace bonus.
							task.BonusCount = (int) taskSetup.CompleteValue;
							break;
						}
						case TaskTimeSpan.WEEK:
						{
							// First() throws if no non-null Location bonus with WholeRatio within
							// 0.1 of 25 exists, so BonusesData must contain one. The tolerance
							// avoids exact floating-point equality.
							task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData,
								bonusesSetup.BonusesData.First(data =>
									data != null && data.PlaceType == BonusPlaceType.Location &&
									Math.Abs(data.WholeRatio - 25) < 0.1));
							// One bonus per ten target units. For example, a target of 50 gives 5.
							task.BonusCount = (int) (taskSetup.CompleteValue / 10);
							break;
						}
						case TaskTimeSpan.ETERNAL:
						{
							if (taskSetup.CompleteValue <= 200)
							{
								task.DiamondsCount = 10;
							}
							else if (taskSetup.CompleteValue <= 500)
							{
								task.ChestType = ChestType.BRONZE;
								task.ChestCount = 1;
							}
							else if (taskSetup.CompleteValue <= 1000)
							{
								task.ChestType = ChestType.GOLD;
								task.ChestCount = 1;
							}

							break;
						}
					}

					break;
				}
				case TaskType.EARN_DIAMONDS:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.DAY:
							// A fifth of the target, paid back as diamonds. For example, a target
							// of 25 gives 5.
							task.DiamondsCount = (long) (taskSetup.CompleteValue / 5);
							break;
						case TaskTimeSpan.WEEK:
						{
							if (taskSetup.CompleteValue <= 25)
							{
								task.MoneyCountMinutes = 2;
							}
							else if (taskSetup.CompleteValue <= 50)
							{
								task.MoneyCountMinutes = 4;
							}
							else if (taskSetup.CompleteValue <= 75)
							{
								task.MoneyCountMinutes = 6;
							}
							else if (taskSetup.CompleteValue <= 100)
							{
								task.MoneyCountMinutes = 8;
							}
							else if (taskSetup.CompleteValue <= 150)
							{
								task.MoneyCountMinutes = 10;
							}

							break;
						}
					}

					break;
				}
				case TaskType.TAKE_PASSIVE_FOR_TIME:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.DAY:
							// One diamond per 10800 (60 × 60 × 3) units of CompleteValue plus one,
							// capped at 5. For example, 21600 gives floor(2) + 1 = 3.
							task.DiamondsCount = Math.Min(MathA.Floor(taskSetup.CompleteValue / (60d * 60 * 3)) + 1, 5);
							break;
						case TaskTimeSpan.WEEK:
							// Unlike the daily rule, there is no +1 here, so targets below 86400
							// give 0 diamonds. For example, 172800 gives 2, and anything at or
							// above 432000 is capped at 5.
							task.DiamondsCount = Math.Min(MathA.Floor(taskSetup.CompleteValue / (60d * 60 * 24)), 5);
							break;
					}

					break;
				}
				case TaskType.TAKE_ACTIVE_FOR_TIME:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.DAY:
						{
							task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesSetup.BonusesData
								.Where(data => data != null && data.WholeRatio <= 6).ToList().Random());
							// One bonus per 600 units, capped at 5. For example, 1800 gives 3, and
							// targets under 600 give 0.
							task.BonusCount = (int) Math.Min(MathA.Floor(taskSetup.CompleteValue / (60 * 10)), 5);
							break;
						}
						case TaskTimeSpan.WEEK:
						{
							task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesSetup.BonusesData
								.Where(data => data != null && data.WholeRatio <= 6).ToList().Random());
							// Converts the target to whole 60-unit steps, subtracts 90 and divides
							// by 30, capped at 5. For example, 9000 gives 150, then 60 after
							// subtracting 90, then 2.
							task.BonusCount = (int) Math.Min(
								(MathA.Floor(taskSetup.CompleteValue / 60) - 90) / 30, 5);
							break;
						}
					}

					break;
				}
				case TaskType.BUY_MANAGER:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.DAY:
							// The money reward in minutes equals the number of managers required.
							task.MoneyCountMinutes = taskSetup.CompleteValue;
							break;
						case TaskTimeSpan.WEEK:
						{
							if (taskSetup.CompleteValue <= 5)
							{
								task.MoneyCountMinutes = 2;
							}
							else if (taskSetup.CompleteValue <= 7)
							{
								task.MoneyCountMinutes = 3;
							}
							else if (taskSetup.CompleteValue <= 10)
							{
								task.MoneyCountMinutes = 4;
							}
							else if (taskSetup.CompleteValue <= 15)
							{
								task.MoneyCountMinutes = 5;
							}
							else if (taskSetup.CompleteValue <= 20)
							{
								task.MoneyCountMinutes = 6;
							}

							break;
						}
					}

					break;
				}
				case TaskType.COMPLETE_ALL_DAILY_TASKS:
				{
					switch (taskSetup.TimeSpan)
					{
						// Daily version of this type carries no reward.
						case TaskTimeSpan.DAY:
							break;
						case TaskTimeSpan.WEEK:
							task.ChestType = ChestType.GOLD;
							task.ChestCount = 1;
							break;
						case TaskTimeSpan.ETERNAL:
						{
							if (taskSetup.CompleteValue <= 10)
							{
								task.DiamondsCount = 1;
							}
							else if (taskSetup.CompleteValue <= 50)
							{
								task.ChestType = ChestType.GOLD;
								task.ChestCount = 1;
							}
							else if (taskSetup.CompleteValue <= 100)
							{
								task.DiamondsCount = 5;
							}

							break;
						}
					}

					break;
				}
				case TaskType.COMPLETE_ALL_WEEKLY_TASKS:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							if (taskSetup.CompleteValue <= 1)
							{
								task.DiamondsCount = 10;
							}
							else if (taskSetup.CompleteValue <= 3)
							{
								task.ChestType = ChestType.BRONZE;
								task.ChestCount = 1;
							}
							else if (taskSetup.CompleteValue <= 5)
							{
								task.ChestType = ChestType.GOLD;
								task.ChestCount = 1;
							}

							break;
						}
					}

					break;
				}
				case TaskType.REACH_CITY_ROBBERIES_COUNT:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							if (taskSetup.CompleteValue <= 10)
							{
								// Targets up to 10 give the Workplace bonus with WholeRatio 50,
								// and targets up to 20 the Location one. The same pattern repeats
								// for the village, bank and desert robbery types below, and each
								// needs such an entry in BonusesData or First() throws.
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesSetup.BonusesData
									.First(data => data != null && data.PlaceType == BonusPlaceType.Workplace
									               && Math.Abs(data.WholeRatio - 50) < 0.1));
								task.BonusCount = 1;
							}
							else if (taskSetup.CompleteValue <= 20)
							{
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData,
									bonusesSetup.BonusesData.First(data => data != null && data.PlaceType == BonusPlaceType.Location
									                         && Math.Abs(data.WholeRatio - 50) < 0.1));
								task.BonusCount = 1;
							}

							break;
						}
					}

					break;
				}
				case TaskType.REACH_VILLAGE_ROBBERIES_COUNT:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							if (taskSetup.CompleteValue <= 10)
							{
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesSetup.BonusesData
									.First(data => data != null && data.PlaceType == BonusPlaceType.Workplace
									               && Math.Abs(data.WholeRatio - 50) < 0.1));
								task.BonusCount = 1;
							}
							else if (taskSetup.CompleteValue <= 20)
							{
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData,
									bonusesSetup.BonusesData.First(data => data != null && data.PlaceType == BonusPlaceType.Location
									                                       && Math.Abs(data.WholeRatio - 50) < 0.1));
								task.BonusCount = 1;
							}

							break;
						}
					}

					break;
				}
				case TaskType.REACH_BANK_ROBBERIES_COUNT:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							if (taskSetup.CompleteValue <= 10)
							{
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesSetup.BonusesData
									.First(data => data != null && data.PlaceType == BonusPlaceType.Workplace
									               && Math.Abs(data.WholeRatio - 50) < 0.1));
								task.BonusCount = 1;
							}
							else if (taskSetup.CompleteValue <= 20)
							{
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData,
									bonusesSetup.BonusesData.First(data => data != null && data.PlaceType == BonusPlaceType.Location
									                                       && Math.Abs(data.WholeRatio - 50) < 0.1));
								task.BonusCount = 1;
							}

							break;
						}
					}

					break;
				}
				case TaskType.REACH_DESERT_ROBBERIES_COUNT:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							if (taskSetup.CompleteValue <= 10)
							{
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesSetup.BonusesData
									.First(data => data != null && data.PlaceType == BonusPlaceType.Workplace
									               && Math.Abs(data.WholeRatio - 50) < 0.1));
								task.BonusCount = 1;
							}
							else if (taskSetup.CompleteValue <= 20)
							{
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData,
									bonusesSetup.BonusesData.First(data => data != null && data.PlaceType == BonusPlaceType.Location
									                                       && Math.Abs(data.WholeRatio - 50) < 0.1));
								task.BonusCount = 1;
							}

							break;
						}
					}

					break;
				}
				case TaskType.BUY_VILLAGE_LOCATION:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							// A fixed single Workplace bonus with WholeRatio 25, whatever the
							// CompleteValue.
							task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesSetup.BonusesData
								.First(data => data != null && data.PlaceType == BonusPlaceType.Workplace
				                               && Math.Abs(data.WholeRatio - 25) < 0.1));
							task.BonusCount = 1;
							break;
						}
					}
					break;
				}
				case TaskType.BUY_BANK_LOCATION:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesSetup.BonusesData
								.First(data => data != null && data.PlaceType == BonusPlaceType.Location
								               && Math.Abs(data.WholeRatio - 25) < 0.1));
							task.BonusCount = 1;
							break;
						}
					}
					break;
				}
				case TaskType.BUY_DESERT_LOCATION:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesSetup.BonusesData
								.First(data => data != null && data.PlaceType == BonusPlaceType.Location
								               && Math.Abs(data.WholeRatio - 50) < 0.1));
							task.BonusCount = 1;
							break;
						}
					}
					break;
				}
				case TaskType.EARN_MONEY:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							// Thresholds step by factors of a thousand, from 10^6 to 10^24,
							// compared as doubles. For example, 5 × 10^10 fails <= 10^9 and
							// matches <= 10^12, giving one Workplace bonus with WholeRatio 50.
							if (taskSetup.CompleteValue <= Math.Pow(10, 6))
							{
								task.DiamondsCount = 5;
							}
							else if (taskSetup.CompleteValue <= Math.Pow(10, 9))
							{
								task.DiamondsCount = 10;
							}
							else if (taskSetup.CompleteValue <= Math.Pow(10, 12))
							{
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesSetup.BonusesData
									.First(data => data != null && data.PlaceType == BonusPlaceType.Workplace
									               && Math.Abs(data.WholeRatio - 50) < 0.1));
								task.BonusCount = 1;
							}
							else if (taskSetup.CompleteValue <= Math.Pow(10, 15))
							{
								task.ChestType = ChestType.BRONZE;
								task.ChestCount = 1;
							}
							else if (taskSetup.CompleteValue <= Math.Pow(10, 18))
							{
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData,
									bonusesSetup.BonusesData.First(data => data != null && data.PlaceType == BonusPlaceType.Location
									                                       && Math.Abs(data.WholeRatio - 50) < 0.1));
								task.BonusCount = 1;
							}
							else if (taskSetup.CompleteValue <= Math.Pow(10, 21))
							{
								task.ChestType = ChestType.GOLD;
								task.ChestCount = 1;
							}
							else if (taskSetup.CompleteValue <= Math.Pow(10, 24))
							{
								task.ChestType = ChestType.PLATINUM;
								task.ChestCount = 1;
							}

							break;
						}
					}

					break;
				}
				case TaskType.PEOPLE_COUNT:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							if (taskSetup.CompleteValue <= 10)
							{
								// The reward escalates through WholeRatio 10 Workplace, 10
								// Location, 25 Workplace and 50 Workplace bonuses, then a platinum
								// chest. Each bonus step needs its matching entry in BonusesData.
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesSetup.BonusesData
									.First(data => data != null && data.PlaceType == BonusPlaceType.Workplace
									               && Math.Abs(data.WholeRatio - 10) < 0.1));
								task.BonusCount = 1;
							}
							else if (taskSetup.CompleteValue <= 50)
							{
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData,
									bonusesSetup.BonusesData.First(data => data != null && data.PlaceType == BonusPlaceType.Location
									                                       && Math.Abs(data.WholeRatio - 10) < 0.1));
								task.BonusCount = 1;
							}
							else if (taskSetup.CompleteValue <= 100)
							{
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesSetup.BonusesData
									.First(data => data != null && data.PlaceType == BonusPlaceType.Workplace
									               && Math.Abs(data.WholeRatio - 25) < 0.1));
								task.BonusCount = 1;
							}
							else if (taskSetup.CompleteValue <= 250)
							{
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesSetup.BonusesData
									.First(data => data != null && data.PlaceType == BonusPlaceType.Workplace
									               && Math.Abs(data.WholeRatio - 50) < 0.1));
								task.BonusCount = 1;
							}
							else if (taskSetup.CompleteValue <= 500)
							{
								task.ChestType = ChestType.PLATINUM;
								task.ChestCount = 1;
							}

							break;
						}
					}

					break;
				}
				case TaskType.USE_X50_BONUS:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							task.DiamondsCount = 5;
							break;
						}
					}

					break;
				}
				case TaskType.OPEN_CHESTS:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							if (taskSetup.CompleteValue <= 5)
							{
								task.DiamondsCount = 10;
							}
							else if (taskSetup.CompleteValue <= 10)
							{
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData,
									bonusesSetup.BonusesData.First(data => data != null && data.PlaceType == BonusPlaceType.Location
									                                       && Math.Abs(data.WholeRatio - 6) < 0.1));
								task.BonusCount = 1;
							}
							else if (taskSetup.CompleteValue <= 50)
							{
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData, bonusesSetup.BonusesData
									.First(data => data != null && data.PlaceType == BonusPlaceType.Workplace
									               && Math.Abs(data.WholeRatio - 50) < 0.1));
								task.BonusCount = 1;
							}
							else if (taskSetup.CompleteValue <= 100)
							{
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData,
									bonusesSetup.BonusesData.First(data => data != null && data.PlaceType == BonusPlaceType.Location
									                                       && Math.Abs(data.WholeRatio - 50) < 0.1));
								task.BonusCount = 1;
							}

							break;
						}
					}

					break;
				}
				case TaskType.REACH_LVL:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							if (taskSetup.CompleteValue <= 100)
							{
								task.DiamondsCount = 10;
							}
							else if (taskSetup.CompleteValue <= 200)
							{
								task.ChestType = ChestType.BRONZE;
								task.ChestCount = 1;
							}

							break;
						}
					}

					break;
				}
				case TaskType.GET_DAILY_PRIZES:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							if (taskSetup.CompleteValue <= 7)
							{
								task.BonusNumber = Array.IndexOf(bonusesSetup.BonusesData,
									bonusesSetup.BonusesData.First(data => data != null && data.PlaceType == BonusPlaceType.Location
									                                       && Math.Abs(data.WholeRatio - 25) < 0.1));
								task.BonusCount = 1;
							}
							else if (taskSetup.CompleteValue <= 28)
							{
								task.DiamondsCount = 100;
							}

							break;
						}
					}

					break;
				}
				case TaskType.WATCH_ALL_COMICSES:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							task.DiamondsCount = 10;
							break;
						}
					}

					break;
				}
				case TaskType.VISIT_FB:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							task.DiamondsCount = 5;
							break;
						}
					}

					break;
				}
				case TaskType.VISIT_VK:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							task.DiamondsCount = 5;
							break;
						}
					}

					break;
				}
				case TaskType.VISIT_YOUTUBE:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							task.DiamondsCount = 5;
							break;
						}
					}

					break;
				}
				case TaskType.VISIT_INST:
				{
					switch (taskSetup.TimeSpan)
					{
						case TaskTimeSpan.ETERNAL:
						{
							task.DiamondsCount = 5;
							break;
						}
					}

					break;
				}
			}

			// Returns the same instance it was given, now with reward fields set.
			return task;
		}
	}
}
