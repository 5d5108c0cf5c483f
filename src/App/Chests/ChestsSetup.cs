/*
 * An editor-created asset that holds the chest definitions and looks them up by type.
 */
using System.Linq;
using UnityEngine;

namespace Mafia.App.Chests
{
    [CreateAssetMenu(fileName = "ChestsSetup", menuName = "Mafia/ChestsSetup")]
    public class ChestsSetup : ScriptableObject
    {
        #region Variables

        [SerializeField]
        private Chest[] _chests;

        #endregion Variables

        #region Methods

        public Chest Get(ChestType type)
        {
            // First throws InvalidOperationException when no chest has the type, and with
            // duplicates the earliest entry wins.
            return _chests.First(chest => chest.Type == type);
        }

        #endregion Methods
    }
}
