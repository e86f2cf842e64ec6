/*
 * Drives the platform-level player. After a first key press it applies gravity and a steady
 * sideways drift; the right arrow flips direction and space jumps while grounded. Items and the
 * gate reach it through the static main instance. Pieces are stored in pickup order, and after the
 * fade the next scene loads only if the player is alive and the pieces came as 1, 2, 3 and so on;
 * otherwise the level reloads.
 */
using UnityEngine;

public class Platformer : MonoBehaviour {

	/// <summary>
	/// Set in Start; Item and PlatGate reach the player through this field.
	/// </summary>
	public static Platformer main;
	public bool rightDir = false;
	public Vector2 veloc = Vector2.zero;
	public float gravityF = 10;
	public bool enableGravity = true;
	public float jumpForce = 10;
	public float moveSpeed = 1;
	public float moveF = 1;
	public float maxGravity = 20;
	public int curPiece = 0;
	public int pieceCount = 3;
	int[] pieces;

	public SpriteRenderer spr;
	public Sprite rightSpr;
	public Sprite leftSpr;

	public Renderer pressAny;

	public Renderer playerRend;

	public GameObject gate;


	public ParticleSystem startPart;
	bool started = false;
	public ParticleSystem defPart;

	public Transform[] iconPoses;
	int lastIc = 0;


	public Renderer blackScr;
	public float blendingSpeed = 0.5f;
	public float changeSceneIn = 2;
	public string nextLevelName;
	private float startedBlendAt;
	bool over = false;
	bool dead = false;
	Collider ground;
	// Use this for initialization
	void Start () {
		main = this;
		Debug.Log ("start");
		pieces = new int[pieceCount];
		for (int i = 0; i < pieceCount; i++)
		{
			pieces[i] = 0;
		}
		defPart.enableEmission = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (!started)
		{
			if (Input.anyKeyDown)
			{
				started = true;
				startPart.Emit(50);
				defPart.enableEmission = true;
				pressAny.enabled = false;


			}
			return;
		}

		if (over)
		{
			return;
		}


		if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			SwitchDir();
		}

		// enableGravity is false only while standing on ground, so jumping works only on grounded
		// frames.
		if (Input.GetKeyDown(KeyCode.Space) && !enableGravity)
		{
			Jump();
		}
	}

	void FixedUpdate()
	{
		if (!started)
			return;
		if (over)
		{
			BlendBlackScr();
			spr.enabled = false;
			return;
		}

		// Example: with gravityF 10 and a 0.02 s step, veloc.y drops by 0.2 per step until it is
		// no longer above -maxGravity.
		if (enableGravity && veloc.y > -maxGravity)
			veloc.y -= gravityF* Time.deltaTime;
		if (rightDir)
		{
			if (veloc.x < moveSpeed)
				veloc.x = Mathf.Min(veloc.x + moveF*Time.deltaTime, moveSpeed);
		}
		else
		{
			if (veloc.x > -moveSpeed)
				veloc.x = Mathf.Max(veloc.x - moveF*Time.deltaTime, -moveSpeed);
		}
		
		Move ();
	}


	public void Damaged()
	{
		over = true;
		dead = true;
		startPart.Emit(50);
	}

	public void AddIcon(GameObject ic)
	{
		Instantiate(ic, iconPoses[lastIc].position, Quaternion.identity);
		lastIc++;
	}
	
	void Move()
	{
		// Zeroing the physics velocity leaves veloc as the only source of motion.
		rigidbody.velocity = Vector3.zero;
		rigidbody.MovePosition(transform.position + (Vector3) veloc * Time.deltaTime);
	}

	void OnCollisionEnter(Collision col)
	{
		// Only a contact whose normal points straight up counts as landing; side or ceiling hits
		// leave gravity on.
		if (Mathf.Approximately(col.contacts[0].normal.y, 1))
		{
			enableGravity = false;
			veloc.y = 0;
			ground = col.collider;
		}
	}

	void OnCollisionExit(Collision col)
	{
		if (col.collider == ground)
		{
			enableGravity = true;
		}
	}
	
	void Jump()
	{
		veloc.y = jumpForce;
		enableGravity = true;
	}

	void SwitchDir()
	{
		rightDir = rightDir ? false : true;
		if (rightDir)
		{
			spr.sprite = rightSpr;
		}
		else
		{
			spr.sprite = leftSpr;
		}
	}

	public void AddPiece(int index)
	{
		// The stored value is the item's parameter, which CheckPieceAccuracy compares with slot
		// position plus one.
		pieces [curPiece] = index;
		curPiece ++;
		if (curPiece == pieceCount)
		{
			gate.SetActive(true);
		}
	}

	public void LevelCleared()
	{
		over = true;
	}

	void BlendBlackScr()
	{
		blackScr.gameObject.SetActive (true);
		if (startedBlendAt == 0)
		{
			startedBlendAt = Time.time;
		}
		
		Color col = blackScr.material.color;
		col.a = Mathf.Min(1, col.a + blendingSpeed * Time.deltaTime);
		blackScr.material.color = col;
		
		if (startedBlendAt + changeSceneIn < Time.time)
		{
			if (dead || !CheckPieceAccuracy())
			{
				Application.LoadLevel (Application.loadedLevel);
			}
			else
			{
				Application.LoadLevel(nextLevelName);
			}
		}
		
		
	}

	/// <summary>
	/// True only when every slot holds its position plus one, e.g. 1, 2, 3 for three slots; a slot
	/// still at 0 fails.
	/// </summary>
	public bool CheckPieceAccuracy()
	{
		bool correct = true;

		for (int i = 0; i < pieceCount; i++)
		{
			if (pieces[i] != i + 1)
			{
				correct = false;
				Debug.Log("False");
				break;
			}
		}
		return correct;
	}

}
