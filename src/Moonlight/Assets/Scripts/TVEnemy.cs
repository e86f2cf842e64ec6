/*
 * Top-down enemy that either walks a looping path of points or chases the player. A chaser starts
 * following inside followingDistance and stops beyond forgetDistance. A path walker heads for
 * curPoint and advances once it has passed it. Touching the player damages them and pauses chasing
 * for freezingTime. SetMoveDirection sets the animator direction with the codes TopDown uses: 1
 * up, 2 right, 3 down, 4 left.
 */
using UnityEngine;
using System.Collections;

public class TVEnemy : MonoBehaviour {

	public bool followPlayer = false;
	private bool following = false;
	private bool freezeFollow = false;

	public Transform[] pathPoints;
	public int curPoint;
	/// <summary>
	/// Starts at -1 so that the first path step computes a direction toward curPoint.
	/// </summary>
	private int lastPoint = -1;
	public float followSpeed = 8;
	public float speed;
	public float followingDistance = 20;
	public float forgetDistance = 30;

	private Vector2 dir;

	public ParticleSystem emit;

	public Animator anim;
	public float freezingTime = 2f;
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Transform lastPoint = null;
		foreach (Transform point in pathPoints)
		{
			Gizmos.DrawWireSphere(point.position, 1);
			if (lastPoint)
			{
				Gizmos.DrawLine(point.position, lastPoint.position);
			}
			lastPoint = point;
		}
	}
	
	void FixedUpdate()
	{
		if (TopDown.main.over)
		{
			return;
		}

		if (followPlayer)
		{

			Vector2 lookDir = TopDown.main.player.position - transform.position;

			if (following)
			{
				rigidbody.velocity = Vector3.zero;
				if (!freezeFollow)
				{
					rigidbody.MovePosition(transform.position + (Vector3) lookDir.normalized* followSpeed * Time.deltaTime);
					anim.SetBool("Walking", true);
					SetMoveDirection(lookDir);
				}

				// Squared lengths are compared with squared distances, which avoids a square root.
				if (lookDir.sqrMagnitude > forgetDistance*forgetDistance)
				{
					anim.SetBool("Walking", false);
					following = false;
				}
				
			}

			else
				if (lookDir.sqrMagnitude < followingDistance*followingDistance)
				{
					following = true;
				}
				else
				{
					anim.SetBool("Walking", false);
				}
			return;
		}

		anim.SetBool("Walking", true);
		if (lastPoint != curPoint)
		{
			dir = pathPoints[curPoint].position - transform.position;
			dir = dir.normalized;
			lastPoint = curPoint;
			SetMoveDirection(dir);
		}

		Vector3 newPos = transform.position;

		newPos += (Vector3) dir*speed * Time.deltaTime;

		// The check uses the current position, not newPos. Once the enemy is past the point, the
		// dot product turns negative, so it snaps onto the point and targets the next one,
		// wrapping to 0 after the last.
		if (Vector2.Dot(dir, pathPoints[curPoint].position - transform.position) < 0)
		{
			newPos = pathPoints[curPoint].position;
			curPoint++;
			if (curPoint == pathPoints.Length)
			{
				curPoint = 0;
			}
		}


		rigidbody.velocity = Vector3.zero;
		rigidbody.MovePosition(newPos);
		
	}

	void SetMoveDirection(Vector2 curDir)
	{
		float[] dots = new float[4];
		
		dots [0] = Vector2.Dot(curDir, Vector2.up);
		dots [2] = Vector2.Dot(curDir, -Vector2.up);
		
		dots [1] = Vector2.Dot(curDir, Vector2.right);
		dots [3] = Vector2.Dot(curDir, -Vector2.right);
		
		// The largest dot product picks the nearest axis, and ties go to the earlier check. For
		// example, an exact diagonal such as (1,1) gives up (1).
		float max = Mathf.Max(dots);
		
		int direction = 0;
		
		if (max == dots[0])
		{
			direction = 1;
		}
		else
			if (max == dots[1])
			{
				direction = 2;
			}
			else
				if (max == dots[2])
				{
					direction = 3;
				}
				else
				{
					direction = 4;
				}
		
		anim.SetInteger("Direction", direction);
	}


	void OnCollisionEnter(Collision col)
	{
		

		if (col.collider.name == "Character")
		{
			if (followPlayer)
			{
				anim.SetBool("Attack", true);
			}
			else
			{
				EmitPart();
			}
			TopDown.main.Damaged(transform.position);
			StartCoroutine(FreezeMove());
		}
	}

	/// <summary>
	/// While freezeFollow is set, a chasing enemy holds its position; path walking does not read
	/// the flag.
	/// </summary>
	IEnumerator FreezeMove()
	{
		freezeFollow = true;
		anim.SetBool("Walking", false);
		yield return new WaitForSeconds (freezingTime);
		freezeFollow = false;
	}

	public void EmitPart()
	{
		emit.Emit(50);
		anim.SetBool("Attack", false);
	}
}
