/*
 * Asset holding every LocationData and finding one by its location type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mafia.App.Gameplay.Model.Locations {
    [CreateAssetMenu(fileName = "LocationDataContainer", menuName = "Mafia/LocationDataContainer")]
    public class LocationDataContainer : ScriptableObject {
        [SerializeField] private List<LocationData> _data = new List<LocationData>();

        public LocationData Get(LocationType type) {
            // Null entries are skipped. If no entry has the type, First throws
            // InvalidOperationException; with duplicates, the earliest in the list wins.
            return _data.First(data => data != null && data.Type == type);
        }

        /// <summary>
        /// Returns a fresh array, so changing it does not change the stored list.
        /// </summary>
        public LocationData[] GetAll() {
            return _data.ToArray();
        }
    }
}
