using System;
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Dialogs;
using Mafia.Library.Common;
using Mafia.Library.Data;
using UnityEngine;

namespace Mafia.App.Common
{
    [DisallowMultipleComponent]
    public class MafiaSavingHelper : SavingHelper
    {
        #region Constants

        private const string LOADED = "MafiaSaveHelper_loaded";

        #endregion Constants

        #region Variables

        /// <summary>
        /// Set on the first cloud change notification and never cleared in this class.
        /// </summary>
        private bool _conflictDetected = false;

        #endregion Variables

        #region Unity methods

        private void Start()
        {
            
        }

        #endregion Unity methods

        #region Override methods

        /// <summary>
        /// Called whenever the cloud key-value store reports a change. When the cloud holds saved
        /// data, the player is asked which save to keep.
        /// </summary>
        protected override void OnKeyValueStoreChanged(VoxelBusters.NativePlugins.eCloudDataStoreValueChangeReason reason, string[] changedKeys)
        {
            base.OnKeyValueStoreChanged(reason, changedKeys);
            _conflictDetected = true;
            Debug.Log("[MafiaSaveHelper] OnKeyValueStoreChanged: " + reason);

            if (!string.IsNullOrEmpty(NPBinding.CloudServices.GetString(SavingHelper.DATA_KEY)))
            {
                string serializedData = NPBinding.CloudServices.GetString(SavingHelper.DATA_KEY);
                Dictionary<Type, object[]> remoteData;
                long modificationTime;
                DeserializeData(serializedData, out remoteData, out modificationTime);

                // Both values stay 0 when the remote data has no money or diamonds entry, and the
                // dialog is still shown.
                double remoteMoney = 0;
                long  remoteDiamonds = 0;
                try
                {
                    // A missing type key or pref name throws, and the catch block below handles
                    // it.
                    remoteMoney = remoteData[typeof(HashedDouble)].Cast<HashedDouble>().First(l => l.PrefName.Equals("PlayerState_money")).Value;
                    remoteDiamonds = remoteData[typeof(HashedLong)].Cast<HashedLong>().First(l => l.PrefName.Equals("PlayerState_diamonds")).Value;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }

                FindObjectOfType<MafiaDialogsContainer>().ShowResolveSavesDialog(remoteMoney, remoteDiamonds, modificationTime); 
            }
        }


        #endregion Override methods
    }
}
