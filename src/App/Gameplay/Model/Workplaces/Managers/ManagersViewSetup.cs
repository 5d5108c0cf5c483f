/*
 * Asset that maps manager enums to their view data and supplies random name and history
 * localization keys.
 */
using Mafia.Library.Collections;
using UnityEngine;

namespace Mafia.App.Gameplay.Model.Workplaces.Managers {
    [CreateAssetMenu(fileName = "ManagersViewSetup", menuName = "Mafia/ManagersViewSetup")]
    public class ManagersViewSetup : ScriptableObject {
        [Tooltip("Order by ManagerViewType")]
        [SerializeField] private ManagerViewProperties[] _viewsProperties;
        [Tooltip("Order by ManagerBonusType")]
        [SerializeField] private ManagerBonusViewProperties[] _bonusSprites;
        [SerializeField] private string[] _nameKeys;
        [SerializeField] private string[] _historyKeys;

        /// <summary>
        /// Indexes by the enum's integer value, so array order must match the enum order. A value
        /// past the array's end throws IndexOutOfRangeException.
        /// </summary>
        public ManagerViewProperties GetViewProperties(ManagerViewType viewType) {
            return _viewsProperties[(int)viewType];
        }

        /// <summary>
        /// Same rule as view properties: _bonusSprites must be ordered by ManagerBonusType.
        /// </summary>
        public ManagerBonusViewProperties GetBonusViewProperties(ManagerBonusType bonusType) {
            return _bonusSprites[(int)bonusType];
        }

        /// <summary>
        /// Picks via the library's Random extension; the result on an empty array depends on that
        /// extension.
        /// </summary>
        public string GetRandomNameKey() {
            return _nameKeys.Random();
        }

        public string GetRandomHistoryKey() {
            return _historyKeys.Random();
        }
    }
}
