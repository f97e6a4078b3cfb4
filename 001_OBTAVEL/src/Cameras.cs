/*
 * Each frame keeps camerass at its own X, follows blin's Y and fixes Z at -10.
 */
using UnityEngine;

public class Cameras : MonoBehaviour
{
    public GameObject camerass;
    public GameObject blin;
    public float x;

    void Start()
    {

    }

    void Update()
    {
        camerass.transform.position = new Vector3(camerass.transform.position.x, blin.transform.position.y, -10);
    }
}
