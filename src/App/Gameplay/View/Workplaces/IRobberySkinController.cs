/*
 * Applies a skin from a Robbery; NotNull is only an analysis hint.
 */
using JetBrains.Annotations;
using Mafia.App.Gameplay.Model.Workplaces;

namespace Mafia.App.Gameplay.View.Workplaces
{
    public interface IRobberySkinController
    {
        void Setup([NotNull] Model.Workplaces.Robbery robbery);
    }
}
