/*
 * Keeps inactive copies of each prefab in lists so callers can fetch and return objects by prefab
 * name instead of creating them during play. Start fills the lists, GetObjectForType takes from
 * the front of the matching list, and PoolObject parks an object at the back again; both match an
 * object to its prefab by name and rely on Start having run.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour
{
	public static ObjectPool instance;
	public GameObject[] objectPrefabs;
	/// <summary>
	/// Indexed in step with objectPrefabs; it stays null until Start builds it.
	/// </summary>
	public List<GameObject>[] pooledObjects;
	public int[] amountToBuffer;
	public int defaultBufferAmount = 100;
	
	protected GameObject containerObject;
	
	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		containerObject = new GameObject("ObjectPool");
		
		pooledObjects = new List<GameObject>[objectPrefabs.Length];

		int i = 0;
		foreach (GameObject obj in objectPrefabs)
		{
			pooledObjects[i] = new List<GameObject>();
			
			int bufferAmount;
			
			// A missing entry falls back to the default: with three prefabs and one amountToBuffer
			// entry, the second and third prefabs get 100 copies each.
			if (i < amountToBuffer.Length) bufferAmount = amountToBuffer[i];
			else bufferAmount = defaultBufferAmount;

	        for (int n = 0; n < bufferAmount; n++)
	        {
	            GameObject newObj = Instantiate(obj) as GameObject;
				// Instantiate adds "(Clone)" to the name, so the prefab name is restored here to
				// let PoolObject find its list.
				newObj.name = obj.name;
	            PoolObject(newObj);
	        }
			
			i++;
		}
	}

	public GameObject GetObjectForType(string objectType, bool onlyPooled, Vector3 position)
	{
		for (int i = 0; i < objectPrefabs.Length; i++)
		{
			GameObject prefab = objectPrefabs[i];
			
			if (prefab.name == objectType)
			{
				if (pooledObjects[i].Count > 0)
				{
					GameObject pooledObject = pooledObjects[i][0];
					pooledObjects[i].RemoveAt(0);
					
					pooledObject.transform.parent = null;
					pooledObject.transform.position = position;
					pooledObject.SetActiveRecursively(true);
					
					return pooledObject;
				}
				else if (onlyPooled == false)
				{
					GameObject newObj = Instantiate(objectPrefabs[i], position, prefab.transform.rotation) as GameObject;
					newObj.name = prefab.name;
					return newObj;
				}
				else
				{
					return null;
				}
			}
		}

		return null;
	}
	
	public void PoolObject(GameObject obj)
	{
		for (int i = 0; i < objectPrefabs.Length; i++)
		{
			if (objectPrefabs[i].name == obj.name)
			{
				obj.SetActiveRecursively(false);
				obj.transform.parent = containerObject.transform;
				pooledObjects[i].Add(obj);
				// Only the first prefab with a matching name is used, and an object whose name
				// matches none is left as it is.
				return;
			}
		}
	}
}
