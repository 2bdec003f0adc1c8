/*
 * Reuses instances of one prefab. Request hands out the most recently returned object, or
 * instantiates a new one when the pool is empty, and Return stores it back; both raise an event.
 */
using UnityEngine;
using System.Collections.Generic;


public class DynamicGameObjectPool
{
	GameObject		prefab;
	List<GameObject> items;
	
	public event 	OnItem 	onRequestedItem;
	public event 	OnItem 	onReturnedItem;
	 
	public 	delegate void OnItem(GameObject item);
	
	public 	DynamicGameObjectPool() {}
	public 	DynamicGameObjectPool(GameObject prefab, int size)
	{
		// The constructor prefills through Return, so onReturnedItem handlers added afterwards
		// never see the prefilled objects.
		Init(prefab, size);	
	}
	
	public void Init(GameObject prefab, int size)
	{
		this.prefab = prefab;
		items = new List<GameObject>();
		for(int i = 0; i < size; i++)
		{
			Return(GameObject.Instantiate(prefab));
		}
	}
	
	public GameObject Request()
	{
		GameObject item;
		if(items.Count > 0)
		{
			int li = items.Count - 1;
			item = items[li];
			items.RemoveAt(li);
		} 
		else 
		{
			item = GameObject.Instantiate(prefab);
		}
		
		if(onRequestedItem != null) {
			onRequestedItem(item);
		}
		
		return item;
	}
	
	public void Return(GameObject item)
	{
		items.Add(item);
		
		
		if(onReturnedItem != null) {
			onReturnedItem(item);
		}
	}
}
