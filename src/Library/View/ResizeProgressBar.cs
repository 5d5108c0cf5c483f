using UnityEngine;

namespace Mafia.Library.View
{
    /// <summary>
    /// A progress fill: its object is scaled horizontally to the progress, from 0 (empty) to 1
    /// (full).
    /// </summary>
    public class ResizeProgressBar : MonoBehaviour
    {
        public void SetProgress(float progress)
        {
            var scale = transform.localScale;
            transform.localScale = new Vector3(Mathf.Clamp01(progress), scale.y, scale.z);
        }
    }
}
