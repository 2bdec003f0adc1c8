/*
 * Last-in, first-out pool for plain classes; it creates items with new T() when empty and raises
 * an event on each request and return.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamicPool<T> where T : class, new()
{	
	List<T> items;
	
	public event 	OnItem 	onRequestedItem;
	public event 	OnItem 	onReturnedItem;
	 
	public 	delegate void OnItem(T item);
	
	public 	DynamicPool() {}
	public 	DynamicPool(int size)
	{
		Init(size);	
	}
	
	public void Init(int size)
	{
		items = new List<T>();
		for(int i = 0; i < size; i++)
		{
			// Prefilling goes through Return, which raises onReturnedItem for each new item only
			// if a handler is already attached.
			Return(new T());
		}
	}
	
	public T Request()
	{
		T item;
		if(items.Count > 0)
		{
			int li = items.Count - 1;
			item = items[li];
			items.RemoveAt(li);
		} 
		else 
		{
			item = new T();
		}
		
		if(onRequestedItem != null) {
			onRequestedItem(item);
		}
		
		return item;
	}
	
	public void Return(T item)
	{
		items.Add(item);
		
		
		if(onReturnedItem != null) {
			onReturnedItem(item);
		}
	}
}
