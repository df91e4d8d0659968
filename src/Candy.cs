using UnityEngine;

public class Candy : MonoBehaviour
{
    public int[] rgbValues;
    public bool isError;
    public bool shouldDie;
    // Start is called before the first frame update
    void Start()
    {
        Dispatcher.AddListener(ServoArmServer.kOnMachineInit, KillMe);
    }

    private void KillMe()
    {
        Dispatcher.RemoveListener(ServoArmServer.kOnMachineInit, KillMe);
        shouldDie = true;
    }

    // A candy that a checker or bin destroyed leaves the init event here; one that KillMe ended has left it already.
    private void OnDestroy()
    {
        if (!shouldDie)
            Dispatcher.RemoveListener(ServoArmServer.kOnMachineInit, KillMe);
    }

    // Update is called once per frame
    void Update()
    {
        if (shouldDie)
        {
            Destroy(gameObject);
        }
    }

    public void SetColor(Color32 aColor)
    {
        rgbValues = new int[] { aColor.r, aColor.g, aColor.b };
        gameObject.GetComponent<SpriteRenderer>().color = aColor;
    }
}
