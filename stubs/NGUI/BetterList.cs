// Stand-in for NGUI's BetterList<T>: a growable array whose buffer and size are open to the caller.
using System;
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T> {
    public delegate int CompareFunc(T left, T right);

    // The items are buffer[0 .. size - 1]; the buffer may be longer.
    public T[] buffer;
    public int size;

    public T this[int i] {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public void Add(T item) {
        if (buffer == null || size == buffer.Length) {
            Array.Resize(ref buffer, buffer == null ? 32 : Math.Max(32, buffer.Length * 2));
        }
        buffer[size++] = item;
    }

    public bool Contains(T item) {
        return IndexOf(item) >= 0;
    }

    public bool Remove(T item) {
        int index = IndexOf(item);
        if (index < 0) return false;
        RemoveAt(index);
        return true;
    }

    public void RemoveAt(int index) {
        if (index < 0 || index >= size) return;
        size--;
        Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
    }

    public void Clear() {
        if (buffer != null) Array.Clear(buffer, 0, size);
        size = 0;
    }

    /// <summary>
    /// Array.Sort may reorder items that compare equal, unlike NGUI's own swap loop, which keeps
    /// their order.
    /// </summary>
    public void Sort(CompareFunc comparer) {
        if (size > 1) Array.Sort(buffer, 0, size, Comparer<T>.Create((a, b) => comparer(a, b)));
    }

    int IndexOf(T item) {
        EqualityComparer<T> eq = EqualityComparer<T>.Default;
        for (int i = 0; i < size; i++) {
            if (eq.Equals(buffer[i], item)) return i;
        }
        return -1;
    }

    public IEnumerator<T> GetEnumerator() {
        for (int i = 0; i < size; i++) yield return buffer[i];
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }
}
