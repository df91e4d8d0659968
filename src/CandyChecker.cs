using UnityEngine;

public class CandyChecker : MonoBehaviour
{
    public CandyGenerator cGen;
    public int candyIndex;
    public int[] targetColor;
    public int correctCount;
    // Start is called before the first frame update
    void Start()
    {
        Color32 aColor = cGen.potentialColors[candyIndex];
        targetColor = new int[] { aColor.r, aColor.g, aColor.b };
    }

    void CheckCandy(Collider2D collision)
    {
        Candy aCandy = collision.gameObject.GetComponent<Candy>();
        // A candy already checked has its collider off, so the stay or exit message that
        // follows before it is destroyed does not count it again.
        if (aCandy == null || !collision.enabled) return;
        if(aCandy.rgbValues[0] == targetColor[0] && aCandy.rgbValues[1] == targetColor[1] && aCandy.rgbValues[2] == targetColor[2])
        {
            correctCount += 1;
            Debug.Log("Correct candy added to position " + candyIndex + ", current count (" + correctCount + ")");
        }
        else
        {
            correctCount = 100;
            Debug.Log("Error: INCORRECT candy added to position " + candyIndex + ", candy colors " + 
                aCandy.rgbValues[0] + ", " + aCandy.rgbValues[1] + ", " + aCandy.rgbValues[2] + 
                " VS " + targetColor[0] + ", " + targetColor[1] + ", " + targetColor[2]);
        }
        collision.enabled = false;
        Destroy(aCandy.gameObject);
    }
    
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        CheckCandy(collision);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        CheckCandy(collision);
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        CheckCandy(collision);
    }

    public void ResetCount()
    {
        correctCount = 0;
    }
}
