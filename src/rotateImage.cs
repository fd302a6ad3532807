using UnityEngine;

public class rotateImage : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Spins about the z axis at 50 degrees per second, whatever the frame rate.
        transform.Rotate(new Vector3(0, 0, 1), Time.deltaTime * 50.0f);
    }
}
