/*
 * Plain holders for decoded reply bodies. Each nested class lists the public fields of one reply,
 * named to match the keys in the sample bodies written beside them. Time stamps, counts and
 * progress values in the app records stay as strings, so callers must parse them when they need
 * numbers. The token and user-info replies declare errcode and errmsg next to the success fields,
 * so one object can carry either a normal reply or an error.
 */
using UnityEngine;

public class ResponseBean
{
    public ResponseBean() { }
    public class GetAppInfoBean
    {
        public string openId;
        public string activateTime;
        public string lastUseTime;
        public string usedTime;
        public string useProgress;
        public string percent;
        public string other;
    }

    public class UploadLogFileBean
    {
        /// <summary>
        /// 000000003
        /// </summary>
        public int id;
        /// <summary>
        /// 307504
        /// </summary>
        public int size;
        public string md5;
    }

    public class wxAccessTokenBean
    {
        /*{ "access_token":"ACCESS_TOKEN",
	"expires_in":7200,
	"refresh_token":"REFRESH_TOKEN",
	"openid":"OPENID",
	"scope":"SCOPE",
	"unionid",
	"errcode":40029,
	"errmsg":"invalid code" }*/
        public int errcode;
        public string errmsg;

        public string access_token;

        public string openid;


        public string refresh_token;

        public string unionid;

    }

    public class refreshTokenBean
    {
        /*{ "access_token":"ACCESS_TOKEN",
	"expires_in":7200,
	"refresh_token":"REFRESH_TOKEN",
	"openid":"OPENID",
	"scope":"SCOPE"}*/
        public int errcode;
        public string errmsg;
        public string access_token;
        public string openid;
        /// <summary>
        /// Unlike wxAccessTokenBean, this reply also keeps expires_in and scope.
        /// </summary>
        public int expires_in;
        public string refresh_token;
        public string scope;
    }

    public class wxreqUserInfoBean
    {
        public int errcode;
        public string errmsg;

        public int sex;

        public string openid;

        public string province;

        public string city;

        public string country;

        public string headimgurl;

        /// <summary>
        /// privilege is a string array here, while UserInfoBean keeps its copy in an ArrayList.
        /// </summary>
        public string[] privilege;

        public string unionid;

        public string nickname;
    }

    public class getallUserAppBean
    {
        public string uid;
        /// <summary>
        /// 100006
        /// </summary>
        public string mid;
        /// <summary>
        /// AccountBook
        /// </summary>
        public string cid;
        public string openid;
        /// <summary>
        /// 1507283720870
        /// </summary>
        public string activateTime;
        /// <summary>
        /// 1507283752021
        /// </summary>
        public string lastUseTime;
        /// <summary>
        /// 23
        /// </summary>
        public string usedTime;
        /// <summary>
        /// 6
        /// </summary>
        public string useProgress;
        public string other;
        /// <summary>
        /// url and cName sit beside the record fields; getFreeUserAppBean carries the same pair.
        /// </summary>
        public string url;
        public string cName;
    }

    public class getFreeUserAppBean
    {
        public string mid;//": "100006",
        public string cid;//": "AccountBook",
        public string url;
        public string cName;
    }

}
