// Stand-in for Unity's Unity.Collections.NativeArray<T> (engine not shipped): a managed array behind the same surface.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Unity.Collections
{
    public struct NativeArray<T> : IDisposable, IEnumerable<T> where T : struct
    {
        private T[] _array;

        /// <summary>Wraps an array without copying (readback results).</summary>
        internal NativeArray(T[] array) => _array = array;

        private T[] Created => _array ?? throw new ObjectDisposedException("The NativeArray has been deallocated, it is not allowed to access it");

        public Span<T> AsSpan() => Created;

        public void Dispose() => _array = null;

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)Created).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
