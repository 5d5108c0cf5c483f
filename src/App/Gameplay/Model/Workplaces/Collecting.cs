/*
 * A Workplace subtype that GameBalance and IncomeUtils single out by type, giving it a separate
 * capacity schedule.
 */
using Mafia.App.Gameplay.Model.Locations;
using SimpleSQL;

namespace Mafia.App.Gameplay.Model.Workplaces
{
	public class Collecting : Workplace
	{
	}
}
