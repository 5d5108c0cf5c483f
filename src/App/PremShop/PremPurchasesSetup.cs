/*
 * Asset listing premium purchases with their prices, with lookups by type or by SKU.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mafia.App.PremShop
{
    [CreateAssetMenu(fileName = "PremPurchasesSetup", menuName = "Mafia/PremPurchasesSetup")]
    public class PremPurchasesSetup : ScriptableObject
    {
        [SerializeField]
        private PremPurchase[] _premPurchasesData;


        public List<PremPurchase> GetAll()
        {
            return _premPurchasesData.ToList();
        }


        /// <summary>
        /// Returns the first entry with that type, or null when none matches.
        /// </summary>
        public PremPurchase Get(PremPurchaseType purchaseType)
        {
            return _premPurchasesData.FirstOrDefault(purchase => purchase.Type == purchaseType);
        }


        /// <summary>
        /// Matches the SKU as an exact string; First throws InvalidOperationException when no entry
        /// matches, unlike the lookup by type.
        /// </summary>
        public PremPurchase Get(string sku)
        {
            return _premPurchasesData.First(item => item.Sku.Equals(sku));
        }


        /// <summary>
        /// Returns one result per requested type, in order, with null for types that have no entry.
        /// </summary>
        public List<PremPurchase> Get(IEnumerable<PremPurchaseType> purchases)
        {
            List<PremPurchase> result = new List<PremPurchase>();
            foreach (PremPurchaseType purchase in purchases)
            {
                result.Add(Get(purchase));
            }

            return result;
        }
    }
}
