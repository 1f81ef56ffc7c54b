using UnityEngine;
using UnityEngine.UI;

public class LoadingSpinner : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Turns clockwise at 500 degrees per second, whatever the frame rate.
        transform.Rotate(0, 0, -500 * Time.deltaTime, Space.Self);
    }
}
