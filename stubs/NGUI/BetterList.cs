// Stand-in for NGUI's BetterList<T>: a growable list that counts its items in size.
using System.Collections.Generic;

public class BetterList<T>
{
    T[] m_Buffer = new T[0];
    public int size;

    public T this[int i]
    {
        get { return m_Buffer[i]; }
    }

    public void Add(T item)
    {
        if (size == m_Buffer.Length)
        {
            System.Array.Resize(ref m_Buffer, size == 0 ? 8 : size * 2);
        }
        m_Buffer[size++] = item;
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; i++)
        {
            yield return m_Buffer[i];
        }
    }
}
