using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mafia.App
{
    /// <summary>
    /// Keeps an audio source at a given x and y but at the main camera's depth.
    /// </summary>
    public class PointAudioSource : MonoBehaviour
    {
        private Camera _camera;
        private AudioSource _source;

        public float volume = 0.0f;

        private void Start()
        {
            _source = GetComponent<AudioSource>();
            // Camera.main changes with each scene, so it is fetched again on every scene load
            // below.
            _camera = Camera.main;

            // This handler is never removed in the shown code.
            SceneManager.sceneLoaded += LevelWasLoaded;
        }

        private void LevelWasLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            _camera = Camera.main;
        }

        /// <summary>
        /// Fetches the AudioSource again, so this also works if called before Start.
        /// </summary>
        public void ResetMaxDiastance(float distance)
        {
            _source = GetComponent<AudioSource>();
            _source.maxDistance = distance;
        }

        public void SetPosition(Vector3 position)
        {
            // Before Start, or with no main camera, the position is left unchanged.
            if (_camera != null)
                transform.position = new Vector3(position.x, position.y, _camera.transform.position.z);
        }
    }
}
