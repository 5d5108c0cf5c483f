/*
 * Sets the Image's alpha hit-test threshold at start, so clicks only register where the sprite is
 * opaque enough.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.Library.View
{
    [RequireComponent(typeof(Image))]
    public class OpaqueClickButton : MonoBehaviour
    {
        [SerializeField]
        private float _alphaThreshold = 0.4f;

        private void Start()
        {
            GetComponent<Image>().alphaHitTestMinimumThreshold = _alphaThreshold;
        }
    }
}
