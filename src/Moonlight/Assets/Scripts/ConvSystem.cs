/*
 * Shows a dialogue one message at a time, typing each out character by character, then fades to
 * black and loads another scene. The animateText coroutine and Update share the anim flag and the
 * anmText buffer. A key press while typing shows the whole message, and a key press after that
 * advances to the next one. Each frame copies anmText to every text mesh, and a key press after
 * the last message starts the fade.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class msg
{
	public string Text;
	public int talker;
}

public class ConvSystem : MonoBehaviour {

	public msg[] messages;
	string anmText = string.Empty; 
	/// <summary>
	/// Index of the message being shown; Start reads messages[0], so the array needs at least one
	/// entry.
	/// </summary>
	private int curText = 0;
	bool anim = true;
	public float timePerChar = 0.05f;
	public TextMesh[] obj;

	public string nextLevelName;

	public bool blendBeforeChange = true;
	public float blendingSpeed = 1f;
	public float changeSceneIn = 1.2f;

	public GameObject talker0;
	public GameObject talker1;

	public Renderer blackScr;
	private bool toNextSceneBl = false;
	private float startedBlendAt;

	// Use this for initialization
	void Start () {
		StartCoroutine (animateText (messages[curText].Text));
	}
	
	// Update is called once per frame
	void Update () {
		if (toNextSceneBl && !anim)
		{
			BlendBlackScr();
			return;
		}

		if (Input.anyKeyDown)
		{
			if (anim)
			{
				// Clearing anim makes the running coroutine stop at its next step, so it appends
				// nothing to the full text set here.
				anim = false;
				anmText = messages[curText].Text;
			}
			else
			{
				if (curText == messages.Length-1)
				{
					toNextSceneBl = true;
				}
				else
				{
					anmText = string.Empty;
					anim = true;
					curText++;
					StartCoroutine (animateText (messages[curText].Text));
				}
			}
		}

		foreach (TextMesh text in obj)
		{
			text.text = anmText;
		}

	}

	void BlendBlackScr()
	{
		if (!blendBeforeChange)
		{
			Application.LoadLevel(nextLevelName);
		}

		// Zero means the fade has not begun; the first fading frame records the time, and the
		// scene loads changeSceneIn seconds later.
		if (startedBlendAt == 0)
		{
			startedBlendAt = Time.time;
		}

		Color col = blackScr.material.color;
		col.a = Mathf.Min(1, col.a + blendingSpeed * Time.deltaTime);
		blackScr.material.color = col;

		if (startedBlendAt + changeSceneIn < Time.time)
		{
			Application.LoadLevel (nextLevelName);
		}


	}

	IEnumerator animateText(string targT)
	{
		if (messages[curText].talker == 0)
		{
			talker0.SetActive(true);
			talker1.SetActive(false);
		}
		else
		{
			talker0.SetActive(false);
			talker1.SetActive(true);
		}

		for (int i = 0; i < targT.Length; i++)
		{
			if (!anim)
				break;
			anmText += targT[i];
			yield return new WaitForSeconds(timePerChar);
		}
		anim = false;
	}



}
