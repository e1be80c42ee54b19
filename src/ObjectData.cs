/*
 * Keeps one string identifier per attached object; the property reads and writes the serialized
 * field directly, with no checks, and OverwriteObjectID gives a loaded object its saved one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectData : MonoBehaviour
{
    [SerializeField]
    protected string id;
    public string ID { get => id; set => id = value; }
    public void OverwriteObjectID(string objectID) { id = objectID; }
}
