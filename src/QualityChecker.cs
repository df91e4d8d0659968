/*
 * Shows quality state on a sprite light. A quality error broadcast makes it blink between the OK
 * and error colours, and a machine init broadcast returns it to steady OK.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QualityChecker : MonoBehaviour
{
    public const string kOnQualityError = "OnQualityError";

    public SpriteRenderer qcLight;
    public Color32 okLight;
    public Color32 errorLight;

    private bool shouldBlinkError;
    // Start is called before the first frame update
    void Start()
    {
        Dispatcher.AddListener(ServoArmServer.kOnMachineInit, ResetErrors);
        Dispatcher.AddListener(kOnQualityError, ErrorUpdate);
        ResetErrors();
        StartCoroutine(BlinkLight());
    }

    void ErrorUpdate()
    {
        Debug.Log("Error detected!");
        shouldBlinkError = true;
    }

    void ResetErrors()
    {
        Debug.Log("Error Cleared");
        shouldBlinkError = false;
    }

    IEnumerator BlinkLight()
    {
        while (true)
        {
            if (shouldBlinkError)
            {
                // PingPong with length 1 runs 0 to 1 and back, so one full blink cycle lasts two
                // seconds.
                qcLight.color = Color.Lerp(okLight, errorLight, Mathf.PingPong(Time.time, 1));
            }
            else
            {
                qcLight.color = okLight;
            }
            yield return null;
        }
    }
}
