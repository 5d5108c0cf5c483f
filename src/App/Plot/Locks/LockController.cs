/*
 * Decides when feature locks open and announces each opening. Money-priced locks are checked on
 * start and on every money update. Four features open when the first four city workplaces reach
 * level 10, and chests also open when a premium purchase leaves any chest in stock. Each opening
 * is stored through LockUtils and broadcast as LOCK_REMOVED, which LockView instances listen for.
 */
using System;
using System.Linq;
using Mafia.App.Chests;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.Library;
using UnityEngine;

namespace Mafia.App.Plot.Locks
{
    public class LockController : MonoBehaviour
    {
        private void Start()
        {
            UpdateLocks(PlayerState.GetMoneyCount());
        }

        /// <summary>
        /// Subscribed here and removed in OnDisable, so a disabled controller reacts to no money,
        /// upgrade or purchase message.
        /// </summary>
        private void OnEnable()
        {
            Messenger.AddListener(MessageKeys.MONEY_UPDATED, OnMoneyChanged);
            Messenger.AddListener(MessageKeys.UPGRADE_PURCHASED, OnUpgradePurchased);
            Messenger.AddListener(MessageKeys.PREM_PURCHASE_COMPLETED, OnPremPurchaseCompleted);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(MessageKeys.MONEY_UPDATED, OnMoneyChanged);
            Messenger.RemoveListener(MessageKeys.UPGRADE_PURCHASED, OnUpgradePurchased);
            Messenger.RemoveListener(MessageKeys.PREM_PURCHASE_COMPLETED, OnPremPurchaseCompleted);
        }

        private void OnMoneyChanged(Bundle bundle)
        {
            double value = bundle.Get<double>(MessageKeys.MONEY_UPDATED_VALUE);
            UpdateLocks(value);
        }

        private void OnUpgradePurchased(Bundle bundle)
        {
            Gameplay.Model.Workplaces.Workplace workplace = bundle.Get<Gameplay.Model.Workplaces.Workplace>(MessageKeys.WORKPLACE_VALUE);
            // Only city workplaces count. Each branch returns after one unlock, so a single
            // upgrade message opens at most one lock, and the IsUnlocked checks stop a lock from
            // being broadcast twice.
            if (workplace.LocationType == LocationType.City)
            {
                if (workplace.Number == 1 && workplace.Level >= 10 && !LockUtils.IsUnlocked(LockType.SPEED_UP))
                {
                    Unlock(LockType.SPEED_UP);
                    return;
                }
                
                if (workplace.Number == 2 && workplace.Level >= 10 && !LockUtils.IsUnlocked(LockType.MAP))
                {
                    Unlock(LockType.MAP);
                    return;
                }
                
                if (workplace.Number == 3 && workplace.Level >= 10 && !LockUtils.IsUnlocked(LockType.WANTED_PERSONS))
                {
                    Unlock(LockType.WANTED_PERSONS);
                    return;
                }

                if (workplace.Number == 4 && workplace.Level >= 10 && !LockUtils.IsUnlocked(LockType.CHESTS))
                {
                    Unlock(LockType.CHESTS);
                    return;
                }
            }
        }

        private void OnPremPurchaseCompleted(Bundle bundle)
        {
            if (!LockUtils.IsUnlocked(LockType.CHESTS))
            {
                // Any bronze, gold or platinum chest is enough. With none in stock the lock stays
                // closed until a later purchase or workplace 4 reaching level 10.
                if (ChestUtils.GetChestsCount(ChestType.BRONZE) > 0 || ChestUtils.GetChestsCount(ChestType.GOLD) > 0 ||
                    ChestUtils.GetChestsCount(ChestType.PLATINUM) > 0)
                {
                    Unlock(LockType.CHESTS);
                }
            }
        }

        /// <summary>
        /// Opens each lock other than NONE that is still closed, has a price above zero and is
        /// covered by the money. FIRST_UPGRADE is the only positive price in LockUtils, at 10:
        /// money 12 opens it and money 9 does not. Zero-priced locks are never opened here.
        /// </summary>
        private void UpdateLocks(double moneyCount)
        {
            foreach (LockType lockType in Enum.GetValues(typeof(LockType)).Cast<LockType>().Where(type => type != LockType.NONE))
            {
                double lockPrice = LockUtils.GetUnlockPrice(lockType);
                if (!LockUtils.IsUnlocked(lockType) && lockPrice > 0 && moneyCount >= lockPrice)
                {
                    Unlock(lockType);
                }
            }
        }

        /// <summary>
        /// The state is stored before the broadcast, so listeners that read IsUnlocked during the
        /// message already see it open.
        /// </summary>
        private void Unlock(LockType lockType)
        {
            LockUtils.SetUnlocked(lockType, true);
            Messenger.Broadcast(MessageKeys.LOCK_REMOVED, new Bundle().Set(MessageKeys.LOCK_TYPE_VALUE, lockType));
        }
    }
}
