/*
 * Implements IChestStateView by showing or hiding this component's whole GameObject.
 */
using UnityEngine;

namespace Mafia.App.Chests
{
    public class ChestStateObject : MonoBehaviour, IChestStateView
    {
        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
