/*
 * Awake calls ConvertInstance, then Start spins the child "Image" by -180 degrees per second,
 * looping forever.
 */
using ObdaZa;
using UnityEngine;
using DG.Tweening;

public class SystemBgCanvas : UIControllerBase
{

    private void Awake()
    {

        ConvertInstance();
    }
    // Start is called before the first frame update
    void Start()
    {
        transform.Find("Image").DOBlendableRotateBy(new Vector3(0, 0, -180),1, RotateMode.Fast).SetLoops(-1).Play();

    }


}
