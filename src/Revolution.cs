/*
 * Turns the object at speed degrees per second: about its own direction axis when revolutionPoint
 * is unset, otherwise in an orbit around that point on the world Y axis.
 */
using UnityEngine;

public class Revolution : MonoBehaviour
{
    public float speed = 5f;
    public Vector3 direction = Vector3.forward;
    public Transform revolutionPoint;

    // Update is called once per frame
    void Update()
    {
        if (revolutionPoint == null)
        {
            transform.Rotate(direction, Time.deltaTime * speed);


        }
        else
        {
            transform.RotateAround(revolutionPoint.transform.position, new Vector3(0, 1, 0), Time.deltaTime * speed);
        }
    }
}
