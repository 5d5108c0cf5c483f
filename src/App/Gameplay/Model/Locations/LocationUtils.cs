/*
 * Static helpers that create and persist Location rows.
 */
using Mafia.App.Common;
using Mafia.Library;
using static Mafia.Library.Common.Context;

namespace Mafia.App.Gameplay.Model.Locations {
    public static class LocationUtils {
        /// <summary>
        /// Builds a new purchased row, so its totals, manager count and BonusId start at zero.
        /// After storing it, the method records the achievement, reports the purchase with its
        /// price, and broadcasts the row to listeners.
        /// </summary>
        public static Location BuyLocation(LocationData locationData) {
            var location = new Location {
                Type = locationData.Type,
                Purchased = true
            };
            DataHelper.Set(location);
            AchievementsUtils.OnLocationPurchased();
            AnalyticsUtils.SendLocationPurchased(locationData.Type, locationData.LocationPrice);
            Messenger.Broadcast("MessageKeys_location_purchased", new Bundle().Set("MessageKeys_location_value", location));
            
            return location;
        }

        public static Location GetLocation(LocationData locationData) {
            return GetLocation(locationData.Type);
        }

        /// <summary>
        /// Lazily creates the row on first lookup and stores it, so later reads find it. City is
        /// the only type that starts out purchased.
        /// </summary>
        public static Location GetLocation(LocationType locationType) {
            var location = MafiaContext.DataHelper.GetLocation(locationType);
            if (location == null) {
                location = new Location { Type = locationType, Purchased = locationType == LocationType.City };
                MafiaContext.DataHelper.Set(location);
            }

            return location;
        }
    }
}
