/*
 * Base for simulated devices that each watch one pin. SetPinState turns incoming PWM values into
 * rising or falling edge flags for subclasses to consume, and forwards each update to an optional
 * secondary handler.
 */
using UnityEngine;

public delegate void PinStateDel(int incPin, int incPwmVal, bool isRisingEdge, bool isFallingEdge);

public class OutputDevice : MonoBehaviour
{
    public int pin = 4;
    public int pwmValue;
    public bool shouldReset;
    public bool risingEdgeEvent;
    public bool fallingEdgeEvent;

    public float pwmUnit
    {
        get
        {
            return (float)pwmValue / 255;
        }
    }

    public PinStateDel secondaryPinStateFunction;

    public void SetPinState(int incPin, int incPwmVal)
    {
        if(incPin == pin)
        {
            //This won't work with quick consecutive sends
            if(pwmValue < 128 && incPwmVal > 127)
            {
                risingEdgeEvent = true;
            }
            else if(pwmValue > 127 && incPwmVal < 128)
            {
                fallingEdgeEvent = true;
            }

            pwmValue = incPwmVal;
            secondaryPinStateFunction?.Invoke(incPin, incPwmVal, risingEdgeEvent, fallingEdgeEvent);
        }
    }

    /// <summary>Resets Game positions</summary>
    public void ResetPosition()
    {
        shouldReset = true;
        pwmValue = 0;
    }
}
