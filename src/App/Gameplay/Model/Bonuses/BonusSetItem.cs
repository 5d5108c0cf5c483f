/*
 * Pairs a bonus number with a quantity; both are filled by Unity serialization and read-only in
 * code.
 */
using System;
using UnityEngine;

namespace Mafia.App.Gameplay.Model.Bonuses
{
    [Serializable]
    public class BonusSetItem
    {
        [SerializeField] private int _bonusNumber;      
        [SerializeField] private int _quantity;

        public int BonusNumber => _bonusNumber;
        public int Quantity => _quantity;
    }
}
