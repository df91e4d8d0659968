/*
 * Holds a pin value; SetPinHigh gives 255 and SetPinLow gives 0.
 */
using UnityEngine;

public class Sensor : MonoBehaviour
{
    public int value;
    public void SetPinHigh()
    {
        value = 255;
    }
    public void SetPinLow()
    {
        value = 0;
    }
}
