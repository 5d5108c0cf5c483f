using System;
using JetBrains.Annotations;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;

namespace Mafia.App.Gameplay.View.Workplaces
{
    /// <summary>
    /// Drives one worker. Call Setup, then SetManager, then SetSpeedUp, then MakeMove.
    /// </summary>
    public interface IWorkerController
    {
        void Setup([NotNull] WorkplaceSetup workplaceSetup,
            [NotNull] Workplace workplace);

        /// <summary>
        /// Set new manager to the worker.
        /// Manager can be changed only after worker was setup.
        /// Can be null to remove manager.
        /// </summary>
        void SetManager([CanBeNull] Manager manager);

        /// <summary>
        /// Set new bonus to the worker.
        /// Bonus can be changed only after worker was setup.
        /// Can be null to remove bonus.
        /// </summary>
        void SetBonus([CanBeNull] Bonus bonus);

        /// <summary>
        /// Need to be called after SetManager before MakeMove call
        /// </summary>
        void SetSpeedUp(bool speedUpEnabled);

        /// <summary>
        /// The handler receives a double each time a move finishes.
        /// </summary>
        void SetMoveCompletedHandler(Action<double> onMoveCompleted);

        /// <summary>
        /// Starts one move. Set speed-up first whenever the manager has changed.
        /// </summary>
        void MakeMove(bool withRandom);
    }
}
