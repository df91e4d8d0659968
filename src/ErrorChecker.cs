/*
 * A bin trigger that destroys each candy entering it. It broadcasts a quality error when the
 * candy's error flag differs from whether this bin is the error disposal.
 */
using UnityEngine;

public class ErrorChecker : MonoBehaviour
{
    public bool isErrorDisposal;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Candy aCandy = collision.gameObject.GetComponent<Candy>();
        if (aCandy.isError || isErrorDisposal)
        {
            if(!aCandy.isError || !isErrorDisposal) // false alarm
            {
                Debug.Log("Error: Disposal error!!!! - Candy " + (aCandy.isError? "is" : "is not") + " an error, disposal is " + (isErrorDisposal? "" : " not ") + "an error");
                Dispatcher.Broadcast(QualityChecker.kOnQualityError);
            }
        }
        Destroy(collision.gameObject);
    }
}
