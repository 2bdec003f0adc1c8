using UnityEngine;

/// <summary>
/// DynamicGameObjectPool for a component prefab: hands out clones of the prefab's component.
/// </summary>
public class DynamicComponentPool<T> where T : Component
{
    DynamicGameObjectPool pool;

    public DynamicComponentPool(T prefab, int size)
    {
        pool = new DynamicGameObjectPool(prefab.gameObject, size);
    }

    public T Request()
    {
        return pool.Request().GetComponent<T>();
    }

    public void Return(T item)
    {
        pool.Return(item.gameObject);
    }
}
