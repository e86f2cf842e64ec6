/*
 * Ends the platform level when the object named Character enters this trigger.
 */
using UnityEngine;

public class PlatGate : MonoBehaviour {

	void OnTriggerEnter(Collider col)
	{
		if (col.name != "Character")
			return;

		Platformer.main.LevelCleared();
	}
}
