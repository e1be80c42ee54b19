/*
 * Opens and closes the Q&A panel on its two order messages, and wires the copy and call buttons to
 * AndroidHelper using the contact values from ExtConfig.
 */
using ObdaZa;
using UnityEngine;
using UnityEngine.UI;

public class QAPanelUI : PanelUIBehaviour
{
    void Awake()
    {
        msgids = new ushort[] { (ushort)UIMsgID.QA_Open_Order, (ushort)UIMsgID.QA_Close_Order };
        RegisterSelf(this, msgids);
    }
    // Use this for initialization
    void Start()
    {
        transform.Find("CopyButton").GetComponent<Button>().onClick.AddListener(CopyQQNumber);
        transform.Find("CallButton").GetComponent<Button>().onClick.AddListener(CallPhone);
    }
    // Update is called once per frame
    void Update()
    {

    }
    public override bool HandleMessage(MessageBase msg)
    {
        switch (msg.msgID)
        {
            case (ushort)UIMsgID.QA_Open_Order:
                open();
                break;
            case (ushort)UIMsgID.QA_Close_Order:
                close();
                break;
        }
        return true;

    }
    /// <summary>
    /// Field initializers run when the component is constructed, so later changes to
    /// ExtConfig.QA_QQ or QA_TEL are not picked up.
    /// </summary>
    string QAQQNumber = ExtConfig.QA_QQ;
    void CopyQQNumber()
    {
        AndroidHelper.CopyText(QAQQNumber);
    }
    string QAPhoneNumber = ExtConfig.QA_TEL;
    void CallPhone()
    {
        AndroidHelper.CallPhone(QAPhoneNumber);
    }
}
