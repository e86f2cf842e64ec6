/*
 * Trigger for the object named Character: a Death item ends the platform level, and a PlatfPiece
 * item stores its parameter as a piece, removes itself and shows its icon.
 */
using UnityEngine;

public class Item : MonoBehaviour {
	public enum ActionType {act1, Death, PlatfPiece};
	public ActionType Action;

	public float parameter;
	public GameObject _icon;

	void OnTriggerEnter(Collider col)
	{
		if (col.name != "Character")
			return;
		switch (Action)
		{

		case ActionType.Death:
			Platformer.main.Damaged();
			break;

		case ActionType.PlatfPiece:
			Platformer.main.AddPiece((int)parameter);
			Destroy(gameObject);
			if (_icon)
				Platformer.main.AddIcon(_icon);
			break;

		}

	}

}
