/*
 * A preview picture streamed from a URL: setting uri loads the image and shows it in the RawImage on
 * the same object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SteamDataImage : MonoBehaviour
{
    private string _uri;

    public string uri
    {
        get { return _uri; }
        set
        {
            _uri = value;
            StartCoroutine(Load(value));
        }
    }

    IEnumerator Load(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (url == _uri && string.IsNullOrEmpty(www.error))
        {
            GetComponent<RawImage>().texture = www.texture;
        }
        www.Dispose();
    }
}
