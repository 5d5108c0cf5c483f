using System;
using DG.Tweening;
using UnityEngine;

namespace Mafia.App.Gameplay.Model.Workplaces
{
    /// <summary>
    /// Balance values edited in the Unity inspector. The ratios act as exponent bases in the price
    /// and capacity formulas.
    /// </summary>
    [Serializable]
    public class WorkplaceSetup 
    {
        [SerializeField]
        private double _baseCapacity;
        
        public double BaseCapacity => _baseCapacity;
        
        [SerializeField]
        private double _baseCapacityUpgrade;
        
        public double BaseCapacityUpgrade => _baseCapacityUpgrade;
        
        [SerializeField]
        private double _capacityRatio;
        
        public double CapacityRatio => _capacityRatio;
        
        [SerializeField]
        private double _basePrice;
        
        public double BasePrice => _basePrice;
        
        [SerializeField]
        private double _priceRatio;
        
        public double PriceRatio => _priceRatio;
        
        [SerializeField]
        private double _numberCapacityRatio;
        
        public double NumberCapacityRatio => _numberCapacityRatio;
        
        [SerializeField]
        private double _numberPriceRatio;
        
        public double NumberPriceRatio => _numberPriceRatio;
        
        [SerializeField]
        private double _numberWorkplacePriceRatio;
        
        public double NumberWorkplacePriceRatio => _numberWorkplacePriceRatio;
        
        /// <summary>
        /// These durations add up to the cycle length in IncomeUtils. If all of them are zero,
        /// income is 0.
        /// </summary>
        [SerializeField]
        private float _dropGrabDuration;
        
        public float DropGrabDuration => _dropGrabDuration;
        
        [SerializeField]
        private float _moveDuration;
        
        public float MoveDuration => _moveDuration;
        
        [SerializeField]
        private float _robberyDuration;
        
        public float RobberyDuration => _robberyDuration;
        
        /// <summary>
        /// The gem price scales linearly with the workplace number.
        /// </summary>
        [SerializeField]
        private float _baseDiamondsPrice;
        
        public float BaseDiamondsPrice => _baseDiamondsPrice;
    }
}
