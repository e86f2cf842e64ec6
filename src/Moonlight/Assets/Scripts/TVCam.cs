/*
 * Keeps the target inside a box of half-size camLimits around the camera, easing toward it only on
 * an axis where the target has left the box. TopDown calls _FixedUpdate each physics step.
 */
using UnityEngine;

public class TVCam : MonoBehaviour {

	public Transform target;
	public Vector2 camLimits;
	public float damping = 10;

	public void _FixedUpdate()
	{
		if (target.position.x < transform.position.x - camLimits.x)
		{
			FollowSide(camLimits.x);
		}
		else if (target.position.x > transform.position.x + camLimits.x)
		{
			FollowSide(-camLimits.x);
		}
		
		if (target.position.y > transform.position.y + camLimits.y)
		{
			FollowUp(-camLimits.y);
		}
		else if (target.position.y < transform.position.y - camLimits.y)
		{
			FollowUp(camLimits.y);
		}


	}


	/// <summary>
	/// The goal puts the target at the box edge. damping times the step sets the fraction of the
	/// gap closed each call, e.g. 10 x 0.02 closes 20 percent.
	/// </summary>
	public void FollowSide(float dir)
	{
		dir += target.position.x;
		Vector3 newPos = transform.position;

		newPos.x = Mathf.Lerp(transform.position.x, dir, damping * Time.deltaTime);
		transform.position = newPos;
	}

	public void FollowUp(float dir)
	{
		dir += target.position.y;
		Vector3 newPos = transform.position;
		newPos.y = Mathf.Lerp(transform.position.y, dir, damping * Time.deltaTime);
		transform.position = newPos;
	}

}
