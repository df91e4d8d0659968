/*
 * Moves an object across the x-z plane toward targets given in an offset frame, and copies its
 * position into public fields each frame. The Set methods only store the target and a flag. For
 * movable objects, a coroutine started one frame after Start polls those flags. It runs either a
 * coordinated move, where both axes finish together, or a fast move, where each axis has its own
 * duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PositionTracker : MonoBehaviour
{
    public float x;
    public float y;
    public float z;
    public float minX = 1.5f;
    public float minY = 1.5f;
    public bool moveableObj;

    bool shouldMoveCoordinated;
    bool shouldMoveFast;
    Vector2 nextPos;

    public Rigidbody mb;
    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return null;
        if (moveableObj)
        {
            StartCoroutine(MoveToTarget());
        }
    }

    // Update is called once per frame
    void Update()
    {
        x = transform.position.x;
        y = transform.position.y;
        z = transform.position.z;
    }

    public void SetNewCoordinatedTarget(float targetX, float targetY)
    {
        // minX and minY shift the target, so with the defaults a target of (0, 0) lands at x 1.5,
        // z 1.5. nextPos.y holds the z coordinate.
        nextPos = new Vector2(targetX + minX, targetY + minY);
        shouldMoveCoordinated = true;
    }

    public void SetNewFastTarget(float targetX, float targetY)
    {
        Debug.Log(targetX + ", " + targetY);
        nextPos = new Vector2(targetX + minX, targetY + minY);
        shouldMoveFast = true;
    }


    IEnumerator MoveToTarget()
    {
        while (true)
        {
            if (shouldMoveCoordinated)
            {
                Vector2 startPos = new Vector2(transform.position.x, transform.position.z);
                float startTime = Time.time;
                // Duration scales with the larger axis distance at 0.002 / 0.009375, about 0.213
                // seconds per unit, so a 3 unit move takes about 0.64 s.
                float moveTime = 0.002f * Mathf.Max(Mathf.Abs(startPos.x - nextPos.x), Mathf.Abs(startPos.y - nextPos.y)) / 0.009375f;
                while (Time.time - startTime < moveTime)
                {
                    Vector2 interpPos = Vector2.Lerp(startPos, nextPos, ((Time.time - startTime) / moveTime));
                    transform.position = new Vector3(interpPos.x, transform.position.y, interpPos.y);
                    yield return null;
                }
                // Snapping to the target after the loop covers the shortfall of the last
                // interpolated frame.
                transform.position = new Vector3(nextPos.x, transform.position.y, nextPos.y);
                shouldMoveCoordinated = false;
            }
            if (shouldMoveFast)
            {
                Vector2 startPos = new Vector2(transform.position.x, transform.position.z);
                float startTime = Time.time;
                float moveTimeX = 0.002f * Mathf.Abs(startPos.x - nextPos.x) / 0.009375f;
                float moveTimeY = 0.002f * Mathf.Abs(startPos.y - nextPos.y) / 0.009375f;
                while (Time.time - startTime < Mathf.Max(moveTimeX, moveTimeY))
                {
                    // Each axis moves at the same speed with its own duration and is clamped once
                    // done. A move of 1 in x and 3 in z finishes x at about 0.21 s and z at about
                    // 0.64 s.
                    float newX = startPos.x + (nextPos.x - startPos.x) * (Time.time - startTime) / moveTimeX;
                    float newY = startPos.y + (nextPos.y - startPos.y) * (Time.time - startTime) / moveTimeY;
                    if (Time.time - startTime >= moveTimeX)
                    {
                        newX = nextPos.x;
                    }
                    if (Time.time - startTime >= moveTimeY)
                    {
                        newY = nextPos.y;
                    }
                    transform.position = new Vector3(newX, transform.position.y, newY);
                    yield return null;
                }
                // The final placement goes through the Rigidbody mb, which must be assigned.
                mb.MovePosition(new Vector3(nextPos.x, transform.position.y, nextPos.y));
                shouldMoveFast = false;
            }
            yield return null;
        }
    }
}
