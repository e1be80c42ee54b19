/*
 * Reads a file or URL into a byte array, blocking until the WWW request completes.
 */
using UnityEngine;
using UIWidgets;

namespace SceneStudio{
    public class ReadByte: Singleton<ReadByte>
    {

    public byte[] GetBytes(string path) {
        using (WWW www = new WWW(path))
        {
            do
            {

            }
            while (!www.isDone);
            return www.bytes;
        }
    }
}

}
