/*
 * Shows one planet introduction panel at a time. Start finds eight panel objects under the
 * "foreground" child and keys them by planet name in a dictionary. It also caches the star, five
 * question buttons and the introduction label. openStarIntruduction then hides every panel and
 * shows the one whose key matches. Start must run first, and every child path must exist, because
 * a failed Find returns null and reading its gameObject throws.
 */
using BraraRo.IV;
using BraraRo.IV.RuntimeData;
using System.Collections.Generic;
using UnityEngine;

public class kownladgeController : MonoBehaviour
{
    /// <summary>
    /// Keys are the lowercase names set in Start, spelled exactly as written there, including
    /// "junpiter"; callers must pass these exact strings.
    /// </summary>
    private Dictionary<string, GameObject> sprites = new Dictionary<string, GameObject>();
    private GameObject earthsprite;
    private GameObject marssprite;
    private GameObject mercurysprite;
    private GameObject neptunesprite;
    private GameObject uranussprite;
    private GameObject junpitersprite;
    private GameObject venussprite;
    private GameObject saturnsprite;


    private GameObject curStar;


    private GameObject QButton1;
    private GameObject QButton2;
    private GameObject QButton3;
    private GameObject QButton4;
    private GameObject QButton5;

    //知识的介绍背景 名字和介绍
    private GameObject intruductionlabel;


    // Start is called before the first frame update
    void Start()
    {
        earthsprite = transform.Find("foreground/earthsprite").gameObject;
        marssprite = transform.Find("foreground/marssprite").gameObject;
        mercurysprite = transform.Find("foreground/mercurysprite").gameObject;
        neptunesprite = transform.Find("foreground/neptunesprite").gameObject;
        uranussprite = transform.Find("foreground/uranussprite").gameObject;
        junpitersprite = transform.Find("foreground/junpitersprite").gameObject;
        venussprite = transform.Find("foreground/venussprite").gameObject;
        saturnsprite = transform.Find("foreground/saturnsprite").gameObject;
        sprites["earth"] = earthsprite;
        sprites["mars"] = marssprite;
        sprites["mercury"] = mercurysprite;
        sprites["neptune"] = neptunesprite;
        sprites["uranus"] = uranussprite;
        sprites["junpiter"] = junpitersprite;
        sprites["venus"] = venussprite;
        sprites["saturn"] = saturnsprite;
        // curStar, the QButton fields and the introduction label are only cached here; nothing
        // else in this class reads them.
        curStar = transform.Find("star").gameObject;
        QButton1 = transform.Find("QButton1").gameObject;
        QButton2 = transform.Find("QButton2").gameObject;
        QButton3 = transform.Find("QButton3").gameObject;
        QButton4 = transform.Find("QButton4").gameObject;
        QButton5 = transform.Find("QButton5").gameObject;
        intruductionlabel = transform.Find("foreground/intruductionlabel").gameObject;
    }

    //打开对应的星星介绍界面
    public void openStarIntruduction(string startname)
    {
        foreach (var item in sprites.Values)
        {
            item.SetActive(false);
        }
            // A name that is not one of the eight keys throws KeyNotFoundException after every
            // panel is already hidden, so no panel stays visible.
            sprites[startname].SetActive(true);
    }


    // Update is called once per frame
    void Update()
    {
    }
}
