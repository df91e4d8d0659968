/*
 * Slides an order box in from the left, then holds it at the loading position while its Sensor
 * reads high. On a rising pin edge it moves the box right, compares each CandyChecker's count with
 * the random order, and broadcasts a quality error for any mismatch. It then starts a fresh order.
 * The pin handler only sets a flag, and Update starts the coroutine on the next frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OrderChecker : OutputDevice
{
    public int[] currentOrder;
    public bool processingNewOrder = true;
    public float moveSpeed = 3;
    public float orderMagnitude = 1;
    public Vector3 screenLeft;
    public Vector3 loadingPosition;
    public Vector3 screenRight;
    public Vector3 lerpInitialPos;
    public Vector3 lerpFinalPos;
    public CandyChecker[] colorCheckers;

    Sensor positionSwitch;
    public int ranDelegate = 0;


    private bool startCompleteOrderRoutine;
    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return null;
        // sign up for additional classes
        secondaryPinStateFunction = new PinStateDel(ocAdditionalPinStateFunc);
        positionSwitch = GetComponent<Sensor>();
        positionSwitch.SetPinLow();
    }

    // Update is called once per frame
    void Update()
    {
        if (shouldReset)
        {
            Debug.Log("Reseting output device on pin " + pin);
            // Stopping every coroutine halts any move or completion in progress, so only the new
            // order's coroutine moves the box.
            StopAllCoroutines();
            shouldReset = false;
            positionSwitch.SetPinLow();
            StartCoroutine(CreateAndMoveOrder());
        }
        if (startCompleteOrderRoutine)
        {
            Debug.Log("Order completed by rising edge on pin " + pin);
            StartCoroutine(CompleteOrder());
            startCompleteOrderRoutine = false;
        }
    }

    void ocAdditionalPinStateFunc(int incPin, int incPwmVal, bool isRisingEdge, bool isFallingEdge)
    {
        // The rising-edge flag is consumed whether or not it starts a completion. An edge that
        // arrives while an order is still moving in or out is therefore dropped.
        if (incPin == pin && risingEdgeEvent)
        {
            risingEdgeEvent = false;
            if (!processingNewOrder)
            {
                processingNewOrder = true;
                ranDelegate += 1;
                positionSwitch.SetPinLow();
                startCompleteOrderRoutine = true;
            }
        }
    }

    IEnumerator CompleteOrder()
    {
        // Send to quality assurance
        lerpInitialPos = loadingPosition;
        lerpFinalPos = screenRight;
        yield return MovePositions();

        for(int i = 0; i < colorCheckers.Length; i++)
        {
            // Counts must match exactly. A wrong candy sets its checker's count to 100, so that
            // slot fails for any order below 100.
            if (colorCheckers[i].correctCount != currentOrder[i])
            {
                Debug.Log("Error: Current Count for color " + i + " is " + colorCheckers[i].correctCount + " but it should be " + currentOrder[i]);
                Dispatcher.Broadcast(QualityChecker.kOnQualityError);
            }
        }
        foreach (CandyChecker aChecker in colorCheckers)
        {
            aChecker.ResetCount();
        }
        // Move again to left side
        yield return CreateAndMoveOrder();
    }


    IEnumerator CreateAndMoveOrder()
    {
        processingNewOrder = true;
        transform.position = screenLeft;
        lerpInitialPos = screenLeft;
        lerpFinalPos = loadingPosition;
        currentOrder = GenerateOrder();
        yield return MovePositions();
        processingNewOrder = false;
        positionSwitch.SetPinHigh();
    }
    IEnumerator MovePositions()
    {
        positionSwitch.SetPinLow();
        bool moveOrder = true;
        while (moveOrder)
        {
            yield return null;
            float magTravel = moveSpeed * Time.deltaTime;
            // The last step is clipped to the remaining distance so the box stops on the target.
            // Motion follows the initial-to-final direction, not the current offset.
            if(magTravel > (lerpFinalPos - transform.position).magnitude)
            {
                moveOrder = false;
                magTravel = (lerpFinalPos - transform.position).magnitude;
            }
            transform.Translate((lerpFinalPos - lerpInitialPos).normalized * magTravel);
        }
    }

    int[] GenerateOrder()
    {
        int[] newOrder = new int[colorCheckers.Length];
        for(int i = 0; i < colorCheckers.Length; i++)
        {
            // Each slot gets 1 to orderMagnitude items. With orderMagnitude 1 that is 1, or 2 only
            // when Random.value returns exactly 1.
            newOrder[i] = (int)(Random.value * orderMagnitude) + 1;
        }
        // The log reads five slots, so colorCheckers needs at least five entries.
        Debug.Log("Generated new order: " + newOrder[0] + "," + newOrder[1] + "," + newOrder[2] + "," + newOrder[3] + "," + newOrder[4]);
        return newOrder;
    }
}
