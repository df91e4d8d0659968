using UnityEngine;

public class JoystickFollower : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        float newX = 14f * (1 + Input.GetAxis("Vertical")) / 2f;
        float newZ = 29f * (1 + Input.GetAxis("Horizontal")) / 2f;
        gameObject.transform.position = new Vector3(newX, 0, newZ);
    }
}
