/*
 * Sets gravity scale to -1 on each candy entering this trigger, so it then falls upward.
 */
using UnityEngine;

public class GravityFlipper : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Candy aCandy = collision.gameObject.GetComponent<Candy>();
        if (aCandy)
        {
            aCandy.GetComponent<Rigidbody2D>().gravityScale = -1;
        }
    }
}
