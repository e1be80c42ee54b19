/*
 * Describes one sub-app entry: display data, price, purchase and collection flags, release
 * details, and a tag set built from type ids. The tags object is created by the tag setter, and
 * the type setter adds each new type to it, so tag must be assigned before type.
 */
using ObdaZa;
using UnityEngine;

public class SubAppBean : DataBase
{
	// The types the panel's download state compares with.
	public const ushort LOCAL = (ushort)AppBeanType.loacl;
	public const ushort ERROR = (ushort)AppBeanType.error;
	public const ushort PENDING = (ushort)AppBeanType.pendingdown;
	public const ushort DECOMPRESSING = (ushort)AppBeanType.decompress;
	private ushort _type;
	private int _listid;
	public Texture2D iconTexture;
	public string sizeinfo;
	public string[] previewImageUrls;
	public string version;
	#region release info
	public string authorname;
	public string releasedate;
	public string releasenote;
	public string releaseid = "";
	#endregion
	public ErrorTipsBean errorbean;
	private string _name = "";
	private int _money = 60;
	private string _dlurl = "";
	private string _intruduction = "暂无简介";
	private string _appid = "";

	private string _updateTag = "";

	private int _isBuy = 1;
	private int _iscollected = 1;
	public string name { get { return _name; } set { _name = value; } }
	/// <summary>
	/// Setting type also passes it to tags.AddType, so tags must already exist.
	/// </summary>
	public ushort type { get { return _type; } set { _type = value; tags.AddType(new TypeBase(_type)); } }
	public int money { get { return _money; } set { _money = value; } }
	public string dlurl { get { return _dlurl; } set { _dlurl = value; } }
	public string intruduction { get { return _intruduction; } set { _intruduction = value; } }
	public string appid { get { return _appid; } set { _appid = value; } }
	/// <summary>
	/// When no tag has been set, one is built from the download url and app id and kept; "u" and
	/// "7" give "u$7". It is not rebuilt if those values change later.
	/// </summary>
	public string updateTag { get { if (_updateTag.Equals("") || _updateTag == "") { _updateTag = _dlurl + "$" + _appid; }

			return _updateTag;
		} set { _updateTag = value; } }
	public int isBuy { get { return _isBuy; } set { _isBuy = value; } }
	public int isCollected { get { return _iscollected; } set { _iscollected = value; } }
	public int listid { get { return _listid; } set { _listid = value; } }

	/// <summary>
	/// Setting tag replaces the whole TagBase with one parsed from the string; reading tag gives
	/// tags.ToString().
	/// </summary>
	public string tag { get { return tags.ToString(); } set { tags = new TagBase(value); } }
	public TagBase tags { get; private set; }

	public SubAppBean()
	{
		TypeBase apptype = new TypeBase(1);
		TypeBase publicType = new TypeBase(304);
		// Assigning tag here creates tags from apptype's getTypeID() and typeID joined by '|', so
		// the AddType call below has an object to add to.
		tag = (ushort)apptype.getTypeID() + "|" + apptype.typeID;
		tags.AddType(publicType);
	}
}
