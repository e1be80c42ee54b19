/*
 * Takes the AssetBundle held in data, loads every TextAsset from it into xluas and returns them.
 * It unloads the bundle with false, so the loaded text assets stay usable.
 */
using ObdaZa;
using UnityEngine;

public class XluaLoadInfo : ResloadInfo
{
    public TextAsset[] xluas;

    public TextAsset[] load()
    {
        AssetBundle bundle = data as AssetBundle;
        xluas = bundle.LoadAllAssets<TextAsset>();
        bundle.Unload(false);
        return xluas;
    }
}
