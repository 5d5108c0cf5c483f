/*
 * Inspector-set skin name and face icon for one manager look, exposed read-only.
 */
using System;
using UnityEngine;

namespace Mafia.App.Gameplay.Model.Workplaces.Managers {
    [Serializable]
    public class ManagerViewProperties {
        [SerializeField] private string _skinName;
        [SerializeField] private Sprite _faceIcon;

        public Sprite FaceIcon => _faceIcon;

        public string SkinName => _skinName;
    }
}
