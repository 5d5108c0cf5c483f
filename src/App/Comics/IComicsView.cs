/*
 * Contract for a comic view: show it at once, and report whether it was shown.
 */
namespace Mafia.App.Comics
{
    public interface IComicsView
    {
        void ShowNow();
        
        bool Shown();
    }
}
