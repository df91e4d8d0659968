/*
 * Spawns a candy prefab at this object's pose on each rising edge of the inherited pin. Each candy
 * gets a random palette colour, or, by chance, the error colour and error flag.
 */
using UnityEngine;

public class CandyGenerator : OutputDevice
{
    public float errorRate = 0.05f;
    public Color32[] potentialColors;
    public Color32 errorColor;
    public GameObject candyPrefab;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The inherited SetPinState sets this flag and this method clears it, so one rising edge
        // dispenses one candy.
        if (risingEdgeEvent)
        {
            DispenseCandy();
            risingEdgeEvent = false;
        }
    }

    void DispenseCandy()
    {
        GameObject newObj = Instantiate(candyPrefab, transform.position, transform.rotation);
        Candy aCandy = newObj.GetComponent<Candy>();
        Color32 newColor = potentialColors[Random.Range(0, potentialColors.Length)];

        // Random.value lies in [0,1], so an errorRate of 0.05 marks about one candy in twenty as
        // an error.
        if (Random.value < errorRate) // generate error
        {
            newColor = errorColor;
            aCandy.isError = true;
        }
        aCandy.SetColor(newColor);
        Debug.Log("Dispensing candy with color " + newColor);
    }

}
