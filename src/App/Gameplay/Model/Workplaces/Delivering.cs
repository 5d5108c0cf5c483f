/*
 * A Workplace subtype for a location's delivering stage; its rate is one of the inputs to the
 * income comparison.
 */
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using SimpleSQL;

namespace Mafia.App.Gameplay.Model.Workplaces
{
	public class Delivering : Workplace
	{
	}
}
