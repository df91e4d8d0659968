/*
 * Copies the colour of the candy inside this trigger onto three Sensor objects, one each for red,
 * green and blue. When no candy is present, it sets all three to zero.
 */
using UnityEngine;

public class ColorSensor : MonoBehaviour
{
    public Sensor[] rgbSensors;
    private Candy collidingCandy;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // A destroyed candy compares as false here, so the readings fall back to zero even if no
        // exit message arrives.
        if (collidingCandy)
        {
            for (int i = 0; i < 3; i++)
            {
                rgbSensors[i].value = collidingCandy.rgbValues[i];
            }
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                rgbSensors[i].value = 0;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Candy aCandy = collision.gameObject.GetComponent<Candy>();
        if (aCandy)
        {
            collidingCandy = aCandy;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<Candy>() == collidingCandy)
            collidingCandy = null;
    }

}
