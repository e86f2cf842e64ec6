/*
 * Exit trigger for the top-down level: the Character clears it when carrying every item type in
 * necessitedItems, or at once when that list is empty.
 */
using UnityEngine;

public class changeScene : MonoBehaviour {
	
	public string str;
	public int[] necessitedItems;

	void OnTriggerEnter(Collider col)
	{
		if (col.name != "Character")
			return;
		if (necessitedItems.Length == 0)
		{
			TopDown.main.LevelCleared();
		}
		else
		{
			bool downCancel = false;
			foreach (int i in necessitedItems)
			{
				bool found = false;
				foreach (int j in TopDown.main.items)
				{
					if (j == i)
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					downCancel = true;
					break;
				}
			}

			if (!downCancel)
			{
				TopDown.main.LevelCleared();
			}
		}
	}
}
