/*
 * When ChangeEvent runs, it renames the go object to the current value of the Slider on this same
 * object, as text; Start must have run first.
 */
using EzStoryboard.Player;
using UnityEngine;
using UnityEngine.UI;

public class ValueChangeEvent : MonoBehaviour
{
    public GameObject go;
    private Slider slider;
    private Toggle toggle;
    private EzStoryboardPlayer ez = new EzStoryboardPlayer();

    void Start()
    {
        slider = GetComponent<Slider>();
    }

    public void ChangeEvent()
    {
        go.name = slider.value.ToString();
    }
}
