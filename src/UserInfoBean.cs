/*
 * Holds one user's profile and login record as a DataBase value. This covers profile fields behind
 * properties, the union id that keys stored preferences, the user type, the last-user flag, the
 * refresh token and the only-Wi-Fi flag.
 */
using ObdaZa;
using System.Collections;
using UnityEngine;

public class UserInfoBean : DataBase
{
    int sex;

    string openid;

    string province;

    string city;

    string country;
    System.Collections.ArrayList privilege;
    string _unionid;
    int _type;
    string _lasttime;
    /// <summary>
    /// Written by the user data controller from PlayerPrefs, where 1 is the default when no value
    /// is stored.
    /// </summary>
    public int isonlywifi;
    public override string ToString()
    {
        // Builds one multi-line text block using the type, lastuser and lasttime properties and
        // the _username field.
        return "UserBean:\nOpenid=" + openid + "\nsex = " + sex + "\nprovince = " + province +
            "\ncity = " + city + "\ncountry = " + country + "\nheadimage = " + headimgurl +
            "\nunionid = " + _unionid + "\nnickname = " + _username + "\ntype = " + type +
            "\nlastuser = " + lastuser + "\nlasttime = " + lasttime;
    }
    public int Sex
    {
        get
        {
            return sex;
        }

        set
        {
            sex = value;
        }
    }

    public string Openid
    {
        get
        {
            return openid;
        }

        set
        {
            openid = value;
        }
    }

    public string Province
    {
        get
        {
            return province;
        }

        set
        {
            province = value;
        }
    }

    public string City
    {
        get
        {
            return city;
        }

        set
        {
            city = value;
        }
    }

    public string Country
    {
        get
        {
            return country;
        }

        set
        {
            country = value;
        }
    }
    /// <summary>
    /// Until a head image url is set, this points at config/appicon.png under
    /// ExtConfig.BUCKETROOTURL.
    /// </summary>
    private string _headimgurl = ExtConfig.BUCKETROOTURL + "config/appicon.png";
    public string headimgurl { get { return _headimgurl; } set { _headimgurl = value; } }
    public System.Collections.ArrayList Privilege
    {
        get
        {
            return privilege;
        }

        set
        {
            privilege = value;
        }
    }
    public string unionid { get { return _unionid; } set { _unionid = value; } }
    /// <summary>
    /// Until set, username is ExtConfig.APPNAME.
    /// </summary>
    private string _username = ExtConfig.APPNAME;
    public string username { get { return _username; } set { _username = value; } }
    public int type { get { return _type; } set { _type = value; } }
    public int lastuser { get; set; }
    public string lasttime { get { return _lasttime; } set { _lasttime = value; } }
    public int tokenexpired { get; set; }
    private string _refreshtoken = "";
    public string refreshtoken { get { return _refreshtoken; } set { _refreshtoken = value; } }

    /// <summary>
    /// Read-only in effect: it returns isonlywifi as text, for example "1", and the private setter
    /// discards any value.
    /// </summary>
    public string setting { get { return "" + isonlywifi; } private set { } }
    public object headImgTexture { get; set; }
}
