// Stand-in for VoxelBusters Native Plugins utility and rate-my-app (VoxelBusters.NativePlugins
// Utility, RateMyApp, IRateMyAppDelegate): keeps the delegate; no rating dialog is ever shown.
namespace VoxelBusters.NativePlugins
{
    public interface IRateMyAppDelegate
    {
        bool CanShowRateMyAppDialog();
        void OnBeforeShowingRateMyAppDialog();
    }

    public class Utility
    {
        public RateMyApp RateMyApp { get; } = new RateMyApp();
    }

    public class RateMyApp
    {
        public IRateMyAppDelegate Delegate { get; set; }
    }
}
