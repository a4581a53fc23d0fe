// Stand-in for Unity's UnityEngine.Pool object pools (engine not shipped): a stack of released objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.Pool
{
    /// <summary>
    /// Released objects wait on a stack and Get pops them before calling the create function.
    /// Releases beyond maxSize go to the destroy action instead, and releasing an object already
    /// waiting throws when collectionCheck is on.
    /// </summary>
    public interface IObjectPool<T> where T : class
    {
        int CountInactive { get; }
        T Get();
        void Release(T element);
        void Clear();
    }

    public class ObjectPool<T> : IObjectPool<T>, IDisposable where T : class
    {
        private readonly Stack<T> _inactive;
        private readonly Func<T> _createFunc;
        private readonly Action<T> _actionOnGet;
        private readonly Action<T> _actionOnRelease;
        private readonly Action<T> _actionOnDestroy;
        private readonly bool _collectionCheck;
        private readonly int _maxSize;

        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null,
            Action<T> actionOnDestroy = null, bool collectionCheck = true, int defaultCapacity = 10, int maxSize = 10000)
        {
            if (maxSize <= 0)
                throw new ArgumentException("Max Size must be greater than 0", nameof(maxSize));
            _createFunc = createFunc ?? throw new ArgumentNullException(nameof(createFunc));
            _actionOnGet = actionOnGet;
            _actionOnRelease = actionOnRelease;
            _actionOnDestroy = actionOnDestroy;
            _collectionCheck = collectionCheck;
            _maxSize = maxSize;
            _inactive = new Stack<T>(defaultCapacity);
        }

        public int CountAll { get; private set; }

        public int CountInactive => _inactive.Count;

        public T Get()
        {
            T element;
            if (_inactive.Count == 0)
            {
                element = _createFunc();
                CountAll++;
            }
            else
            {
                element = _inactive.Pop();
            }
            _actionOnGet?.Invoke(element);
            return element;
        }

        public void Release(T element)
        {
            if (_collectionCheck && _inactive.Contains(element))
                throw new InvalidOperationException("Trying to release an object that has already been released to the pool.");
            _actionOnRelease?.Invoke(element);
            if (CountInactive < _maxSize)
            {
                _inactive.Push(element);
            }
            else
            {
                CountAll--;
                _actionOnDestroy?.Invoke(element);
            }
        }

        public void Clear()
        {
            foreach (var element in _inactive)
                _actionOnDestroy?.Invoke(element);
            _inactive.Clear();
            CountAll = 0;
        }

        public void Dispose() => Clear();
    }
}
