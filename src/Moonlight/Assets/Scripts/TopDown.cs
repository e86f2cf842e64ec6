/*
 * Controls the top-down player: four-way movement, a three-slot inventory shown as icons parented
 * to the camera, lives with invulnerability after each hit, and the fade out. Enemies, items,
 * icons and exits reach it through the static main instance. Once over or cleared is set,
 * FixedUpdate only fades, then reloads the level or loads nextLevelName.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TopDown : MonoBehaviour {

	public static TopDown main;
	public float speed;
	public GameObject[] itemIconPrefabs;
	public GameObject[] itemIcons;
	public Transform[] icPositions;
	public TVCam cam;
	public float curRank = 1;
	public float countDown = 4;
	public float countDelay = 4;

	/// <summary>
	/// Item type indices; each value also indexes itemIconPrefabs.
	/// </summary>
	public List<int> items = new List<int>(10);

	public float discardingDistance = 2;
	public Renderer[] lifeHearts;
	public int lives = 3;

	public bool _protected = false;
	public float protecTime = 3;

	public bool over = false;

	public Transform player;

	public string nextLevelName;
	public bool blendBeforeChange = true;
	public float blendingSpeed = 0.5f;
	public float changeSceneIn = 2;
	public bool blendd = true;
	private float startedBlendAt;
	public Renderer blackScr;
	private bool cleared;

	public Animator anim;

	public GameObject nomore;

	public LayerMask ObjMask;

	void Start()
	{
		main = this;
		items.Clear();
		player = transform;
	}

	void FixedUpdate()
	{
		if (over)
		{
			BlendBlackScr(true , false);
			return;
		}

		if (cleared)
		{
			BlendBlackScr(blendd, true);
			return;
		}
		
		// Vertical input is checked first, so with both axes held the player moves only up or
		// down.
		if (Input.GetAxisRaw("Vertical") != 0)
		{
			Vector2 newPos = Vector2.up*Input.GetAxisRaw("Vertical")*speed*Time.deltaTime;
			rigidbody.velocity = Vector3.zero;
			rigidbody.MovePosition(transform.position + (Vector3) newPos);

			if (Input.GetAxisRaw("Vertical") < 0)
			{
				anim.SetInteger("Direction", 3);
			}
			else
			{
				anim.SetInteger("Direction", 1);
			}
			anim.SetBool("Walking", true);
		}
		else
			if(Input.GetAxisRaw("Horizontal") != 0)
			{
				Vector2 newPos = Vector2.right*Input.GetAxisRaw("Horizontal")*speed*Time.deltaTime;
				rigidbody.velocity = Vector3.zero;
				rigidbody.MovePosition(transform.position + (Vector3) newPos);

				if (Input.GetAxisRaw("Horizontal") < 0)
				{
					anim.SetInteger("Direction", 4);
				}
				else
				{
					anim.SetInteger("Direction", 2);
				}
				anim.SetBool("Walking", true);
			}
			else
			{
				rigidbody.velocity = Vector3.zero;
				anim.SetBool("Walking", false);
			}

		// TVCam has no update of its own; stepping it here after the move keeps it with the
		// player.
		cam._FixedUpdate();
	}

	public void AddItem(int index, out bool taken)
	{
		// At three items the pickup is refused and the no-room notice shows for 3 seconds.
		if (items.Count >= 3)
		{
			taken = false;
			StartCoroutine(nomorePlace());
		}
		else
		{
			taken = true;
			items.Add(index);
			RefreshIconsList();
		}
	}

	IEnumerator nomorePlace()
	{
		nomore.SetActive(true);
		yield return new WaitForSeconds (3);
		nomore.SetActive(false);
	}

	public void RemoveItem(GameObject icon, GameObject discardedItem)
	{
		int index = 0;
		// An icon's index in itemIcons matches its item's index in items, because RefreshIconsList
		// builds both in the same order.
		for (int i = 0; i < itemIcons.Length; i++)
		{
			if(itemIcons[i] == icon)
			{
				index = i;
				break;
			}
		}
		items.RemoveAt(index);
		RefreshIconsList();

		if (discardedItem)
		{
			Collider col = collider;
			Vector3 disPos = Vector3.zero;
			// Tries random offsets on a 3x3 grid spaced by discardingDistance, skipping the
			// centre, until a ray along +z from 50 units back finds nothing on ObjMask. col starts
			// as this object's collider only so the loop is entered.
			while (col != null)
			{
				disPos.x = Random.Range(-1,2)*discardingDistance;
				disPos.y = Random.Range(-1,2)*discardingDistance;

				if (disPos.x != 0 || disPos.y != 0)
				{
					RaycastHit hit;
					if (Physics.Raycast(transform.position + disPos - 50 * Vector3.forward, Vector3.forward, out hit, Mathf.Infinity, ObjMask))
					{
						col = hit.collider;
					}
					else
					{
						col = null;
					}
				}
			}


			Instantiate (discardedItem, transform.position + disPos, Quaternion.identity);
		}
		
	}
	
	/// <summary>
	/// Replaces all icons with one per item at the matching icPositions slot, parented to the
	/// camera so they stay on screen.
	/// </summary>
	public void RefreshIconsList()
	{
		foreach (GameObject g in itemIcons)
		{
			Destroy(g);
		}

		itemIcons = new GameObject[items.Count];



		for (int i = 0; i < itemIcons.Length; i++)
		{
			itemIcons[i] = (GameObject) Instantiate (itemIconPrefabs[items[i]], icPositions[i].position, Quaternion.identity);
			itemIcons[i].transform.parent = cam.transform;

		}
	}

	public void Damaged(Vector2 pos)
	{
		if (_protected)
			return;
		// The last life ends the game. Otherwise the player is pushed away from pos by its own
		// offset from it and made invulnerable, and hearts at index lives or above are hidden. For
		// example, going from 3 lives to 2 leaves hearts 0 and 1 shown.
		if (lives == 1)
		{
			GameOver();
			lifeHearts[0].enabled = false;
		}
		else
		{
			lives --;
			transform.position += (Vector3) ((Vector2)transform.position - pos);
			StartCoroutine(Protect());
			for (int i = 0; i < lifeHearts.Length; i++)
			{
				if (i < lives)
				{
					lifeHearts[i].enabled = true;
				}
				else
				{
					lifeHearts[i].enabled = false;
				}
			}
		}
	}

	public IEnumerator Protect()
	{
		_protected = true;
		anim.SetBool("Damaged", true);
		yield return new WaitForSeconds (protecTime);
		_protected = false;
		anim.SetBool("Damaged", false);
	}

	public void GameOver()
	{
		over = true;
	}

	public void LevelCleared()
	{
		cleared = true;
	}

	void BlendBlackScr(bool blend, bool nextSc)
	{
		blackScr.gameObject.SetActive(true);

		if (!blend)
		{
			if (!nextSc)
			{
				Application.LoadLevel (Application.loadedLevel);
			}
			else
			{
				Application.LoadLevel (nextLevelName);
			}
		}

		// Zero marks an unstarted fade. changeSceneIn seconds after the first call, the level
		// reloads when over and otherwise the next scene loads.
		if (startedBlendAt == 0)
		{
			startedBlendAt = Time.time;
		}
		
		Color col = blackScr.material.color;
		col.a = Mathf.Min(1, col.a + blendingSpeed * Time.deltaTime);
		blackScr.material.color = col;
		
		if (startedBlendAt + changeSceneIn < Time.time)
		{
			if (over)
			{
				Application.LoadLevel (Application.loadedLevel);
			}
			else
			{
				Application.LoadLevel (nextLevelName);
			}
		}
		
		
	}

	public void NextRank()
	{
		curRank ++;
		countDown = countDelay;
	}

}
