/*
 * The app's calls to its server (the addresses are WebConfig's, from httpconfig.json): the WeChat
 * sign-in's access token, refresh token and user info (GET with the request bean's fields as the
 * query, as WeChat's OAuth API takes them) and the sub-app lists (a form POST of the bean's fields).
 * An answer is JSON, an object or an array of them; the callback gets them as a list on the main
 * thread, or an empty list when the call failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using ObdaZa;
using UnityEngine;
using UnityEngine.Networking;

public static class WebHelper
{
    public static void wxreqAccessToken<TReq, TResp>(string reqid, TReq param, Action<List<TResp>> callback)
    {
        Get(reqid, WebConfig.WX_ACCESS_TOKEN_URL, Fields(param, "grant_type", "authorization_code"), callback);
    }

    public static void wxrefreshToken<TReq, TResp>(string reqid, TReq param, Action<List<TResp>> callback)
    {
        Get(reqid, WebConfig.WX_REFRESH_TOKEN_URL, Fields(param, "grant_type", "refresh_token"), callback);
    }

    public static void wxreqUserInfo<TReq, TResp>(string reqid, TReq param, Action<List<TResp>> callback)
    {
        Get(reqid, WebConfig.WX_USERINFO_URL, Fields(param), callback);
    }

    public static void getAllUserApp(string reqid, RequestBean.LoginBean param, Action<List<ResponseBean.getallUserAppBean>> callback)
    {
        Send(reqid, UnityWebRequest.Post(WebConfig.ALL_USER_APP_URL, Fields(param)), callback);
    }

    public static void getFreeUserApp(string reqid, RequestBean.FreeAppBean param, Action<List<ResponseBean.getFreeUserAppBean>> callback)
    {
        Send(reqid, UnityWebRequest.Post(WebConfig.FREE_USER_APP_URL, Fields(param)), callback);
    }

    // The bean's public fields, then the extra name/value pairs.
    static Dictionary<string, string> Fields(object bean, params string[] extra)
    {
        var fields = new Dictionary<string, string>();
        foreach (FieldInfo field in bean.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object value = field.GetValue(bean);
            fields[field.Name] = value == null ? "" : value.ToString();
        }
        for (int i = 0; i + 1 < extra.Length; i += 2)
        {
            fields[extra[i]] = extra[i + 1];
        }
        return fields;
    }

    static void Get<T>(string reqid, string url, Dictionary<string, string> query, Action<List<T>> callback)
    {
        string q = string.Join("&", query.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)).ToArray());
        Send(reqid, UnityWebRequest.Get(url + (url.Contains("?") ? "&" : "?") + q), callback);
    }

    static void Send<T>(string reqid, UnityWebRequest request, Action<List<T>> callback)
    {
        request.timeout = (int)WebConfig.TIME_OUT;
        Debug.Log("[" + reqid + "] " + request.method + " " + request.url);
        request.SendWebRequest().completed += op =>
        {
            var list = new List<T>();
            if (!string.IsNullOrEmpty(request.error))
            {
                Debug.LogWarning("[" + reqid + "] " + request.url + " failed: " + request.error);
            }
            else
            {
                try
                {
                    JToken answer = JToken.Parse(request.downloadHandler.text);
                    if (answer is JArray)
                    {
                        list = answer.ToObject<List<T>>();
                    }
                    else
                    {
                        list.Add(answer.ToObject<T>());
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("[" + reqid + "] " + request.url + " answered no JSON: " + e.Message);
                }
            }
            request.Dispose();
            callback(list);
        };
    }
}
