/*
 * Asset that supplies task icons by looking up a sprite in one sprite atlas, using the name stored
 * in the task setup's IconFile.
 */
using UnityEngine;
using UnityEngine.U2D;

namespace Mafia.App.Tasks.View
{
    [CreateAssetMenu(fileName = "TaskIconsContainer", menuName = "Mafia/TaskIconsContainer")]
    public class TaskIconsContainer : ScriptableObject
    {
        [Tooltip("Order by TaskType enum")]
        [SerializeField]
        private SpriteAtlas _iconsAtlas;


        public Sprite GetIcon(TaskSetup taskSetup)
        {
            return _iconsAtlas.GetSprite(taskSetup.IconFile);
        }
    }
}
