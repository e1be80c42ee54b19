/*
 * Plain record of one sub-app's identity and usage, exposed as string properties that read and
 * write private fields directly, with no checks.
 */
using ObdaZa;
using UnityEngine;
public class AppInfoBean : DataBase
{

    /// <summary>
    /// 唯一标识 编号 与包的唯一编号一致
    /// </summary>
    public string Uid
    {
        get
        {
            return uid;
        }

        set
        {
            uid = value;
        }
    }

  


    /// <summary>
    /// Starts null, unlike the other string fields, which start empty, so code reading Mid must
    /// allow for null.
    /// </summary>
    private string mid;//和js 产品列表的主体bean有关联


    /// <summary>
    /// 经销商或者创建者
    /// </summary>
    public string Mid
    {
        get
        {
            return mid;
        }

        set
        {
            mid = value;
        }
    }
    /// <summary>
    /// 客户
    /// </summary>
    public string Cid
    {
        get
        {
            return cid;
        }

        set
        {
            cid = value;
        }
    }
    //openid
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


    //第一次使用
    public string ActivateTime
    {
        get
        {
            return activateTime;
        }

        set
        {
            activateTime = value;
        }
    }
    /// <summary>
    /// 上次使用时间
    /// </summary>
    public string LastUseTime
    {
        get
        {
            return lastUseTime;
        }

        set
        {
            lastUseTime = value;
        }
    }
    /// <summary>
    /// 试用时长
    /// </summary>
    public string UsedTime
    {
        get
        {
            return usedTime;
        }

        set
        {
            usedTime = value;
        }
    }
    /// <summary>
    /// 试用到的步骤
    /// </summary>
    public string UseProgress
    {
        get
        {
            return useProgress;
        }

        set
        {
            useProgress = value;
        }
    }
    /// <summary>
    /// 其余扩展
    /// </summary>
    public string Other
    {
        get
        {
            return other;
        }

        set
        {
            other = value;
        }
    }
    /// <summary>
    /// 包名
    /// </summary>
    public string Url
    {
        get
        {
            return url;
        }

        set
        {
            url = value;
        }
    }
    /// <summary>
    /// 客户名
    /// </summary>
    public string Cname
    {
        get
        {
            return cname;
        }

        set
        {
            cname = value;
        }
    }

    public string Buildversion
    {
        get
        {
            return buildversion;
        }

        set
        {
            buildversion = value;
        }
    }

    /// <summary>
    /// Empty-string defaults mean an unset property reads as empty rather than null.
    /// </summary>
    private string uid = "";//包唯一标志
    private string cid= "";
    private string openid = "";//openid
    /// <summary>
    /// Timestamps, durations and progress are kept as plain strings; nothing here parses or checks
    /// their format.
    /// </summary>
    private string activateTime = "";
    private string lastUseTime = "";
    private string usedTime = "";
    
    private string useProgress = "";
    private string other = "";
    private string url = "";
    private string cname = "";







    /// <summary>
    /// Backs Has and starts false; no other code in this class reads it.
    /// </summary>
    private bool has = false;


    /// <summary>
    /// 作者专用 ----客户端没这个属性
    /// </summary>
    public bool Has
    {
        get
        {
            return has;
        }

        set
        {
            has = value;
        }
    }
    /// <summary>
    /// Buildversion starts as the text 未知 rather than empty, so an unset version reads as that
    /// word.
    /// </summary>
    private string buildversion = "未知";

}
