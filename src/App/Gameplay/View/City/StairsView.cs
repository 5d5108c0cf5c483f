/*
 * Toggles a stair's pieces: SetGap swaps the plain stair for its gap version, and SetPorch shows
 * or hides the porch independently.
 */
using UnityEngine;

#pragma warning disable 649

namespace Mafia.App.Gameplay.View.City
{
    public class StairsView : MonoBehaviour
    {
        [SerializeField] private GameObject _stair;
        [SerializeField] private GameObject _stairGap;
        [SerializeField] private GameObject _stairPorch;

        public void SetGap(bool isEnabled)
        {
            _stair.SetActive(!isEnabled);
            _stairGap.SetActive(isEnabled);
        }

        public void SetPorch(bool isEnabled)
        {
            _stairPorch.SetActive(isEnabled);
        }
    }
}
