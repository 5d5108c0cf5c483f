/*
 * Inspector-authored description of one location. It holds its type, its purchase price, the
 * workplace setup for each of the three workplace kinds, and a robbery count limit.
 */
using Mafia.App.Gameplay.Model.Workplaces;
using UnityEngine;

namespace Mafia.App.Gameplay.Model.Locations {
    [CreateAssetMenu(fileName = "LocationData", menuName = "Mafia/LocationData")]
    public class LocationData : ScriptableObject {
        [SerializeField] private LocationType _type;
        /// <summary>
        /// Reported to analytics when the location is bought, alongside its type.
        /// </summary>
        [SerializeField] private double _locationPrice;
        [Tooltip("налады дастаўшчыка")]
        [SerializeField] private WorkplaceSetup _deliveringSetup;
        [Tooltip("налады зборшчыка")]
        [SerializeField] private WorkplaceSetup _collectingSetup;
        [Tooltip("налады рабаўніка")]
        [SerializeField] private WorkplaceSetup _robberySetup;
        /// <summary>
        /// Read-only here; whatever enforces this limit is not in this code.
        /// </summary>
        [SerializeField] private long _maxRobberyCount;

        public LocationType Type => _type;

        public double LocationPrice => _locationPrice;

        public WorkplaceSetup DeliveringSetup => _deliveringSetup;

        public WorkplaceSetup CollectingSetup => _collectingSetup;

        public WorkplaceSetup RobberySetup => _robberySetup;

        public long MaxRobberyCount => _maxRobberyCount;
    }
}
