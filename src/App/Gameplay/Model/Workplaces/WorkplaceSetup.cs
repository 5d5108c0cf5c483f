/*
 * Constants for one workplace kind, set in the Unity inspector and read-only in code; GameBalance
 * and IncomeUtils use them as inputs to their price, capacity and income formulas.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Mafia.App.Gameplay.Model.Workplaces
{
	[Serializable]
    public class WorkplaceSetup
    {
		[SerializeField]
		private double _baseCapacity;
		[SerializeField]
		private double _baseCapacityUpgrade;
		/// <summary>
		/// Per-level multiplier on the capacity increment. PriceRatio is its counterpart for
		/// upgrades, making each level cost PriceRatio times the previous one.
		/// </summary>
		[SerializeField]
		private double _capacityRatio;

		/// <summary>
		/// Lets Unity load values serialized under the name _baseWorkplacePrice_.
		/// </summary>
		[FormerlySerializedAs("_baseWorkplacePrice_")]
		[SerializeField]
		private double _baseWorkplacePrice;
		[SerializeField]
		private double _baseUpgradePrice;
		[SerializeField]
		private double _priceRatio;

		/// <summary>
		/// These ratios scale capacity, upgrade price and purchase price with a workplace's Number
		/// within its location.
		/// </summary>
		[SerializeField]
		private double _numberCapacityRatio;
		[SerializeField]
		private double _numberPriceRatio;

	    [SerializeField]
	    private double _numberWorkplacePriceRatio;

		/// <summary>
		/// One income cycle is two moves, two drop/grab actions and one robbery. Manager bonuses
		/// shorten these durations.
		/// </summary>
		[SerializeField]
	    private float _dropGrabDuration;
		[SerializeField]
	    private float _moveDuration;
		[SerializeField]
	    private float _robberyDuration;

		/// <summary>
		/// The diamond price of a workplace is BaseDiamondsPrice plus BaseDiamondPriceGrow for each
		/// unit of its number.
		/// </summary>
		[SerializeField]
		private float _baseDiamondsPrice;
		[SerializeField]
		private float _baseDiamondPriceGrow;

		public double BaseCapacity
		{
			get { return _baseCapacity; }
		}

		public double BaseCapacityUpgrade
		{
			get { return _baseCapacityUpgrade; }
		}

		public double CapacityRatio
		{
			get { return _capacityRatio; }
		}

		public double BaseWorkplacePrice
		{
			get { return _baseWorkplacePrice; }
		}

		public double BaseUpgradePrice
		{
			get { return _baseUpgradePrice; }
		}

		public double PriceRatio
		{
			get { return _priceRatio; }
		}

		public double NumberCapacityRatio
		{
			get { return _numberCapacityRatio; }
		}

		public double NumberPriceRatio
		{
			get { return _numberPriceRatio; }
		}

		public double NumberWorkplacePriceRatio
		{
			get { return _numberWorkplacePriceRatio; }
		}

	    public float DropGrabDuration
	    {
		    get { return _dropGrabDuration; }
	    }

		public float MoveDuration
	    {
		    get { return _moveDuration; }
	    }

		public float RobberyDuration
	    {
		    get { return _robberyDuration; }
	    }

		public float BaseDiamondsPrice
	    {
		    get { return _baseDiamondsPrice; }
	    }

		public float BaseDiamondPriceGrow
	    {
		    get { return _baseDiamondPriceGrow; }
	    }
	}
}
