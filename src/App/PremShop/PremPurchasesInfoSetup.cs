/*
 * Asset listing display data for premium purchases, with lookups by purchase type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mafia.App.PremShop
{
    [CreateAssetMenu(fileName = "PremPurchasesInfoSetup", menuName = "Mafia/PremPurchasesInfoSetup")]
    public class PremPurchasesInfoSetup : ScriptableObject
    {
        [SerializeField]
        private PremPurchaseInfo[] _premPurchasesData;


        public List<PremPurchaseInfo> GetAll()
        {
            return _premPurchasesData.ToList();
        }


        /// <summary>
        /// Returns the first entry with that type, or null when none matches.
        /// </summary>
        public PremPurchaseInfo Get(PremPurchaseType purchaseType)
        {
            return _premPurchasesData.FirstOrDefault(purchase => purchase.Type == purchaseType);
        }


        /// <summary>
        /// Returns one entry per requested type in the same order, with null for types that have no
        /// data.
        /// </summary>
        public List<PremPurchaseInfo> Get(IEnumerable<PremPurchaseType> purchases)
        {
            List<PremPurchaseInfo> result = new List<PremPurchaseInfo>();
            foreach (PremPurchaseType purchase in purchases)
            {
                result.Add(Get(purchase));
            }

            return result;
        }
    }
}
