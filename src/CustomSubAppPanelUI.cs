/*
 * Lets the user enter a URL and a comma-separated list of app IDs. Start restores both fields from
 * PlayerPrefs. Submit saves them again and builds one AppInfoBean per ID, all with the same URL,
 * then broadcasts the list as message 18083. Messages 15078 and 15079 open and close the panel.
 */
using ObdaZa;
using SimpleSQL;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CustomSubAppPanelUI : PanelUIBehaviour
{
    private InputField bucketinput;
    private InputField appidinput;
    private Button submitBT;
    private void Awake()
    {
        msgids = new ushort[] { 15078, 15079 };
        RegisterSelf(this, msgids);
    }
    private void Start()
    {
        bucketinput = GetUI("list/UriInputField").GetComponent<InputField>();
        appidinput = GetUI("list/SubAppidInputField").GetComponent<InputField>();
        // The prefab's current text is the fallback, so the defaults show until a value has been
        // saved once.
        bucketinput.text = PlayerPrefs.GetString("CustomSubAppInfoUrl",bucketinput.text);
        appidinput.text = PlayerPrefs.GetString("CustomSubAppInfoAppid", appidinput.text);
        submitBT = GetUI("SubmitButton").GetComponent<Button>();
        submitBT.onClick.AddListener(Submit);
    }

    private void Submit()
    {
       // Split keeps empty entries and does not trim. For example, "a,,b" yields three beans with
       // Cids "a", "" and "b", and "a, b" yields Cid " b".
       var appids = appidinput.text.Split(',');
        List<AppInfoBean> list = new List<AppInfoBean>();
        for (int i = 0; i < appids.Length; i++)
        {
            AppInfoBean bean = new AppInfoBean();
            bean.Cid = appids[i];
            bean.Url = bucketinput.text;
            list.Add(bean);

        }
        // Both fields are saved on each submit under the same keys that Start reads back.
        PlayerPrefs.SetString("CustomSubAppInfoUrl", bucketinput.text);
        PlayerPrefs.SetString("CustomSubAppInfoAppid", appidinput.text);
        SendMsg(new ObjectMessage(18083,list));
    }

    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case 15078:
                {
                    open();
                    break;
                }
            case 15079:
                {
                    close();
                    break;
                }
            case 15077:
                {
                    break;
                }
            case 15080:
                {
                    break;
                }
        }
        return true;
    }
    private void Update()
    {

    }
}
