// Stand-in for the VoxelBusters Native Plugins entry point (NPBinding, in the global namespace as
// in the plugin): one instance of each feature the game uses.
using VoxelBusters.NativePlugins;

public static class NPBinding
{
    public static Billing Billing { get; } = new Billing();
    public static CloudServices CloudServices { get; } = new CloudServices();
    public static GameServices GameServices { get; } = new GameServices();
}
