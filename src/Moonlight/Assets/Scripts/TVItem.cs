/*
 * Gives its itemType to the entering Character and is destroyed only if the inventory had room.
 */
using UnityEngine;

public class TVItem : MonoBehaviour {
	public int itemType = 1;

	void OnTriggerEnter(Collider col)
	{
		if (col.name !=  "Character")
			return;

		TopDown player = col.GetComponent<TopDown>();
		bool taken = false;
		player.AddItem(itemType, out taken);
		if (taken)
			Destroy (gameObject);

	}

}
