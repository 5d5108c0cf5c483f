/*
 * A pool of GameObjects cloned from one template. Initial capacity and maximum are passed to the
 * base Pool, and this class only supplies how objects are created and destroyed.
 */
using UnityEngine;

namespace Mafia.Library.Collections
{
    public class GameObjectPool : Pool<GameObject>
    {
        private readonly GameObject _template;
        private readonly Transform _parentTransform;

        /// <summary>
        /// The defaults are an initial capacity of 16 and a maximum of int.MaxValue.
        /// </summary>
        public GameObjectPool(GameObject template, Transform parentTransform = null) : this(template, 16, int.MaxValue, parentTransform) { }

        public GameObjectPool(GameObject template, int initialCapacity, Transform parentTransform = null) : this(template, initialCapacity, int.MaxValue, parentTransform) { }

        public GameObjectPool(GameObject template, int initialCapacity, int max, Transform parentTransform = null)
            : base(initialCapacity, max)
        {
            _template = template;
            _parentTransform = parentTransform;
        }

        protected override GameObject NewObject()
        {
            // Passing true keeps the clone's world position when it is parented, and a null parent
            // leaves it at the scene root.
            return Object.Instantiate(_template, _parentTransform, true);
        }

        protected virtual void Destroy(GameObject poolObject)
        {
            Object.Destroy(poolObject);
        }
    }
}
