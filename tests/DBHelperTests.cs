// DBHelper's rules over SimpleSQL's stand-in: one last user, rows updated in place, and the merge of
// the previous version's database.
using ObdaZa;
using SimpleSQL;
using UnityEngine;
using Xunit;

public class DBHelperTests
{
	static SimpleSQLManager Database(string name)
	{
		var db = new GameObject(name).AddComponent<SimpleSQLManager>();
		db.workingName = name;
		return db;
	}

	static UserInfoBean User(string unionid, int type, string name = "")
	{
		return new UserInfoBean { unionid = unionid, type = type, lastuser = 1, username = name, lasttime = "100", refreshtoken = "r-" + unionid };
	}

	[Fact]
	public void SavingAUserMakesItTheOnlyLastUser()
	{
		TestApp.Start();
		DBHelper.dbManager = Database("users.db");

		DBHelper.CreateUserinfo(User("guest", 1));
		DBHelper.CreateUserinfo(User("wx1", 2, "Ann"));
		Assert.Null(DBHelper.GetLastUser(1));
		var last = DBHelper.GetLastUser(2);
		Assert.Equal("Ann", last.username);
		Assert.Equal("r-wx1", last.refreshtoken);
		Assert.Equal("100", last.lasttime);

		DBHelper.CreateUserinfo(User("admin", 0));
		Assert.Equal("admin", DBHelper.GetLastUser().unionid);
		Assert.Null(DBHelper.GetLastUser(2));
	}

	[Fact]
	public void SavingAgainUpdatesTheRowAndDeletingRemovesIt()
	{
		TestApp.Start();
		DBHelper.dbManager = Database("apps.db");

		var config = new PacketResConfig { packetid = "book1", url = "http://127.0.0.1/b/" };
		config.Tags.AddType(new TypeBase(306));
		DBHelper.InsertOrReplacePacketConfigInfo(config);
		config.Tags.AddType(new TypeBase(303));
		DBHelper.InsertOrReplacePacketConfigInfo(config);
		var saved = DBHelper.GetPacketsDic();
		Assert.Single(saved);
		Assert.True(saved["book1"].Tags.hasType(303));
		Assert.Equal("http://127.0.0.1/b/", saved["book1"].url);
		DBHelper.DelPacketConfig("book1");
		Assert.Empty(DBHelper.GetPacketsDic());

		var app = new SubAppBean { appid = "book1", name = "Book", type = 3 };
		DBHelper.CreateApp(app);
		DBHelper.UpdateOrderProgress("book1", 0.5f);
		app.type = 2;
		DBHelper.CreateApp(app);
		Assert.Equal((ushort)2, DBHelper.GetSingleAppByAppID("book1").type);
		Assert.Equal(0.5, DBHelper.dbManager.Query<Progress>("SELECT progress FROM subapp")[0].progress);
		DBHelper.DelApp("book1");
		Assert.Null(DBHelper.GetSingleAppByAppID("book1"));
		Assert.Empty(DBHelper.GetAppsDic());
	}

	class Progress { public double progress; }

	[Fact]
	public void MergeMovesTheOldRowsInAndKeepsTheCurrentOnes()
	{
		TestApp.Start();
		DBHelper.dbManager = Database("old.db");
		DBHelper.CreateUserinfo(User("guest", 1, "old name"));
		DBHelper.CreateApp(new SubAppBean { appid = "book1", name = "Book" });
		DBHelper.olddbManager = DBHelper.dbManager;
		DBHelper.dbManager = Database("new.db");
		DBHelper.CreateUserinfo(User("guest", 1, "new name"));

		DBHelper.mergeDB();
		Assert.Equal("new name", DBHelper.GetLastUser(1).username);
		Assert.Equal("Book", DBHelper.GetSingleAppByAppID("book1").name);

		// The old rows were moved: a row deleted since does not come back with the next merge.
		DBHelper.DelApp("book1");
		DBHelper.mergeDB();
		Assert.Null(DBHelper.GetSingleAppByAppID("book1"));
	}
}
