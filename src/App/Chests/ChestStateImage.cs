/*
 * Switches a UI Image between an active and an inactive look by swapping its material and alpha.
 * Awake must run before SetActive, because it caches the Image and its starting material.
 */
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Chests
{
    [RequireComponent(typeof(Image))]
    public class ChestStateImage : MonoBehaviour, IChestStateView
    {
        #region Variables

        [SerializeField]
        private Material _inactiveMaterial;
        private Material _activeMaterial;

        private Image _image;

        #endregion Variables

        #region Unity methods

        private void Awake()
        {
            _image = GetComponent<Image>();
            // The image's starting material becomes the active one, so a later SetActive(true)
            // restores it.
            _activeMaterial = _image.material;
        }

        #endregion Unity methods

        #region Methods

        public void SetActive(bool active)
        {
            if (active)
            {
                _image.material = _activeMaterial;
                Color color = _image.color;
                color.a = 1;
                _image.color = color;
            }
            else
            {
                _image.material = _inactiveMaterial;
                Color color = _image.color;
                // Inactive draws at half opacity and keeps the RGB channels unchanged.
                color.a = 0.5f;
                _image.color = color;
            }
        }

        #endregion Methods
    }
}
