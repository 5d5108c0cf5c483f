/*
 * Moves a positional audio source to given x/y map points on the camera's depth plane. It
 * re-fetches the main camera after every scene load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mafia.App
{
    public class PointAudioSource : MonoBehaviour
    {
        private Camera _camera;
        private AudioSource _source;
        public float volume;
        void Start()
        {
            _source = GetComponent<AudioSource>();
            _camera = Camera.main;
            SceneManager.sceneLoaded += LevelWasLoaded;
        }

        private void LevelWasLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            _camera = Camera.main;
        }

        public void ResetMaxDiastance(float distance)
        {
            // The AudioSource is fetched here again, so this works even if it is called before
            // Start.
            _source = GetComponent<AudioSource>();
            _source.maxDistance = distance;
        }

        public void SetPosition(Vector3 position)
        {
            if (_camera != null)
            {
                // Using the camera's z keeps the source on the camera's plane, so only its x and y
                // differ from the camera.
                transform.position = new Vector3(position.x, position.y, _camera.transform.position.z);
            }
        }
    }
}
