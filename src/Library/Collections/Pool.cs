using System.Collections.Generic;

namespace Mafia.Library.Collections
{
    /// <summary>
    /// Keeps freed objects for reuse. Obtain hands out a kept object or a new one; Free keeps an
    /// object until max objects are kept, and passes any further one to Destroy.
    /// </summary>
    public abstract class Pool<T>
    {
        private readonly Stack<T> _freeObjects;
        private readonly int _max;

        protected Pool(int initialCapacity, int max)
        {
            _freeObjects = new Stack<T>(initialCapacity);
            _max = max;
        }

        protected abstract T NewObject();

        public T Obtain()
        {
            return _freeObjects.Count == 0 ? NewObject() : _freeObjects.Pop();
        }

        /// <summary>
        /// An IPoolable object is reset before it is kept.
        /// </summary>
        public void Free(T poolObject)
        {

            if (_freeObjects.Count < _max)
            {
                (poolObject as IPoolable)?.Reset();
                _freeObjects.Push(poolObject);
            }
            else
            {
                Destroy(poolObject);
            }
        }

        /// <summary>
        /// Called for an object freed while the pool is full; does nothing by default.
        /// </summary>
        protected virtual void Destroy(T poolObject)
        {
        }
    }
}
