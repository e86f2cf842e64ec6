/*
 * Advances the entering player's rank if this item is the next rank, and ends the game otherwise.
 */
using UnityEngine;

public class TDItem : MonoBehaviour {

	public int rank;

	void OnTriggerEnter(Collider col)
	{
		TopDown player = col.GetComponent<TopDown>();
		if (player.curRank == rank-1)
		{
			player.NextRank();
		}
		else
		{
			player.GameOver();
		}
	}
}
