using System.Collections.Generic;

namespace Mafia.Library.Collections
{
    /// <summary>
    /// Keeps freed objects for reuse: Obtain hands out a kept object or a new one.
    /// </summary>
    public abstract class Pool<T>
    {
        private readonly Stack<T> _freeObjects;

        protected Pool(int initialCapacity, int max)
        {
            _freeObjects = new Stack<T>(initialCapacity);
        }

        protected abstract T NewObject();

        public T Obtain()
        {
            return _freeObjects.Count == 0 ? NewObject() : _freeObjects.Pop();
        }

        public void Free(T poolObject)
        {
            _freeObjects.Push(poolObject);
        }
    }
}
