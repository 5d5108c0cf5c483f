/*
 * Keeps the bank's blocked floors in step with the robbery count. On Start and on every
 * ROBBERY_PURCHASED broadcast while enabled, it shows the barrier once any robbery exists and
 * gives each listed transform a sprite rotated by that count.
 */
using Mafia.App.Gameplay.View.Bank;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.App.Gameplay.View.Workplaces.Robbery;
using Mafia.Library;
using Mafia.Library.Common;
using UnityEngine;

#pragma warning disable 649
namespace Mafia.App.Gameplay.View.Bank
{
    public class BankBlockedFloorsController : MonoBehaviour
    {
        [SerializeField] private System.Collections.Generic.List<Transform> _transforms;
        [SerializeField] private System.Collections.Generic.List<Sprite> _sprites;
        [SerializeField] private GameObject _barrier;
        
        private void OnEnable()
        {
            Messenger.AddListener(MessageKeys.ROBBERY_PURCHASED, OnRobberyPurchased);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(MessageKeys.ROBBERY_PURCHASED, OnRobberyPurchased);
        }

        private void Start()
        {
            OnRobberyPurchased();
        }

        private void OnRobberyPurchased()
        {
            // Looks up the scene's LocationController on every call, so one must exist whenever
            // Start or a broadcast runs.
            var robberiesCount = FindObjectOfType<LocationController>().RobberiesCount;
            if (robberiesCount == 0)
            {
                _barrier.SetActive(false);
            }
            else
            {
                _barrier.SetActive(true);
            }
            for (int i = 0; i < _transforms.Count; i++)
            {
                // With 3 sprites and 4 robberies the offset is 1, so transforms 0, 1 and 2 get
                // sprites 1, 2 and 0; _sprites must not be empty.
                _transforms[i].GetComponent<SpriteRenderer>().sprite = _sprites[(robberiesCount % _sprites.Count + i) % _sprites.Count];
            }
        }
    }
}
