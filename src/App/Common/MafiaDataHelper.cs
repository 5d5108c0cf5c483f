/*
 * Adds the game's record types to the base data helper and gives typed queries over them. All
 * lookups filter the lists returned by Get<T>() by location type, id or number. Single lookups use
 * FirstOrDefault, so they return null when nothing matches. Workplaces come from three separate
 * record types, Delivering, Collecting and Robbery, which the list queries join into one Workplace
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.App.Tasks;
using Mafia.App.Wanted;
using Mafia.Library.Collections;
using Mafia.Library.Data;

namespace Mafia.App.Common {

public class MafiaDataHelper : DataHelper {
  
  /// <summary>
  /// Extends the base list, so the base types stay registered and these entity types are added
  /// after them.
  /// </summary>
  protected override List<Type> GetDatabaseTypes() {
    List<Type> types = base.GetDatabaseTypes();
    types.Add(typeof(Location));
    types.Add(typeof(Robbery));
    types.Add(typeof(Collecting));
    types.Add(typeof(Delivering));
    types.Add(typeof(Manager));
    types.Add(typeof(Bonus));
    types.Add(typeof(WantedPerson));
    types.Add(typeof(Mafia.App.Tasks.Task));
    return types;
  }

  /// <summary>
  /// The result is ordered Delivering, then Collecting, then Robbery records. The filtered overload
  /// below keeps the same order.
  /// </summary>
  public List<Workplace> GetAllWorkplaces() {
    List<Workplace> workplaces = new List<Workplace>();
    workplaces.AddRange(Get<Delivering>());
    workplaces.AddRange(Get<Collecting>());
    workplaces.AddRange(Get<Robbery>());
    return workplaces;
  }
  
  public List<Workplace> GetAllWorkplaces(LocationType locationType) {
    List<Workplace> workplaces = new List<Workplace>();
    workplaces.AddRange(Get<Delivering>().Where(w => w.LocationType == locationType));
    workplaces.AddRange(Get<Collecting>().Where(w => w.LocationType == locationType));
    workplaces.AddRange(Get<Robbery>().Where(w => w.LocationType == locationType));
    return workplaces;
  }
  
  public Delivering GetDeliveringWorkplace(LocationType locationType) {
    return Get<Delivering>().FirstOrDefault(w => w.LocationType == locationType);
  }
  
  public Location GetLocation(LocationType locationType) {
    return Get<Location>().FirstOrDefault(l => l.Type == locationType);
  }

  public Collecting GetCollectingWorkplace(LocationType locationType) {
    return Get<Collecting>().FirstOrDefault(w => w.LocationType == locationType);
  }
  
  public List<Robbery> GetRobberyWorkplaces(LocationType locationType) {
    return Get<Robbery>().Where(w => w.LocationType == locationType).ToList();
  }
  
  /// <summary>
  /// Several robberies can share a location, so Number picks one of them.
  /// </summary>
  public Robbery GetRobberyWorkplace(LocationType locationType, long number) {
    return Get<Robbery>().FirstOrDefault(w => w.LocationType == locationType && w.Number == number);
  }

  public Manager GetManager(Workplace workplace) {
    return Get<Manager>().FirstOrDefault(m => workplace.ManagerId == m.Id);
  }

  /// <summary>
  /// A manager counts as free when no workplace in that location references its Id. For example,
  /// with managers 1, 2 and 3 and workplaces pointing to 1 and 3, only manager 2 is returned.
  /// </summary>
  public List<Manager> GetFreeManagers(LocationType locationType) {
    HashSet<int> usedManagerIds = new HashSet<int>(GetAllWorkplaces(locationType).Select(workplace => workplace.ManagerId));
    return Get<Manager>().Where(m => m.LocationType == locationType && !usedManagerIds.Contains(m.Id)).ToList();
  }

  public Bonus GetBonus(Workplace workplace) {
    return Get<Bonus>().FirstOrDefault(bonus => bonus.Id == workplace.BonusId);
  }

  public Bonus GetBonus(Location location) {
    return Get<Bonus>().FirstOrDefault(bonus => bonus.Id == location.BonusId);
  }

  /// <summary>
  /// Returns every bonus whose StartTime is still zero.
  /// </summary>
  public List<Bonus> GetAvailableBonuses() {
    return Get<Bonus>().Where(bonus => bonus.StartTime == 0).ToList();
  }

}

}
