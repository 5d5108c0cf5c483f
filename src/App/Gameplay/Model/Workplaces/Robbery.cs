/*
 * A Workplace subtype for robberies, the only kind affected by RobberySpeed bonuses; it carries a
 * skin number.
 */
using Mafia.App.Gameplay.Model.Locations;
using SimpleSQL;

namespace Mafia.App.Gameplay.Model.Workplaces
{
	public class Robbery : Workplace
	{
		public int SkinNumber { get; set; }
	}
}
