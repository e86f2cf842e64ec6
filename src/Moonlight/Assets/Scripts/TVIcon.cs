/*
 * Clicking an inventory icon drops its item, unless the top-down level is over.
 */
using UnityEngine;

public class TVIcon : MonoBehaviour {

	public GameObject itemParentPrefab;

	void OnMouseDown()
	{
		if (!TopDown.main.over)
		{
			TopDown.main.RemoveItem(gameObject, itemParentPrefab);
		}
	}
}
