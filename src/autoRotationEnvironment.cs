using UnityEngine;

public class autoRotationEnvironment : MonoBehaviour
{
    [ExecuteInEditMode]
    public Vector3 direction;

    public float speed;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Direction is scaled by speed and deltaTime, so each axis turns in degrees per second,
        // independent of frame rate.
        transform.Rotate(direction * speed * Time.deltaTime);
    }
}
