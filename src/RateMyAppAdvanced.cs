/*
 * Registers itself in Awake as the plugin's rate-my-app delegate, always allowing the dialog and
 * replacing its message just before it is shown.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins.Demo;
using UnityEngine.UI;

public class RateMyAppAdvanced : MonoBehaviour, IRateMyAppDelegate
{
    void Awake()
    {
        NPBinding.Utility.RateMyApp.Delegate    = this;
    }
    
    #region RateMyAppDelegate methods

    public bool CanShowRateMyAppDialog()
    {
        return true;
    }
    
    public void OnBeforeShowingRateMyAppDialog()
    {
        NPSettings.Utility.RateMyApp.Message = "My own localised message";
        
        
    }


    #endregion
}
