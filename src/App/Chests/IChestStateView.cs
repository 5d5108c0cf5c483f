/*
 * One-method contract that switches a chest state view on or off.
 */
namespace Mafia.App.Chests
{
    public interface IChestStateView
    {
        void SetActive(bool active);
    }
}
