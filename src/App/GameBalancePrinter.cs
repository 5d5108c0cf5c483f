/*
 * Builds one debug report of balance values and logs it in a single Debug.Log call. It first lists
 * each location's price and its workplace setups. It then builds three sample robbery workplaces
 * for the city, village and bank, runs them through GameBalance, and prints the resulting price,
 * capacity and first upgrade. The helper methods append to the caller's StringBuilder, so the
 * whole report arrives as one log entry.
 */
using System.Text;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Upgrades;
using Mafia.Library;
using UnityEngine;

namespace Mafia.App
{
    public static class GameBalancePrinter
    {
        public static void PrintLocationData(LocationDataContainer locationDataContainer)
        {
            var stringBuilder = new StringBuilder("[GameBalancePrinter]\n");
            foreach (var locationData in locationDataContainer.GetAll())
            {
                // Null entries in the container are skipped rather than printed.
                if (locationData == null)
                    continue;
                stringBuilder.Append(locationData.Type);
                // Amounts are formatted with LargeNumber.ToString, while the ratios further down
                // are printed as plain numbers.
                stringBuilder.Append("  кошт: " + LargeNumber.ToString(locationData.LocationPrice));
                stringBuilder.Append("\n");
                stringBuilder.Append("  першы паверх кошт: " + LargeNumber.ToString(locationData.RobberySetup.BaseWorkplacePrice));
                stringBuilder.Append("  першы паверх кошт апгрэйда: " + LargeNumber.ToString(locationData.RobberySetup.BaseUpgradePrice));
                stringBuilder.Append("\n  дастаўшчык");
                PrintWorkplaceInfo(stringBuilder, locationData.DeliveringSetup);
                stringBuilder.Append("\n  зборшчык");
                PrintWorkplaceInfo(stringBuilder, locationData.CollectingSetup);
                stringBuilder.Append("\n");
                stringBuilder.Append("\n");
            }
            stringBuilder.Append("\n");
            stringBuilder.Append("\n");
            stringBuilder.Append("\n");
            stringBuilder.Append("\n");
            // A sample workplace at level 1 with number 6, used only for this printout.
            var workplaceCity = new Mafia.App.Gameplay.Model.Workplaces.Robbery
            {
                LocationType = LocationType.City,
                Level = 1L,
                Number = 6L
            };
            // InitializeWorkplace must run before printing, because PrintRobberyInfo reads the
            // workplace's Capacity as it stands.
            GameBalance.InitializeWorkplace(locationDataContainer.Get(LocationType.City).RobberySetup, workplaceCity);
            PrintRobberyInfo(stringBuilder, locationDataContainer.Get(LocationType.City).RobberySetup, workplaceCity);
            stringBuilder.Append("\n");
            stringBuilder.Append("\n");
            // The village and bank samples use number 5 at level 1.
            var workplaceVillage = new Mafia.App.Gameplay.Model.Workplaces.Robbery
            {
                LocationType = LocationType.Village,
                Level = 1L,
                Number = 5L
            };
            GameBalance.InitializeWorkplace(locationDataContainer.Get(LocationType.Village).RobberySetup, workplaceVillage);
            PrintRobberyInfo(stringBuilder, locationDataContainer.Get(LocationType.Village).RobberySetup, workplaceVillage);
            stringBuilder.Append("\n");
            stringBuilder.Append("\n");
            var workplaceBank = new Mafia.App.Gameplay.Model.Workplaces.Robbery
            {
                LocationType = LocationType.Bank,
                Level = 1L,
                Number = 5L
            };
            GameBalance.InitializeWorkplace(locationDataContainer.Get(LocationType.Bank).RobberySetup, workplaceBank);
            PrintRobberyInfo(stringBuilder, locationDataContainer.Get(LocationType.Bank).RobberySetup, workplaceBank);
            Debug.Log(stringBuilder.ToString());
        }

        public static void PrintWorkplaceInfo(StringBuilder stringBuilder, WorkplaceSetup workplaceSetup)
        {
            // Appends five lines, indented by four spaces, under the heading the caller has just
            // written.
            stringBuilder.Append("\n    базавая ёмкасць: " + LargeNumber.ToString(workplaceSetup.BaseCapacity));
            stringBuilder.Append("\n    базавы апгрэйд ёмкасці: " + LargeNumber.ToString(workplaceSetup.BaseCapacityUpgrade));
            stringBuilder.Append("\n    прырост аб'ёма: " + workplaceSetup.CapacityRatio);
            stringBuilder.Append("\n    базавы кошт апгрэйда: " + LargeNumber.ToString(workplaceSetup.BaseUpgradePrice));
            stringBuilder.Append("\n    рост кошту: " + workplaceSetup.PriceRatio);
        }

        public static void PrintRobberyInfo(StringBuilder stringBuilder, WorkplaceSetup workplaceSetup, Mafia.App.Gameplay.Model.Workplaces.Robbery robbery)
        {
            // The header line shows the location type and the sample's number, for example "City:
            // 6".
            stringBuilder.Append("\n    " + robbery.LocationType + ": " + robbery.Number);
            // The price is computed from the setup and the workplace, not read from the workplace.
            stringBuilder.Append("\n    кошт: " + LargeNumber.ToString(GameBalance.GetWorkplacePrice(workplaceSetup, robbery)));
            stringBuilder.Append("\n    ёмкасць: " + LargeNumber.ToString(robbery.Capacity));
            // The label ties the 1L argument to the first upgrade, and its price and capacity
            // bonus are printed.
            var calculatedUpgradeInfo = GameBalance.GetCalculatedUpgradeInfo(workplaceSetup, robbery, 1L);
            stringBuilder.Append("\n    кошт першага апгрэйда: " + LargeNumber.ToString(calculatedUpgradeInfo.Price));
            stringBuilder.Append("\n    аб'ём першага апгрэйда: " + LargeNumber.ToString(calculatedUpgradeInfo.CapacityBonus));
        }
    }
}
