using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// DynamicGameObjectPool for a component prefab: hands out clones of the prefab's component.
/// </summary>
public class DynamicComponentPool<T> where T : Component
{
    T prefab;
    List<T> items;

    public DynamicComponentPool(T prefab, int size)
    {
        this.prefab = prefab;
        items = new List<T>();
        for (int i = 0; i < size; i++)
        {
            Return(GameObject.Instantiate(prefab) as T);
        }
    }

    /// <summary>
    /// Hands out the most recently returned item, and instantiates the prefab again when the pool
    /// is empty.
    /// </summary>
    public T Request()
    {
        T item;
        if (items.Count > 0)
        {
            int li = items.Count - 1;
            item = items[li];
            items.RemoveAt(li);
        }
        else
        {
            item = GameObject.Instantiate(prefab) as T;
        }
        return item;
    }

    /// <summary>
    /// Duplicates are not checked, so returning an item twice hands it out twice.
    /// </summary>
    public void Return(T item)
    {
        items.Add(item);
    }
}
