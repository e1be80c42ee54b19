/*
 * Property bag for one request record: URL, parameter string, numeric request type, tag and error
 * message, each passed straight to its backing field.
 */
using ObdaZa;
using UnityEngine;
using Newtonsoft.Json;


//目前只支持get 
public class CountBean : DataBase
{
    private string _url;


    /// <summary>
    /// No defaults are assigned, so every string starts null and requesttype starts at 0.
    /// </summary>
    private string _paramsStr;

    private int _requestType;

    private string _tag;
    private string _errormsg;


    public string url
    {
        get
        {
            return _url;
        }

        set
        {
            _url = value;
        }
    }

    /// <summary>
    /// 兼容object 和string
    /// </summary>
    public string paramsstr
    {
        get
        {
            return _paramsStr;
        }

        set
        {
            _paramsStr = value;
        }
    }

    /// <summary>
    /// Stored as given; no range is checked here.
    /// </summary>
    public int requesttype
    {
        get
        {
            return _requestType;
        }

        set
        {
            _requestType = value;
        }
    }

    public string tag//中文标识
    {
        get
        {
            return _tag;
        }

        set
        {
            _tag = value;
        }
    }

    public string errormsg
    {
        get
        {
            return _errormsg;
        }

        set
        {
            _errormsg = value;
        }
    }

}
