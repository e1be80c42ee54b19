/*
 * Each frame sets the object's y to its starting y times the display height divided by
 * SCREEN_HEIGHT, sets x to 0 and keeps z. A starting y of 2 on a 1440-high display gives 2.67.
 */
using UnityEngine;

/**
 * 化学屏幕自适应
 * */
public class AdaptiveScreen : MonoBehaviour
{
    public float SCREEN_WIDTH = 1920;
    public float SCREEN_HEIGHT = 1080;

    private Vector3 startPosition;

    // Use this for initialization
    void Start()
    {
        startPosition = transform.position;
        Debug.Log("vvvvvvvvvvvvvvvvvvvvvvvvvvvv.y = " + startPosition.y + startPosition.x);

    }
    void Update()
    {

        Debug.Log("Screen.height = " + Screen.height);

        float currenthieght = Screen.currentResolution.height;

        transform.position = new Vector3(0, startPosition.y * currenthieght / SCREEN_HEIGHT, startPosition.z);


    }

}
