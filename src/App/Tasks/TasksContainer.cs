/*
 * Keeps a hard-coded table of 156 task setups keyed by number, and builds two lookup indexes from
 * it once, when the class is first used. The static constructor walks the table and files every
 * setup under its TimeSpan. ETERNAL setups are also filed under their Type. It then sorts every
 * resulting list by CompleteValue in ascending order. Lookups by number, or by a Task's
 * SetupNumber, read the table directly. Lookups by TimeSpan and the grouped property hand out the
 * prebuilt sorted lists. Field initializers run before the static constructor body, so the table
 * is always complete before the indexes are built from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mafia.App.Tasks
{
	/// <summary>
	/// Being static, the class holds one shared copy of its three dictionaries. The runtime runs
	/// the field initializers and the static constructor once, before the first member access. If
	/// either throws, for example on a duplicate key, that access and every later one fails with a
	/// TypeInitializationException.
	/// </summary>
	public static class TasksContainer
	{
		/// <summary>
		/// Numbers run from 1 to 156 with no gaps, and each key repeats the first constructor
		/// argument of its entry, so keep both the same when adding one. The collection initializer
		/// calls Add, so a repeated key throws during type initialization instead of replacing an
		/// entry. Get(Task) resolves through SetupNumber against these keys, so renumbering an
		/// entry changes which setup an existing Task maps to. EARN_MONEY targets come from
		/// Math.Pow and setup 131 passes 1.0, so that argument is given double values; Math.Pow(10,
		/// 6) is 1,000,000.
		/// </summary>
		static readonly Dictionary<int, TaskSetup> _tasks = new Dictionary<int, TaskSetup>
		{
			{1, new TaskSetup(1, TaskType.COMPLETE_HUNTS, false, TaskTimeSpan.DAY, 1, "охота 1", "Task_complete_hunts_1_day", 1)},
			{2, new TaskSetup(2, TaskType.COMPLETE_HUNTS, false, TaskTimeSpan.DAY, 2, "охота 2", "Task_complete_hunts_2_day", 2)},
			{3, new TaskSetup(3, TaskType.COMPLETE_HUNTS, false, TaskTimeSpan.DAY, 3, "охота 3", "Task_complete_hunts_3_day", 3)},
			{4, new TaskSetup(4, TaskType.COMPLETE_HUNTS, false, TaskTimeSpan.DAY, 4, "охота 4", "Task_complete_hunts_4_day", 4)},
			{5, new TaskSetup(5, TaskType.COMPLETE_HUNTS, false, TaskTimeSpan.DAY, 5, "охота 5", "Task_complete_hunts_5_day", 5)},
			{6, new TaskSetup(6, TaskType.BUY_ROBBERY, false, TaskTimeSpan.DAY, 1, "улица 1", "Task_buy_robbery_1_day", 1)},
			{7, new TaskSetup(7, TaskType.BUY_ROBBERY, false, TaskTimeSpan.DAY, 2, "улица 2", "Task_buy_robbery_2_day", 2)},
			{8, new TaskSetup(8, TaskType.BUY_ROBBERY, false, TaskTimeSpan.DAY, 3, "улица 3", "Task_buy_robbery_3_day", 3)},
			{9, new TaskSetup(9, TaskType.BUY_ROBBERY, false, TaskTimeSpan.DAY, 4, "улица 4", "Task_buy_robbery_4_day", 4)},
			{10, new TaskSetup(10, TaskType.BUY_ROBBERY, false, TaskTimeSpan.DAY, 5, "улица 5", "Task_buy_robbery_5_day", 5)},
			{11, new TaskSetup(11, TaskType.BONUS_USES, false, TaskTimeSpan.DAY, 1, "испбонус 1", "Task_bonus_uses_1_day", 1)},
			{12, new TaskSetup(12, TaskType.BONUS_USES, false, TaskTimeSpan.DAY, 5, "испбонус 5", "Task_bonus_uses_5_day", 2)},
			{13, new TaskSetup(13, TaskType.BONUS_USES, false, TaskTimeSpan.DAY, 10, "испбонус 10", "Task_bonus_uses_10_day", 3)},
			{14, new TaskSetup(14, TaskType.BONUS_USES, false, TaskTimeSpan.DAY, 15, "испбонус 15", "Task_bonus_uses_15_day", 4)},
			{15, new TaskSetup(15, TaskType.BONUS_USES, false, TaskTimeSpan.DAY, 25, "испбонус 25", "Task_bonus_uses_25_day", 5)},
			{16, new TaskSetup(16, TaskType.UP_ROBBERS_COUNT, false, TaskTimeSpan.DAY, 1, "грабители 1", "Task_up_robbers_count_1_day", 1)},
			{17, new TaskSetup(17, TaskType.UP_ROBBERS_COUNT, false, TaskTimeSpan.DAY, 2, "грабители 2", "Task_up_robbers_count_2_day", 2)},
			{18, new TaskSetup(18, TaskType.UP_ROBBERS_COUNT, false, TaskTimeSpan.DAY, 3, "грабители 3", "Task_up_robbers_count_3_day", 3)},
			{19, new TaskSetup(19, TaskType.UP_ROBBERS_COUNT, false, TaskTimeSpan.DAY, 4, "грабители 4", "Task_up_robbers_count_4_day", 4)},
			{20, new TaskSetup(20, TaskType.UP_ROBBERS_COUNT, false, TaskTimeSpan.DAY, 5, "грабители 5", "Task_up_robbers_count_5_day", 5)},
			{21, new TaskSetup(21, TaskType.BUY_UPGRADES, false, TaskTimeSpan.DAY, 5, "апэтаж 5", "Task_buy_upgrades_5_day", 1)},
			{22, new TaskSetup(22, TaskType.BUY_UPGRADES, false, TaskTimeSpan.DAY, 10, "апэтаж 10", "Task_buy_upgrades_10_day", 2)},
			{23, new TaskSetup(23, TaskType.BUY_UPGRADES, false, TaskTimeSpan.DAY, 20, "апэтаж 20", "Task_buy_upgrades_20_day", 4)},
			{24, new TaskSetup(24, TaskType.BUY_UPGRADES, false, TaskTimeSpan.DAY, 50, "апэтаж 50", "Task_buy_upgrades_50_day", 5)},
			{25, new TaskSetup(25, TaskType.BUY_UPGRADES, false, TaskTimeSpan.DAY, 100, "апэтаж 100", "Task_buy_upgrades_100_day", 10)},
			{26, new TaskSetup(26, TaskType.BUY_BONUSES, false, TaskTimeSpan.DAY, 1, "купбонус 1", "Task_buy_bonuses_1_day", 1)},
			{27, new TaskSetup(27, TaskType.BUY_BONUSES, false, TaskTimeSpan.DAY, 2, "купбонус 2", "Task_buy_bonuses_2_day", 2)},
			{28, new TaskSetup(28, TaskType.BUY_BONUSES, false, TaskTimeSpan.DAY, 3, "купбонус 3", "Task_buy_bonuses_3_day", 3)},
			{29, new TaskSetup(29, TaskType.BUY_BONUSES, false, TaskTimeSpan.DAY, 4, "купбонус 4", "Task_buy_bonuses_4_day", 4)},
			{30, new TaskSetup(30, TaskType.BUY_BONUSES, false, TaskTimeSpan.DAY, 5, "купбонус 5", "Task_buy_bonuses_5_day", 5)},
			{31, new TaskSetup(31, TaskType.EARN_DIAMONDS, false, TaskTimeSpan.DAY, 5, "алмазы 5", "Task_earn_diamonds_5_day", 1)},
			{32, new TaskSetup(32, TaskType.EARN_DIAMONDS, false, TaskTimeSpan.DAY, 10, "алмазы 10", "Task_earn_diamonds_10_day", 2)},
			{33, new TaskSetup(33, TaskType.EARN_DIAMONDS, false, TaskTimeSpan.DAY, 15, "алмазы 15", "Task_earn_diamonds_15_day", 3)},
			{34, new TaskSetup(34, TaskType.EARN_DIAMONDS, false, TaskTimeSpan.DAY, 20, "алмазы 20", "Task_earn_diamonds_20_day", 4)},
			{35, new TaskSetup(35, TaskType.EARN_DIAMONDS, false, TaskTimeSpan.DAY, 25, "алмазы 25", "Task_earn_diamonds_25_day", 5)},
			{36, new TaskSetup(36, TaskType.TAKE_PASSIVE_FOR_TIME, false, TaskTimeSpan.DAY, 3600, "пассив 1", "Task_take_passive_for_time_1h_day", 1)},
			{37, new TaskSetup(37, TaskType.TAKE_PASSIVE_FOR_TIME, false, TaskTimeSpan.DAY, 10800, "пассив 3", "Task_take_passive_for_time_3h_day", 3)},
			{38, new TaskSetup(38, TaskType.TAKE_PASSIVE_FOR_TIME, false, TaskTimeSpan.DAY, 21600, "пассив 6", "Task_take_passive_for_time_6h_day", 6)},
			{39, new TaskSetup(39, TaskType.TAKE_PASSIVE_FOR_TIME, false, TaskTimeSpan.DAY, 32400, "пассив 9", "Task_take_passive_for_time_9h_day", 6)},
			{40, new TaskSetup(40, TaskType.TAKE_PASSIVE_FOR_TIME, false, TaskTimeSpan.DAY, 43200, "пассив 12", "Task_take_passive_for_time_12h_day", 9)},
			{41, new TaskSetup(41, TaskType.TAKE_ACTIVE_FOR_TIME, false, TaskTimeSpan.DAY, 600, "актив 10", "Task_take_active_for_time_10m_day", 1)},
			{42, new TaskSetup(42, TaskType.TAKE_ACTIVE_FOR_TIME, false, TaskTimeSpan.DAY, 1200, "актив 20", "Task_take_active_for_time_20m_day", 2)},
			{43, new TaskSetup(43, TaskType.TAKE_ACTIVE_FOR_TIME, false, TaskTimeSpan.DAY, 1800, "актив 30", "Task_take_active_for_time_30m_day", 3)},
			{44, new TaskSetup(44, TaskType.TAKE_ACTIVE_FOR_TIME, false, TaskTimeSpan.DAY, 2700, "актив 45", "Task_take_active_for_time_45m_day", 3)},
			{45, new TaskSetup(45, TaskType.TAKE_ACTIVE_FOR_TIME, false, TaskTimeSpan.DAY, 3600, "актив 60", "Task_take_active_for_time_60m_day", 6)},
			{46, new TaskSetup(46, TaskType.BUY_MANAGER, false, TaskTimeSpan.DAY, 1, "менежер 1", "Task_buy_manager_1_day", 1)},
			{47, new TaskSetup(47, TaskType.BUY_MANAGER, false, TaskTimeSpan.DAY, 2, "менежер 2", "Task_buy_manager_2_day", 2)},
			{48, new TaskSetup(48, TaskType.BUY_MANAGER, false, TaskTimeSpan.DAY, 3, "менежер 3", "Task_buy_manager_3_day", 3)},
			{49, new TaskSetup(49, TaskType.BUY_MANAGER, false, TaskTimeSpan.DAY, 4, "менежер 4", "Task_buy_manager_4_day", 4)},
			{50, new TaskSetup(50, TaskType.BUY_MANAGER, false, TaskTimeSpan.DAY, 5, "менежер 5", "Task_buy_manager_5_day", 5)},
			{51, new TaskSetup(51, TaskType.COMPLETE_HUNTS, false, TaskTimeSpan.WEEK, 10, "охота 10", "Task_complete_hunts_10_week", 2)},
			{52, new TaskSetup(52, TaskType.COMPLETE_HUNTS, false, TaskTimeSpan.WEEK, 15, "охота 15", "Task_complete_hunts_15_week", 3)},
			{53, new TaskSetup(53, TaskType.COMPLETE_HUNTS, false, TaskTimeSpan.WEEK, 20, "охота 20", "Task_complete_hunts_20_week", 4)},
			{54, new TaskSetup(54, TaskType.COMPLETE_HUNTS, false, TaskTimeSpan.WEEK, 25, "охота 25", "Task_complete_hunts_25_week", 5)},
			{55, new TaskSetup(55, TaskType.COMPLETE_HUNTS, false, TaskTimeSpan.WEEK, 30, "охота 30", "Task_complete_hunts_30_week", 6)},
			{56, new TaskSetup(56, TaskType.BUY_ROBBERY, false, TaskTimeSpan.WEEK, 10, "улица 10", "Task_buy_robbery_10_week", 1)},
			{57, new TaskSetup(57, TaskType.BUY_ROBBERY, false, TaskTimeSpan.WEEK, 15, "улица 15", "Task_buy_robbery_15_week", 2)},
			{58, new TaskSetup(58, TaskType.BUY_ROBBERY, false, TaskTimeSpan.WEEK, 20, "улица 20", "Task_buy_robbery_20_week", 3)},
			{59, new TaskSetup(59, TaskType.BUY_ROBBERY, false, TaskTimeSpan.WEEK, 25, "улица 25", "Task_buy_robbery_25_week", 4)},
			{60, new TaskSetup(60, TaskType.BUY_ROBBERY, false, TaskTimeSpan.WEEK, 30, "улица 30", "Task_buy_robbery_30_week", 5)},
			{61, new TaskSetup(61, TaskType.BONUS_USES, false, TaskTimeSpan.WEEK, 10, "испбонус 10", "Task_bonus_uses_10_week", 1)},
			{62, new TaskSetup(62, TaskType.BONUS_USES, false, TaskTimeSpan.WEEK, 25, "испбонус 25", "Task_bonus_uses_25_week", 1)},
			{63, new TaskSetup(63, TaskType.BONUS_USES, false, TaskTimeSpan.WEEK, 50, "испбонус 50", "Task_bonus_uses_50_week", 2)},
			{64, new TaskSetup(64, TaskType.BONUS_USES, false, TaskTimeSpan.WEEK, 75, "испбонус 75", "Task_bonus_uses_75_week", 3)},
			{65, new TaskSetup(65, TaskType.BONUS_USES, false, TaskTimeSpan.WEEK, 100, "испбонус 100", "Task_bonus_uses_100_week", 4)},
			{66, new TaskSetup(66, TaskType.UP_ROBBERS_COUNT, false, TaskTimeSpan.WEEK, 5, "грабители 5", "Task_up_robbers_count_5_week", 1)},
			{67, new TaskSetup(67, TaskType.UP_ROBBERS_COUNT, false, TaskTimeSpan.WEEK, 10, "грабители 10", "Task_up_robbers_count_10_week", 2)},
			{68, new TaskSetup(68, TaskType.UP_ROBBERS_COUNT, false, TaskTimeSpan.WEEK, 15, "грабители 15", "Task_up_robbers_count_15_week", 4)},
			{69, new TaskSetup(69, TaskType.UP_ROBBERS_COUNT, false, TaskTimeSpan.WEEK, 20, "грабители 20", "Task_up_robbers_count_20_week", 5)},
			{70, new TaskSetup(70, TaskType.UP_ROBBERS_COUNT, false, TaskTimeSpan.WEEK, 25, "грабители 25", "Task_up_robbers_count_25_week", 10)},
			{71, new TaskSetup(71, TaskType.BUY_UPGRADES, false, TaskTimeSpan.WEEK, 50, "апэтаж 50", "Task_buy_upgrades_50_week", 1)},
			{72, new TaskSetup(72, TaskType.BUY_UPGRADES, false, TaskTimeSpan.WEEK, 100, "апэтаж 100", "Task_buy_upgrades_100_week", 2)},
			{73, new TaskSetup(73, TaskType.BUY_UPGRADES, false, TaskTimeSpan.WEEK, 200, "апэтаж 200", "Task_buy_upgrades_200_week", 4)},
			{74, new TaskSetup(74, TaskType.BUY_UPGRADES, false, TaskTimeSpan.WEEK, 500, "апэтаж 500", "Task_buy_upgrades_500_week", 5)},
			{75, new TaskSetup(75, TaskType.BUY_UPGRADES, false, TaskTimeSpan.WEEK, 1000, "апэтаж 1К", "Task_buy_upgrades_1000_week", 10)},
			{76, new TaskSetup(76, TaskType.BUY_BONUSES, false, TaskTimeSpan.WEEK, 10, "купбонус 10", "Task_buy_bonuses_10_week", 1)},
			{77, new TaskSetup(77, TaskType.BUY_BONUSES, false, TaskTimeSpan.WEEK, 20, "купбонус 20", "Task_buy_bonuses_20_week", 2)},
			{78, new TaskSetup(78, TaskType.BUY_BONUSES, false, TaskTimeSpan.WEEK, 30, "купбонус 30", "Task_buy_bonuses_30_week", 3)},
			{79, new TaskSetup(79, TaskType.BUY_BONUSES, false, TaskTimeSpan.WEEK, 40, "купбонус 40", "Task_buy_bonuses_40_week", 4)},
			{80, new TaskSetup(80, TaskType.BUY_BONUSES, false, TaskTimeSpan.WEEK, 50, "купбонус 50", "Task_buy_bonuses_50_week", 5)},
			{81, new TaskSetup(81, TaskType.EARN_DIAMONDS, false, TaskTimeSpan.WEEK, 25, "алмазы 25", "Task_earn_diamonds_25_week", 1)},
			{82, new TaskSetup(82, TaskType.EARN_DIAMONDS, false, TaskTimeSpan.WEEK, 50, "алмазы 50", "Task_earn_diamonds_50_week", 2)},
			{83, new TaskSetup(83, TaskType.EARN_DIAMONDS, false, TaskTimeSpan.WEEK, 75, "алмазы 75", "Task_earn_diamonds_75_week", 3)},
			{84, new TaskSetup(84, TaskType.EARN_DIAMONDS, false, TaskTimeSpan.WEEK, 100, "алмазы 100", "Task_earn_diamonds_100_week", 4)},
			{85, new TaskSetup(85, TaskType.EARN_DIAMONDS, false, TaskTimeSpan.WEEK, 150, "алмазы 150", "Task_earn_diamonds_150_week", 6)},
			{86, new TaskSetup(86, TaskType.TAKE_PASSIVE_FOR_TIME, false, TaskTimeSpan.WEEK, 86400, "пассив 24", "Task_take_passive_for_time_1d_week", 1)},
			{87, new TaskSetup(87, TaskType.TAKE_PASSIVE_FOR_TIME, false, TaskTimeSpan.WEEK, 172800, "пассив 48", "Task_take_passive_for_time_2d_week", 2)},
			{88, new TaskSetup(88, TaskType.TAKE_PASSIVE_FOR_TIME, false, TaskTimeSpan.WEEK, 259200, "пассив 72", "Task_take_passive_for_time_3d_week", 3)},
			{89, new TaskSetup(89, TaskType.TAKE_PASSIVE_FOR_TIME, false, TaskTimeSpan.WEEK, 345600, "пассив 96", "Task_take_passive_for_time_4d_week", 4)},
			{90, new TaskSetup(90, TaskType.TAKE_PASSIVE_FOR_TIME, false, TaskTimeSpan.WEEK, 432000, "пассив 120", "Task_take_passive_for_time_5d_week", 5)},
			{91, new TaskSetup(91, TaskType.TAKE_ACTIVE_FOR_TIME, false, TaskTimeSpan.WEEK, 7200, "актив 120", "Task_take_active_for_time_120m_week", 4)},
			{92, new TaskSetup(92, TaskType.TAKE_ACTIVE_FOR_TIME, false, TaskTimeSpan.WEEK, 9000, "актив 150", "Task_take_active_for_time_150m_week", 5)},
			{93, new TaskSetup(93, TaskType.TAKE_ACTIVE_FOR_TIME, false, TaskTimeSpan.WEEK, 10800, "актив 180", "Task_take_active_for_time_180m_week", 6)},
			{94, new TaskSetup(94, TaskType.TAKE_ACTIVE_FOR_TIME, false, TaskTimeSpan.WEEK, 12600, "актив 210", "Task_take_active_for_time_210m_week", 7)},
			{95, new TaskSetup(95, TaskType.TAKE_ACTIVE_FOR_TIME, false, TaskTimeSpan.WEEK, 14400, "актив 240", "Task_take_active_for_time_240m_week", 8)},
			{96, new TaskSetup(96, TaskType.BUY_MANAGER, false, TaskTimeSpan.WEEK, 5, "менежер 5", "Task_buy_manager_5_week", 3)},
			{97, new TaskSetup(97, TaskType.BUY_MANAGER, false, TaskTimeSpan.WEEK, 7, "менежер 7", "Task_buy_manager_7_week", 4)},
			{98, new TaskSetup(98, TaskType.BUY_MANAGER, false, TaskTimeSpan.WEEK, 10, "менежер 10", "Task_buy_manager_10_week", 5)},
			{99, new TaskSetup(99, TaskType.BUY_MANAGER, false, TaskTimeSpan.WEEK, 15, "менежер 15", "Task_buy_manager_15_week", 5)},
			{100, new TaskSetup(100, TaskType.BUY_MANAGER, false, TaskTimeSpan.WEEK, 20, "менежер 20", "Task_buy_manager_20_week", 6)},
			{101, new TaskSetup(101, TaskType.COMPLETE_ALL_DAILY_TASKS, false, TaskTimeSpan.WEEK, 2, "дневные 2", "Task_complete_all_daily_tasks_2_week", 2)},
			{102, new TaskSetup(102, TaskType.COMPLETE_ALL_DAILY_TASKS, false, TaskTimeSpan.WEEK, 3, "дневные 3", "Task_complete_all_daily_tasks_3_week", 3)},
			{103, new TaskSetup(103, TaskType.COMPLETE_ALL_DAILY_TASKS, false, TaskTimeSpan.WEEK, 4, "дневные 4", "Task_complete_all_daily_tasks_4_week", 4)},
			{104, new TaskSetup(104, TaskType.COMPLETE_ALL_DAILY_TASKS, false, TaskTimeSpan.WEEK, 5, "дневные 5", "Task_complete_all_daily_tasks_5_week", 5)},
			{105, new TaskSetup(105, TaskType.COMPLETE_ALL_DAILY_TASKS, false, TaskTimeSpan.WEEK, 6, "дневные 6", "Task_complete_all_daily_tasks_6_week", 6)},
			{106, new TaskSetup(106, TaskType.COMPLETE_ALL_DAILY_TASKS, false, TaskTimeSpan.ETERNAL, 10, "дневные 10", "Task_complete_all_daily_tasks_10_eternal", 1)},
			{107, new TaskSetup(107, TaskType.COMPLETE_ALL_DAILY_TASKS, false, TaskTimeSpan.ETERNAL, 50, "дневные 50", "Task_complete_all_daily_tasks_50_eternal", 5)},
			{108, new TaskSetup(108, TaskType.COMPLETE_ALL_DAILY_TASKS, false, TaskTimeSpan.ETERNAL, 100, "дневные 100", "Task_complete_all_daily_tasks_100_eternal", 10)},
			{109, new TaskSetup(109, TaskType.COMPLETE_ALL_WEEKLY_TASKS, false, TaskTimeSpan.ETERNAL, 1, "недельные 1", "Task_complete_all_weekly_tasks_1_eternal", 1)},
			{110, new TaskSetup(110, TaskType.COMPLETE_ALL_WEEKLY_TASKS, false, TaskTimeSpan.ETERNAL, 3, "недельные 3", "Task_complete_all_weekly_tasks_3_eternal", 3)},
			{111, new TaskSetup(111, TaskType.COMPLETE_ALL_WEEKLY_TASKS, false, TaskTimeSpan.ETERNAL, 5, "недельные 5", "Task_complete_all_weekly_tasks_5_eternal", 5)},
			{112, new TaskSetup(112, TaskType.REACH_CITY_ROBBERIES_COUNT, true, TaskTimeSpan.ETERNAL, 10, "1 лок 10", "Task_reach_city_robberies_count_city_10_eternal", 10)},
			{113, new TaskSetup(113, TaskType.REACH_VILLAGE_ROBBERIES_COUNT, true, TaskTimeSpan.ETERNAL, 10, "2 лок 10", "Task_reach_village_robberies_count_village_10_eternal", 10)},
			{114, new TaskSetup(114, TaskType.REACH_BANK_ROBBERIES_COUNT, true, TaskTimeSpan.ETERNAL, 10, "3 лок 10", "Task_reach_bank_robberies_count_bank_10_eternal", 10)},
			{115, new TaskSetup(115, TaskType.REACH_DESERT_ROBBERIES_COUNT, true, TaskTimeSpan.ETERNAL, 10, "4 лок 10", "Task_reach_desert_robberies_count_desert_10_eternal", 10)},
			{116, new TaskSetup(116, TaskType.BUY_VILLAGE_LOCATION, true, TaskTimeSpan.ETERNAL, 1, "2 лок куп", "Task_buy_village_location_village_eternal", 1)},
			{117, new TaskSetup(117, TaskType.BUY_BANK_LOCATION, true, TaskTimeSpan.ETERNAL, 1, "3 лок куп", "Task_buy_bank_location_bank_eternal", 1)},
			{118, new TaskSetup(118, TaskType.BUY_DESERT_LOCATION, true, TaskTimeSpan.ETERNAL, 1, "4 лок куп", "Task_buy_desert_location_desert_eternal", 1)},
			{119, new TaskSetup(119, TaskType.EARN_MONEY, false, TaskTimeSpan.ETERNAL, Math.Pow(10, 6), "деньги 1M", "Task_earn_money_M_eternal", 1)},
			{120, new TaskSetup(120, TaskType.EARN_MONEY, false, TaskTimeSpan.ETERNAL, Math.Pow(10, 9), "деньги 1B", "Task_earn_money_B_eternal", 1)},
			{121, new TaskSetup(121, TaskType.EARN_MONEY, false, TaskTimeSpan.ETERNAL, Math.Pow(10, 12), "деньги 1T", "Task_earn_money_T_eternal", 1)},
			{122, new TaskSetup(122, TaskType.EARN_MONEY, false, TaskTimeSpan.ETERNAL, Math.Pow(10, 15), "деньги 1q_", "Task_earn_money_q_eternal", 1)},
			{123, new TaskSetup(123, TaskType.EARN_MONEY, false, TaskTimeSpan.ETERNAL, Math.Pow(10, 18), "деньги 1Q", "Task_earn_money_Q_eternal", 1)},
			{124, new TaskSetup(124, TaskType.EARN_MONEY, false, TaskTimeSpan.ETERNAL, Math.Pow(10, 21), "деньги 1s_", "Task_earn_money_s_eternal", 1)},
			{125, new TaskSetup(125, TaskType.EARN_MONEY, false, TaskTimeSpan.ETERNAL, Math.Pow(10, 24), "деньги 1S", "Task_earn_money_S_eternal", 1)},
			{126, new TaskSetup(126, TaskType.PEOPLE_COUNT, true, TaskTimeSpan.ETERNAL, 10, "клан 10", "Task_people_count_10_eternal", 5)},
			{127, new TaskSetup(127, TaskType.PEOPLE_COUNT, true, TaskTimeSpan.ETERNAL, 50, "клан 50", "Task_people_count_50_eternal", 5)},
			{128, new TaskSetup(128, TaskType.PEOPLE_COUNT, true, TaskTimeSpan.ETERNAL, 100, "клан 100", "Task_people_count_100_eternal", 5)},
			{129, new TaskSetup(129, TaskType.PEOPLE_COUNT, true, TaskTimeSpan.ETERNAL, 250, "клан 250", "Task_people_count_250_eternal", 5)},
			{130, new TaskSetup(130, TaskType.PEOPLE_COUNT, true, TaskTimeSpan.ETERNAL, 500, "клан 500", "Task_people_count_500_eternal", 5)},
			{131, new TaskSetup(131, TaskType.USE_X50_BONUS, false, TaskTimeSpan.ETERNAL, 1.0, "х50", "Task_use_x50_bonus_1_eternal", 5)},
			{132, new TaskSetup(132, TaskType.OPEN_CHESTS, false, TaskTimeSpan.ETERNAL, 10, "сундук 10", "Task_open_chests_10_eternal", 5)},
			{133, new TaskSetup(133, TaskType.OPEN_CHESTS, false, TaskTimeSpan.ETERNAL, 50, "сундук 50", "Task_open_chests_50_eternal", 5)},
			{134, new TaskSetup(134, TaskType.OPEN_CHESTS, false, TaskTimeSpan.ETERNAL, 100, "сундук 100", "Task_open_chests_100_eternal", 5)},
			{135, new TaskSetup(135, TaskType.COMPLETE_HUNTS, false, TaskTimeSpan.ETERNAL, 50, "охота 50", "Task_complete_hunts_50_eternal", 5)},
			{136, new TaskSetup(136, TaskType.COMPLETE_HUNTS, false, TaskTimeSpan.ETERNAL, 100, "охота 100", "Task_complete_hunts_100_eternal", 5)},
			{137, new TaskSetup(137, TaskType.REACH_LVL, true, TaskTimeSpan.ETERNAL, 100, "апэтаж 100", "Task_reach_lvl_100_eternal", 5)},
			{138, new TaskSetup(138, TaskType.REACH_LVL, true, TaskTimeSpan.ETERNAL, 200, "апэтаж 200", "Task_reach_lvl_200_eternal", 5)},
			{139, new TaskSetup(139, TaskType.BONUS_USES, false, TaskTimeSpan.ETERNAL, 250, "испбонус 250", "Task_bonus_uses_250_eternal", 5)},
			{140, new TaskSetup(140, TaskType.BONUS_USES, false, TaskTimeSpan.ETERNAL, 500, "испбонус 500", "Task_bonus_uses_500_eternal", 5)},
			{141, new TaskSetup(141, TaskType.BONUS_USES, false, TaskTimeSpan.ETERNAL, 1000, "испбонус 1000", "Task_bonus_uses_1000_eternal", 10)},
			{142, new TaskSetup(142, TaskType.BUY_BONUSES, false, TaskTimeSpan.ETERNAL, 200, "купбонус 200", "Task_buy_bonuses_200_eternal", 4)},
			{143, new TaskSetup(143, TaskType.BUY_BONUSES, false, TaskTimeSpan.ETERNAL, 500, "купбонус 500", "Task_buy_bonuses_500_eternal", 5)},
			{144, new TaskSetup(144, TaskType.BUY_BONUSES, false, TaskTimeSpan.ETERNAL, 1000, "купбонус 1000", "Task_buy_bonuses_1000_eternal", 10)},
			{145, new TaskSetup(145, TaskType.GET_DAILY_PRIZES, true, TaskTimeSpan.ETERNAL, 7, "призы 7д", "Task_get_daily_prizes_7_eternal", 4)},
			{146, new TaskSetup(146, TaskType.GET_DAILY_PRIZES, true, TaskTimeSpan.ETERNAL, 28, "призы 28д", "Task_get_daily_prizes_28_eternal", 7)},
			{147, new TaskSetup(147, TaskType.OPEN_CHESTS, false, TaskTimeSpan.ETERNAL, 5, "сундук 5", "Task_open_chests_5_eternal", 5)},
			{148, new TaskSetup(148, TaskType.REACH_CITY_ROBBERIES_COUNT, true, TaskTimeSpan.ETERNAL, 20, "1 лок 20", "Task_reach_city_robberies_count_city_20_eternal", 10)},
			{149, new TaskSetup(149, TaskType.REACH_VILLAGE_ROBBERIES_COUNT, true, TaskTimeSpan.ETERNAL, 20, "2 лок 20", "Task_reach_village_robberies_count_village_20_eternal", 10)},
			{150, new TaskSetup(150, TaskType.REACH_BANK_ROBBERIES_COUNT, true, TaskTimeSpan.ETERNAL, 20, "3 лок 20", "Task_reach_bank_robberies_count_bank_20_eternal", 10)},
			{151, new TaskSetup(151, TaskType.REACH_DESERT_ROBBERIES_COUNT, true, TaskTimeSpan.ETERNAL, 20, "4 лок 20", "Task_reach_desert_robberies_count_desert_20_eternal", 10)},
			{152, new TaskSetup(152, TaskType.WATCH_ALL_COMICSES, true, TaskTimeSpan.ETERNAL, 1, "все комиксы", "Task_watch_all_comicses_eternal", 1)},
			{153, new TaskSetup(153, TaskType.VISIT_FB, true, TaskTimeSpan.ETERNAL, 1, "фэйсбук", "Task_visit_fb_eternal", 1)},
			{154, new TaskSetup(154, TaskType.VISIT_VK, true, TaskTimeSpan.ETERNAL, 1, "вк", "Task_visit_vk_eternal", 1)},
			{155, new TaskSetup(155, TaskType.VISIT_YOUTUBE, true, TaskTimeSpan.ETERNAL, 1, "ютубчик", "Task_visit_youtube_eternal", 1)},
			{156, new TaskSetup(156, TaskType.VISIT_INST, true, TaskTimeSpan.ETERNAL, 1, "инста", "Task_visit_inst_eternal", 1)},
		};

		/// <summary>
		/// Filled by the static constructor with one list per TaskTimeSpan that has at least one
		/// entry. Here that is DAY with 50 setups (1 to 50), WEEK with 55 (51 to 105) and ETERNAL
		/// with 51 (106 to 156), each sorted by CompleteValue.
		/// </summary>
		static readonly Dictionary<TaskTimeSpan, List<TaskSetup>> _tasksByTimespan;
		/// <summary>
		/// Filled only from ETERNAL setups, one list per TaskType, so a type that appears only in
		/// daily or weekly entries, such as BUY_MANAGER, has no key here. Each list is sorted by
		/// CompleteValue; EARN_MONEY, for instance, runs from 10^6 up to 10^24.
		/// </summary>
		static readonly Dictionary<TaskType, List<TaskSetup>> _groupedEternalTasks;

		/// <summary>
		/// Runs once, after _tasks is populated, in two phases: one loop buckets the setups, then
		/// two loops sort each bucket.
		/// </summary>
		static TasksContainer()
		{
			// Assigned here rather than at the declaration; a static readonly field can be set
			// only in one of those two places.
			_tasksByTimespan = new Dictionary<TaskTimeSpan, List<TaskSetup>>();
			_groupedEternalTasks = new Dictionary<TaskType, List<TaskSetup>>();

			// Every setup is visited once and lands in exactly one timespan list. An ETERNAL setup
			// also lands in one type list, so it ends up referenced from both dictionaries.
			foreach (var pair in _tasks)
			{
				// A bucket is created the first time its key is met, so only timespans that
				// actually occur get keys, and Get(TaskTimeSpan) throws for any other value.
				if (!_tasksByTimespan.ContainsKey(pair.Value.TimeSpan))
					_tasksByTimespan[pair.Value.TimeSpan] = new List<TaskSetup>();
				_tasksByTimespan[pair.Value.TimeSpan].Add(pair.Value);

				// Only ETERNAL setups are grouped by type; daily and weekly ones are reachable
				// only through their timespan list or by number.
				if (pair.Value.TimeSpan == TaskTimeSpan.ETERNAL)
				{
					// Same create-on-first-use pattern as the timespan buckets, keyed by Type
					// within the ETERNAL subset.
					if (!_groupedEternalTasks.ContainsKey(pair.Value.Type))
						_groupedEternalTasks[pair.Value.Type] = new List<TaskSetup>();
					_groupedEternalTasks[pair.Value.Type].Add(pair.Value);
				}
			}

			// Sorting waits until every bucket is complete. The final order then depends on the
			// table's enumeration order only among setups with equal CompleteValue.
			foreach (var pair in _tasksByTimespan)
			{
				// OrderBy is a stable sort, so setups with the same CompleteValue keep their
				// enumeration order; in the DAY list, setups 1, 6, 11, 16, 26 and 46 all have the
				// value 1 and come first together. ToList must run before Clear because OrderBy is
				// deferred. Without it, the query would read the already emptied list and yield
				// nothing.
				var sorted = pair.Value.OrderBy(setup => setup.CompleteValue).ToList();
				// Refilling the existing list, instead of storing a new one through the indexer,
				// leaves the dictionary being enumerated untouched; only the list's contents
				// change during the loop.
				pair.Value.Clear();
				pair.Value.AddRange(sorted);
			}

			foreach (var pair in _groupedEternalTasks)
			{
				// Same in-place sort for the type groups. OPEN_CHESTS shows why it matters: setups
				// 132, 133, 134 and 147 are added in that order with values 10, 50, 100 and 5.
				// After sorting, the list reads 147, 132, 133, 134.
				var sorted = pair.Value.OrderBy(setup => setup.CompleteValue).ToList();
				pair.Value.Clear();
				pair.Value.AddRange(sorted);
			}
		}

		/// <summary>
		/// Returns a new list on every call, so adding or removing items in it leaves the catalogue
		/// unchanged. Its order is the table's enumeration order, not sorted by CompleteValue like
		/// the timespan and type lists.
		/// </summary>
		public static List<TaskSetup> GetAll()
		{
			return _tasks.Values.ToList();
		}

		public static TaskSetup Get(int number)
		{
			// Direct indexer lookup: any number outside 1 to 156, such as 0 or 157, throws
			// KeyNotFoundException rather than returning null.
			return _tasks[number];
		}

		public static TaskSetup Get(Task task)
		{
			// Resolves a task through its SetupNumber. A number that is not a key throws
			// KeyNotFoundException, just like the int overload.
			return _tasks[task.SetupNumber];
		}

		/// <summary>
		/// An iterator, so nothing runs at the call itself: each lookup happens as the caller
		/// enumerates, and an unknown SetupNumber throws only when that element is reached. A null
		/// list likewise fails only on first enumeration. Changing the list while enumerating makes
		/// the List enumerator throw InvalidOperationException, and enumerating the result twice
		/// repeats every lookup.
		/// </summary>
		public static IEnumerable<TaskSetup> Get(List<Task> tasks)
		{
			// Each element goes through Get(Task), so the output keeps the input order and yields
			// a setup once per task that refers to it; repeated numbers are not merged.
			foreach (var task in tasks)
				yield return Get(task);
		}

		/// <summary>
		/// Every call returns the one dictionary built by the static constructor, with the same
		/// sorted lists. Indexing it with a type that has no ETERNAL setup, such as BUY_UPGRADES,
		/// throws KeyNotFoundException, so use TryGetValue or ContainsKey when the type may be
		/// absent.
		/// </summary>
		public static Dictionary<TaskType, List<TaskSetup>> GroupedEternalTasks => _groupedEternalTasks;

		public static List<TaskSetup> Get(TaskTimeSpan timeSpan)
		{
			// Returns the stored list itself, not a copy, already sorted ascending by
			// CompleteValue. For WEEK it begins with setups 101, 102 and 103 (values 2, 3 and 4),
			// then 66, 96 and 104, which share the value 5, in table order. A TaskTimeSpan with no
			// setups has no key and throws KeyNotFoundException.
			return _tasksByTimespan[timeSpan];
		}
	}
}
