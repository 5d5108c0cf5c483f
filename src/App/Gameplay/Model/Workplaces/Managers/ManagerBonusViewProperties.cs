/*
 * Inspector-set description key and icon shown for one manager bonus type, exposed read-only.
 */
using System;
using UnityEngine;

namespace Mafia.App.Gameplay.Model.Workplaces.Managers {
    [Serializable]
    public class ManagerBonusViewProperties {
        [SerializeField] private string _descriptionKey;
        [SerializeField] private Sprite _bonusIcon;

        public string DescriptionKey => _descriptionKey;

        public Sprite BonusIcon => _bonusIcon;
    }
}
