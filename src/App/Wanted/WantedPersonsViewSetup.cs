/*
 * Asset holding the face sprites and name keys for wanted targets; faces are looked up by the
 * numeric value of the view type.
 */
using System;
using Mafia.Library.Collections;
using UnityEngine;

namespace Mafia.App.Wanted
{
    [CreateAssetMenu(fileName = "WantedPersonsViewSetup", menuName = "Mafia/WantedPersonsViewSetup")]
    public class WantedPersonsViewSetup : ScriptableObject
    {
        [Tooltip("Order by WantedPersonViewType")]
        [SerializeField]
        private Sprite[] _faces;
        [SerializeField]
        private string[] _nameKeys;

        public Sprite GetFaceSprite(WantedPersonViewType viewType)
        {
            // The array must follow the enum order; a value beyond its length throws.
            return _faces[(int) viewType];
        }

        public string GetRandomNameKey()
        {
            return _nameKeys.Random();
        }
    }
}
