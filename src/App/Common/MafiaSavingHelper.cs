/*
 * Reacts to changes in the VoxelBusters cloud key-value store. When the cloud holds saved data, it
 * deserializes that data, reads the money and diamond totals and the save time, and shows a dialog
 * that lets the player choose between saves.
 */
using System;
using System.Linq;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model;
using Mafia.Library.Common;
using Mafia.Library.Data;
using UnityEngine;
using VoxelBusters.NativePlugins;

namespace Mafia.App.Common {
[DisallowMultipleComponent]
public class MafiaSavingHelper : SavingHelper {

  private const string LOADED = "MafiaSaveHelper_loaded";

  private bool _conflictDetected;
  
  private void Start() {
  }

  protected override void OnKeyValueStoreChanged(eCloudDataStoreValueChangeReason reason, string[] changedKeys) {
    base.OnKeyValueStoreChanged(reason, changedKeys);
    _conflictDetected = true;
    Debug.Log("[MafiaSaveHelper] OnKeyValueStoreChanged: " + reason);
    // The dialog appears only when the cloud string for DATA_KEY is non-empty.
    if (!string.IsNullOrEmpty(NPBinding.CloudServices.GetString(DATA_KEY))) {
      string data = NPBinding.CloudServices.GetString(DATA_KEY);
      DeserializeData(data, out var readData, out long savedTime);
      double money = 0;
      long diamonds = 0;
      // If either pref is missing, First throws. The exception is written to the console, and the
      // dialog still opens, with zero for any value not read.
      try {
        money = readData[typeof(HashedDouble)].Cast<HashedDouble>().First(l => l.PrefName.Equals(PlayerState.MONEY_PREF)).Value;
        diamonds = readData[typeof(HashedLong)].Cast<HashedLong>().First(l => l.PrefName.Equals(PlayerState.DIAMONDS_PREF)).Value;
      } catch (Exception e) {
        Console.WriteLine(e);
      }
      FindObjectOfType<MafiaDialogsContainer>().ShowResolveSavesDialog(money, diamonds, savedTime);
    }
  }
}

}
