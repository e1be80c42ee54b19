/*
 * The app's database (SimpleSQL): the users, the sub-apps the user has and the installed packet
 * configs, one table each, keyed by unionid, appid and packetid. Saving a row updates it or adds it;
 * saving a user makes it the only last user. mergeDB moves the rows of the previous version's
 * database (olddbManager) into the current one, keeping the current one's rows where both have a key.
 */
using System.Collections.Generic;
using System.Linq;
using ObdaZa;
using SimpleSQL;

public static class DBHelper
{
    static readonly string[] UserColumns = { "unionid", "username", "headimgurl", "type", "lastuser", "lasttime", "refreshtoken", "openid", "sex", "province", "city", "country" };
    static readonly string[] AppColumns = { "appid", "name", "type", "tag", "dlurl", "money", "intruduction", "isBuy", "isCollected", "listid", "version", "sizeinfo" };
    static readonly string[] PacketColumns = { "packetid", "packetname", "scenetemplate", "packeticonpath", "minver", "maxver", "issupportar", "url", "tag" };

    static SimpleSQLManager current;

    /// <summary>The current database; its tables are made when it is set.</summary>
    public static SimpleSQLManager dbManager
    {
        get { return current; }
        set
        {
            current = value;
            CreateTables(value);
        }
    }

    /// <summary>The previous version's database, merged once into the current one.</summary>
    public static SimpleSQLManager olddbManager;

    static void CreateTables(SimpleSQLManager db)
    {
        db.Execute("CREATE TABLE IF NOT EXISTS userinfo (unionid TEXT PRIMARY KEY, username TEXT, headimgurl TEXT, type INTEGER, lastuser INTEGER, lasttime TEXT, refreshtoken TEXT, openid TEXT, sex INTEGER, province TEXT, city TEXT, country TEXT)");
        db.Execute("CREATE TABLE IF NOT EXISTS subapp (appid TEXT PRIMARY KEY, name TEXT, type INTEGER, tag TEXT, dlurl TEXT, money INTEGER, intruduction TEXT, isBuy INTEGER, isCollected INTEGER, listid INTEGER, version TEXT, sizeinfo TEXT, progress REAL)");
        db.Execute("CREATE TABLE IF NOT EXISTS packetconfig (packetid TEXT PRIMARY KEY, packetname TEXT, scenetemplate TEXT, packeticonpath TEXT, minver INTEGER, maxver INTEGER, issupportar INTEGER, url TEXT, tag TEXT)");
    }

    static object[] UserValues(UserInfoBean u)
    {
        return new object[] { u.unionid, u.username, u.headimgurl, u.type, u.lastuser, u.lasttime, u.refreshtoken, u.Openid, u.Sex, u.Province, u.City, u.Country };
    }

    static object[] AppValues(SubAppBean a)
    {
        return new object[] { a.appid, a.name, a.type, a.tag, a.dlurl, a.money, a.intruduction, a.isBuy, a.isCollected, a.listid, a.version, a.sizeinfo };
    }

    static object[] PacketValues(PacketResConfig p)
    {
        return new object[] { p.packetid, p.packetname, p.scenetemplate, p.packeticonpath, p.minver, p.maxver, p.issupportar, p.url, p.tag };
    }

    // Updates the row whose key (the first column) matches, or adds it.
    static void Save(SimpleSQLManager db, string table, string[] columns, object[] values)
    {
        string set = string.Join(", ", columns.Skip(1).Select(c => c + " = ?").ToArray());
        object[] args = values.Skip(1).Concat(new[] { values[0] }).ToArray();
        if (db.Execute("UPDATE " + table + " SET " + set + " WHERE " + columns[0] + " = ?", args) == 0)
        {
            Insert(db, "INSERT", table, columns, values);
        }
    }

    static void Insert(SimpleSQLManager db, string verb, string table, string[] columns, object[] values)
    {
        string marks = string.Join(", ", columns.Select(c => "?").ToArray());
        db.Execute(verb + " INTO " + table + " (" + string.Join(", ", columns) + ") VALUES (" + marks + ")", values);
    }

    public static void mergeDB()
    {
        CreateTables(olddbManager);
        foreach (var user in olddbManager.Query<UserInfoBean>("SELECT * FROM userinfo"))
        {
            Insert(dbManager, "INSERT OR IGNORE", "userinfo", UserColumns, UserValues(user));
        }
        foreach (var app in olddbManager.Query<SubAppBean>("SELECT * FROM subapp"))
        {
            Insert(dbManager, "INSERT OR IGNORE", "subapp", AppColumns, AppValues(app));
        }
        foreach (var config in olddbManager.Query<PacketResConfig>("SELECT * FROM packetconfig"))
        {
            Insert(dbManager, "INSERT OR IGNORE", "packetconfig", PacketColumns, PacketValues(config));
        }
        olddbManager.Execute("DELETE FROM userinfo");
        olddbManager.Execute("DELETE FROM subapp");
        olddbManager.Execute("DELETE FROM packetconfig");
    }

    /// <summary>The last user of a type (0 admin, 1 guest, 2 WeChat), or null.</summary>
    public static UserInfoBean GetLastUser(int type = 0)
    {
        return dbManager.Query<UserInfoBean>("SELECT * FROM userinfo WHERE type = ? AND lastuser = 1", type).FirstOrDefault();
    }

    /// <summary>Saves the user; a user saved as the last user is the only one.</summary>
    public static void CreateUserinfo(UserInfoBean user)
    {
        if (user.lastuser == 1)
        {
            dbManager.Execute("UPDATE userinfo SET lastuser = 0 WHERE unionid <> ?", user.unionid);
        }
        Save(dbManager, "userinfo", UserColumns, UserValues(user));
    }

    public static Dictionary<string, SubAppBean> GetAppsDic()
    {
        return dbManager.Query<SubAppBean>("SELECT * FROM subapp").ToDictionary(a => a.appid);
    }

    public static SubAppBean GetSingleAppByAppID(string appid)
    {
        return dbManager.Query<SubAppBean>("SELECT * FROM subapp WHERE appid = ?", appid).FirstOrDefault();
    }

    public static void CreateApp(SubAppBean app)
    {
        Save(dbManager, "subapp", AppColumns, AppValues(app));
    }

    public static void DelApp(string appid)
    {
        dbManager.Execute("DELETE FROM subapp WHERE appid = ?", appid);
    }

    /// <summary>Keeps the download progress of the sub-app whose download order this is.</summary>
    public static void UpdateOrderProgress(string appid, float progress)
    {
        dbManager.Execute("UPDATE subapp SET progress = ? WHERE appid = ?", progress, appid);
    }

    public static Dictionary<string, PacketResConfig> GetPacketsDic()
    {
        return dbManager.Query<PacketResConfig>("SELECT * FROM packetconfig").ToDictionary(p => p.packetid);
    }

    public static void InsertOrReplacePacketConfigInfo(PacketResConfig config)
    {
        Save(dbManager, "packetconfig", PacketColumns, PacketValues(config));
    }

    public static void DelPacketConfig(string packetid)
    {
        dbManager.Execute("DELETE FROM packetconfig WHERE packetid = ?", packetid);
    }
}
