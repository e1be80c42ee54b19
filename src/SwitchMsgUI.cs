/*
 * Turns a button into a two-position switch. A click slides the slider knob to the other end over
 * 0.3 s, and when the slide ends the switch fires its on or off UnityEvent and sends
 * SAVEPLAYERPREFS with its key and 1 or 0. maxOn decides whether the far end means on. The
 * starting side comes from PlayerPrefs under key, or from the user's isonlywifi for the
 * OnlyWiFiDown key.
 */
using ObdaZa;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SwitchMsgUI : UIControllerBase
{
    // sense --begin
    public RectTransform slider = null;
    /// <summary>
    /// Gap kept between the knob and each end of the switch.
    /// </summary>
    public float spacing;
    public string key;
    [Range(0,1)]
    public int defaultValue = 0;
    public bool maxOn;

    private Button clickrect;
    private bool ismax ;
    private float maxvalue = 0;
    private float minvalue = 0;
    // sense --end

    // sense --begin
    public UnityEngine.Events.UnityEvent on;
    public UnityEngine.Events.UnityEvent off;
    // sense --end

    private void Awake()
    { 
        msgids = new ushort[]
        {
            (ushort) MessageTypeID.EXITSUBAPP,
            (ushort) MessageTypeID.FOLLOWCLICK,
            (ushort) MessageTypeID.AUTOFOLLOWCLICK,
            (ushort) MessageTypeID.NIGHTMODE
        };

        // sense --begin
        RegisterSelf(this, msgids);
        // sense --end
    }

    private void Start()
    {
        // The only-Wi-Fi switch shows the user's own setting (kept as PlayerPrefs "<unionid>ONLYWIFI").
        var user = new DataBase("userbean").Value as UserInfoBean;
        // Missing user data for OnlyWiFiDown falls back to PlayerPrefs with the inspector default.
        defaultValue = key == "OnlyWiFiDown" && user != null ? user.isonlywifi : PlayerPrefs.GetInt(key, defaultValue);

        // Example: maxOn true and stored value 1 put the knob at max. With maxOn false, a stored 0
        // puts it at max, which there means off.
        if(maxOn)
            ismax = defaultValue == 1;
        else
            ismax = defaultValue == 0;

        clickrect = this.GetComponent<Button>();
        clickrect.onClick.AddListener(switchState);

        float sliderwidth = slider.rect.width;
        float uiwidth = this.GetComponent<RectTransform>().rect.width;
        // Example: a switch 120 wide with a 50-wide knob and spacing 5 gives maxvalue 65 and
        // minvalue 5.
        maxvalue = uiwidth - sliderwidth-spacing;
        minvalue = spacing;

        // This initial move also ends in open or close, so the on/off event and the save message
        // fire once at startup.
        if (ismax)
        {
            MoveToMax();
        }
        else
        {
            MoveToMin();
        }
    }

    private void switchState()
    {
        if (!ismax)
        {
            MoveToMax();
        }
        else
        {
            MoveToMin();
        }
    }

    private void MoveToMax()
    {
        // ismax changes only when the tween completes, so a second click within 0.3 s still sees
        // the old side.
        slider.DOLocalMoveX(maxvalue, 0.3f, false).OnComplete(() =>
        {
            ismax = true;
            if(maxOn)
                open();
            else
                close();
        });
    }

    private void MoveToMin()
    {
        slider.DOLocalMoveX(minvalue, 0.3f, false).OnComplete(() =>
        {
            ismax = false;
            if(!maxOn)
                open();
            else
                close();
        });
    }

    private void open()
    {
        on.Invoke();
        // Persistence goes through the message bus rather than writing PlayerPrefs here.
        SendMsg(new ObjectMessage((ushort)MessageTypeID.SAVEPLAYERPREFS,new PlayerPrefsBean(key,1)));
    }

    private void close()
    {
        off.Invoke();
        SendMsg(new ObjectMessage((ushort)MessageTypeID.SAVEPLAYERPREFS,new PlayerPrefsBean(key,0)));
    }



    public override bool HandleMessage(MessageBase msg)
    {
        var msgid = msg.msgID;
        switch (msgid)
        {
            // The registered messages are all answered true; none of them changes the switch.
            case (ushort) MessageTypeID.EXITSUBAPP:

                break;
        }

        return true;
    }
}
