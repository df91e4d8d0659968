/*
 * Turns its transform about one local axis toward a target position in the 0..1 range, which is
 * mapped linearly onto minAngle..maxAngle. A coroutine started in Start moves currentPosition
 * toward the target by at most moveSpeed per second each frame and writes the resulting Euler
 * angle. SetPosition and ResetPosition only set fields that the coroutine reads on its next frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;

public class ServoMover : MonoBehaviour
{
	public float maxAngle = 90.0f;
	public float minAngle = 0.0f;
	public float currentPosition = 0.5f;
	private float nextPosition = 0.5f;
	/// <summary>
	/// Fraction of the full range covered per second.
	/// </summary>
	public float moveSpeed = 0.333f;

	public float dir = 1;

	/// <summary>
	/// Set by ResetPosition and cleared by the coroutine after it snaps the servo to the midpoint.
	/// </summary>
	private bool shouldReset = false;

	//0 is X, 1, is Y and 2 is Z
	public int axis = 2;

	public void ResetPosition()
	{
		shouldReset = true;
	}

	public void SetPosition(float zeroToOnePosition)
	{
		nextPosition = zeroToOnePosition;
	}

	// Use this for initialization
	void Start ()
	{
		StartCoroutine(MovePosition());
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	IEnumerator MovePosition()
	{
		Vector3 angles = Vector3.zero;
		while (true)
		{
			if (shouldReset)
			{
				currentPosition = 0.5f;
				nextPosition = currentPosition;
				angles = Vector3.zero;
				angles[axis] = GetAngle(currentPosition);
				transform.localEulerAngles = angles;
				shouldReset = false;
			}
			if (currentPosition != nextPosition)
			{
				angles = Vector3.zero;
				float max = moveSpeed * Time.deltaTime;
				float diff = Mathf.Abs(currentPosition - nextPosition);
				float clampedMax = Mathf.Min(max, diff);
				// The step is limited to what remains, so the servo never overshoots. With a
				// moveSpeed of 0.333 and a frame of 0.02 s, each step is about 0.0067, and going
				// from 0.5 to 1 takes about 1.5 s.
				currentPosition += clampedMax * ((currentPosition > nextPosition) ? -1 : 1);
				angles[axis] = GetAngle(currentPosition);
				transform.localEulerAngles = angles;
			}
			yield return null;
		}
	}

	float GetAngle(float pos)
	{
		// Linear map: a pos of 0.5 with limits of 0 and 90 gives 45 degrees.
		return minAngle + ((maxAngle - minAngle) * pos);
	}
}
