/*
 * Slides a child transform along one local axis to follow a target taken from the inherited
 * pwmValue, where 0..255 maps onto minPosition..maxPosition. A coroutine started in Start moves
 * currentPosition toward pwmValue/255 by at most maxVelocity per second each frame. The inherited
 * shouldReset flag makes it snap back to the minimum and zero the target.
 */
using UnityEngine;
using System.Collections;

public class SolenoidPusher : OutputDevice
{
	public float maxPosition = 0.1f;
	public float minPosition = 0.0f;
	public float currentPosition = 0.0f;

	public float maxVelocity = 0.33333f;
	public float thrust = 1f;

	/// <summary>
	/// Axis index: 0 is X, 1 is Y, 2 is Z.
	/// </summary>
	public int movementAxis = 1;

	public Transform childPusher;

	public Rigidbody2D mrb;
	
	private void Start()
	{
		StartCoroutine(MovePosition());
	}

	IEnumerator MovePosition()
	{
		Vector3 position = Vector3.zero;
		while(true)
		{
			if(shouldReset)
			{
				currentPosition = 0f;
				pwmValue = 0;
				position = Vector3.zero;
				position[movementAxis] = minPosition + (currentPosition * (maxPosition - minPosition));
				childPusher.localPosition = position;
				shouldReset = false;
			}
			// The target fraction is pwmValue/255. For example, 255 drives the pusher to 1, which
			// is 0.1 along the axis with the default limits.
			if (currentPosition != pwmUnit)
			{
				position = Vector3.zero;
				float max = maxVelocity * Time.deltaTime;
				float diff = Mathf.Abs(currentPosition - pwmUnit);
				// The step is limited to the remaining distance, so the pusher stops exactly at
				// the target.
				float clampedMax = Mathf.Min(max, diff);
				currentPosition += clampedMax * ((currentPosition > pwmUnit) ? -1 : 1);
				position[movementAxis] = minPosition + (currentPosition * (maxPosition - minPosition));
				childPusher.localPosition = position;
			}
			yield return null;
		}
	}
}
