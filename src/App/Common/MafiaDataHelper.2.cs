using System;
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.App.Wanted;
using Mafia.Library.Collections;
using Mafia.Library.Data;
using SimpleSQL;
using UnityEngine;

namespace Mafia.App.Common
{
    /// <summary>
    /// Adds the game's tables to the base database type list, so a type left out of
    /// GetDatabaseTypes cannot be read with Get&lt;T&gt;.
    /// </summary>
    public class MafiaDataHelper : DataHelper
    {
        protected override List<Type> GetDatabaseTypes()
        {
            List<Type> types = base.GetDatabaseTypes();
            types.Add(typeof(Location));
            types.Add(typeof(Robbery));
            types.Add(typeof(Collecting));
            types.Add(typeof(Delivering));
            types.Add(typeof(Manager));
            types.Add(typeof(Bonus));
            types.Add(typeof(WantedPerson));
            return types;
        }

        /// <summary>
        /// The list holds Delivering first, then Collecting, then Robbery workplaces, and is empty
        /// when the location has none.
        /// </summary>
        public List<Workplace> GetAllWorkplaces(LocationType locationType)
        {
            List<Workplace> workplaces = new List<Workplace>();
            workplaces.AddRange(Get<Delivering>().Where(w => w.LocationType == locationType));
            workplaces.AddRange(Get<Collecting>().Where(w => w.LocationType == locationType));
            workplaces.AddRange(Get<Robbery>().Where(w => w.LocationType == locationType));
            return workplaces;
        }

        public Delivering GetDeliveringWorkplace(LocationType locationType)
        {
            return Get<Delivering>().FirstOrDefault(w => w.LocationType == locationType);
        }

        /// <summary>
        /// Returns null when no location of this type is stored; the same applies to the other
        /// single-item lookups below.
        /// </summary>
        public Location GetLocation(LocationType locationType)
        {
            return Get<Location>().FirstOrDefault(l => l.Type == locationType);
        }

        public Collecting GetCollectingWorkplace(LocationType locationType)
        {
            return Get<Collecting>().FirstOrDefault(w => w.LocationType == locationType);
        }

        public List<Robbery> GetRobberyWorkplaces(LocationType locationType)
        {
            return Get<Robbery>().Where(w => w.LocationType == locationType).ToList();
        }

        /// <summary>
        /// Robbery workplaces are told apart by Number within one location.
        /// </summary>
        public Robbery GetRobberyWorkplace(LocationType locationType, long number)
        {
            return Get<Robbery>().FirstOrDefault(w => w.LocationType == locationType && w.Number == number);
        }

        public Manager GetManager(Workplace workplace)
        {
            return Get<Manager>().FirstOrDefault(m => workplace.ManagerId == m.Id);
        }

        /// <summary>
        /// A manager counts as free when no workplace in the same location points to its Id. A
        /// manager assigned in another location does not count here.
        /// </summary>
        public List<Manager> GetFreeManagers(LocationType locationType)
        {
            HashSet<int> usedManagerIds = new HashSet<int>(GetAllWorkplaces(locationType).Select((workplace => workplace.ManagerId)));
            return Get<Manager>().Where(m => m.LocationType == locationType && !usedManagerIds.Contains(m.Id)).ToList();
        }

        public Bonus GetBonus(Workplace workplace)
        {
            return Get<Bonus>().FirstOrDefault(bonus => bonus.Id == workplace.BonusId);
        }

        public Bonus GetBonus(Location location)
        {
            return Get<Bonus>().FirstOrDefault(bonus => bonus.Id == location.BonusId);
        }

        /// <summary>
        /// Only bonuses with StartTime equal to zero are returned, which this code takes to mean
        /// not yet started.
        /// </summary>
        public List<Bonus> GetAvailableBonuses()
        {
            return Get<Bonus>().Where(bonus => bonus.StartTime == 0).ToList();
        }
    }
}
