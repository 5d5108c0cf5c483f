/*
 * Asset supplying background and star sprites for bonuses, with overloads that take either a
 * runtime bonus or its definition.
 */
using System.Linq;
using UnityEngine;

namespace Mafia.App.Gameplay.Model.Bonuses
{
    [CreateAssetMenu(fileName = "BonusesViewSetup", menuName = "Mafia/BonusesViewSetup")]
    public class BonusesViewSetup : ScriptableObject
    {
        [SerializeField] private Sprite[] _backgrounds;
        [SerializeField] private Sprite[] _stars;
    
        /// <summary>
        /// Each getter returns the first sprite of its array; First throws
        /// InvalidOperationException if that array is empty.
        /// </summary>
        public Sprite GetBackground(Bonus bonus)
        {
            return _backgrounds.First();
        }
    
        public Sprite GetBackground(BonusData bonusData)
        {
            return _backgrounds.First();
        }
        
        public Sprite GetStar(Bonus bonus)
        {
            return _stars.First();
        }
    
        public Sprite GetStar(BonusData bonusData)
        {
            return _stars.First();
        }
    }
}
