/*
 * Keeps named object pools built from this object's children. Init must run before any other call;
 * it sets the static Instance and maps each child's name to that child's grandchildren, keeping
 * the first grandchild as a template. Pop hands out the first inactive node, cloning the template
 * under the same parent when none is free. Return marks a node inactive and hides it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MonoPull : MonoBehaviour
{
	class PullNode
	{
		public GameObject obj;
		public bool active;
	}

	Dictionary<string, List<PullNode>> hash;
	Dictionary<string, GameObject> aux;
	public static MonoPull Instance;
	public void Init()
	{
		Instance = this;
		hash = new Dictionary<string, List<PullNode>>();
		aux = new Dictionary<string, GameObject>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform currentChild = transform.GetChild(i);
			hash.Add(currentChild.name, new List<PullNode>());
			aux.Add(currentChild.name, currentChild.GetChild(0).gameObject);
			for(int j = 1; j < currentChild.childCount; j++)
			{
				hash[currentChild.name].Add(new PullNode()
				{
					obj = currentChild.GetChild(j).gameObject
				});
			}
		}
	}

	public GameObject Pop(string key)
	{
		// An unknown key throws KeyNotFoundException from the dictionary lookup.
		PullNode currentObject = hash[key].Find(x => !x.active);
		if(currentObject == null)
		{
			currentObject = Extend(key);
		}

		currentObject.active = true;
		currentObject.obj.SetActive(true);
		return currentObject.obj;
	}

	public void Return(GameObject obj, string key)
	{
		PullNode currentObject = hash[key].Find(x => x.obj == obj);
		currentObject.active = false;
		currentObject.obj.SetActive(false);
	}
	public void Return(GameObject obj)
	{
		var queryResult = hash.Where(x => x.Value.Find(y => y.obj == obj) != null).First();
		Return(obj, queryResult.Key);
	}

	PullNode Extend(string key)
	{
		GameObject clone = Instantiate(aux[key]);
		clone.transform.SetParent(aux[key].transform.parent);
		PullNode newNode = new PullNode
		{
			obj = clone
		};
		hash[key].Add(newNode);
		return newNode;
	}
}
