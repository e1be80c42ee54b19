/*
 * Plain holders for outgoing request payloads. Each nested class carries the public fields of one
 * request, which callers fill in, and string fields start empty rather than null. Project-scoped
 * requests take mid from ExtConfig.APPID when created, except FreeAppBean, which takes
 * ExtConfig.FREEBUCKET.
 */
using ObdaZa;

using UnityEngine;

public class RequestBean
{
    /// <summary>
    /// The outer bean itself only tags a request with an id and the ErrorPriority it is reported
    /// under.
    /// </summary>
    public string reqid;
    public ErrorPriority errorPriority;

    public class wxAccessTokenBean
    {

        public string appid = "";
        public string code = "";
        public string secret = "";//appsecret

        public wxAccessTokenBean()
        {

        }
    }

    public RequestBean()
    {

    }
    public RequestBean(string reqid, ErrorPriority errorPriority)
    {
        this.reqid = reqid;
        this.errorPriority = errorPriority;
    }

    public class refreshTokenBean
    {
        public string appid = "";
        public string refresh_token = "";
        public refreshTokenBean()
        {

        }
    }


    public class GetAppUserInfoBean
    {

        public string mid = ExtConfig.APPID;
        public string cid = "";
        public string union_id = "";
        public GetAppUserInfoBean()
        {

        }
    }


    /// <summary>
    /// {
    ///"mid": "1234",
    ///"cid": "AccountBook",
    ///"unionId": "eaef",
    ///"openId": "openId",
    ///"usedTime"="",
    ///"useProgress": "",
    ///"other": ""
    ///}
    /// </summary>
    public class UploadAppUserInfoBean
    {
        public string mid = ExtConfig.APPID;
        public string cid = "";
        public string unionId = "";
        public string openId = "";
        public string useProgress = "";
        public string usedTime = "";
        public string other = "";
        public UploadAppUserInfoBean()
        {

        }
    }

    public class LoginBean
    {
        public string mid = ExtConfig.APPID;
        public string union_id = "";
        /// <summary>
        /// isVideo and isFree start as false until a caller sets them.
        /// </summary>
        public bool isVideo;
        public bool isFree;
        public LoginBean()
        {

        }
    }
    //参数	类型	描述
    //mid	string	项目id
    //union_id	string	用户id
    public class SaveLogBean
    {
        public string mid = ExtConfig.APPID;
        public string union_id = "";
        public string file_id = "";
    }

    public class wxreqUserInfo
    {
        public string access_token = "";
        public string openid = "";
        public wxreqUserInfo()
        {

        }
    }

    public class FreeAppBean
    {
        public string mid = ExtConfig.FREEBUCKET;
        public FreeAppBean()
        {

        }
    }

}
