/*
 * Component whose Start and Update do nothing.
 */
using UnityEngine;
using SimpleSQL;
public class TestCompression : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
    // Update is called once per frame
    void Update()
    {
    }
}
