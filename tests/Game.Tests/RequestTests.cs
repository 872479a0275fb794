// The game's requests through HttpSystem on the engine stand-in, against the server stand-in: the title's requests
// in order, what a request does on an error reply or with no server to reach, and the event ranking's points.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using MiniJSON;
using UnityEngine;
using Xunit;

public class RequestTests {
	[Fact]
	public void TitleRequests_FillMasterFromData_AndSetGuestAccount() {
		using Session s = Session.Bare();
		var check = new MasterCheckRequest();
		s.Until(() => check.IsFinished);
		Assert.False(check.IsError, check.ErrorMessage);

		// a fresh device has no master cache: every table loads
		Master.Type[] types = (Master.Type[])Enum.GetValues(typeof(Master.Type));
		Assert.All(types, t => Assert.True(check.IsMasterLoad(t), t + " not offered"));
		List<MasterRequest> tables = types.Select(t => new MasterRequest(t)).ToList();
		s.Until(() => tables.All(r => r.IsFinished));
		Assert.All(tables, r => Assert.False(r.IsError, r.ErrorMessage));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());

		// data/master, as the build copies it beside the server stand-in
		var items = (List<object>)Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "master", "master_item.json")));
		Assert.All(items.Cast<Dictionary<string, object>>(), row => Assert.Equal(row["name"], Master.GetItemRecord(uint.Parse((string)row["item_id"]))?.Name));
		// the tables were cached: the next start reads them without asking
		Master.Initialize();
		Assert.Equal(items.Count, Master.Item.Count);

		var login = new LoginRequest(WorldData.LoadGuestAccount(), null, null);
		s.Until(() => login.IsFinished);
		Assert.False(login.IsError, login.ErrorMessage);
		ServerUser user = s.ServerUsers.All().Single();
		Assert.Equal(user["user_name"], WorldData.MyAccountName);
		Assert.Equal(user["user_pass"], WorldData.MyAccountPass);
		Assert.Equal(user["crypt_key"], GameSystem.Instance.HttpManager.CryptKeyOnServer);

		// a new account has no world on the server: recovery ends in the error callback (the title then goes to
		// character creation), and the session stays valid
		bool? recovered = null;
		var recovery = new UserWorldRecovRequest(r => recovered = true, r => recovered = false);
		s.Until(() => recovery.IsFinished);
		Assert.False(recovered);
		Assert.Equal(user.Id, GameSystem.Instance.HttpManager.UserNumberOnServer);
		Assert.Equal(s.ServerUsers.Find(user.Id)["crypt_key"], GameSystem.Instance.HttpManager.CryptKeyOnServer);
	}

	[Fact]
	public void ErrorReply_CallsErrorCallback_AndTheQueueGoesOn() {
		using Session s = Session.Bare();
		string failed = null;
		bool succeeded = false;
		var login = new LoginRequest("nobody", "wrong", r => succeeded = true, r => failed = r.ErrorMessage);
		var check = new MasterCheckRequest();
		s.Until(() => login.IsFinished && check.IsFinished);
		Assert.False(succeeded);
		Assert.Equal("login error", failed);
		Assert.Equal("login error", login.ResultCode);
		Assert.Null(WorldData.MyAccountName);
		Assert.False(check.IsError, check.ErrorMessage);
	}

	[Fact]
	public void UnreachableServer_EndsInNetworkError() {
		using Session s = Session.Bare();
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int closed = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + closed + "/sns04/");

		bool failed = false;
		var check = new MasterCheckRequest();
		var login = new LoginRequest(WorldData.LoadGuestAccount(), null, r => failed = true);
		s.Until(() => check.IsFinished && login.IsFinished);
		Assert.True(check.IsError);
		Assert.Equal(HttpRequest.ErrorNetwork, check.ResultCode);
		Assert.True(failed);
		Assert.Null(WorldData.MyAccountName);
	}

	[Fact]
	public void RankPoints_FixedThenRolledBack_AddedOnlyWhileTheServersEventRuns() {
		using Session s = Session.Bare(LimitedEventType.Job);
		var login = new LoginRequest(WorldData.LoadGuestAccount(), null, null);
		s.Until(() => login.IsFinished);
		s.LoadMasters();
		// the server's current event runs: points go in, the repayment fixes them, later ones are rolled back to the fixed point (the
		// requests go out in turn)
		Assert.True(rank(s, (ok, ng) => RankingData.PointRequest(5, ok, ng)).IsEnableAddPoint());
		RankingData.FixedPointRequest();
		Assert.Equal(8u, rank(s, (ok, ng) => RankingData.PointRequest(3, ok, ng)).GetPoint(0));
		RankingData.RollbackRequest();
		Assert.Equal(5u, rank(s, RankingData.ViewRequest).GetPoint(0));

		// the holding period over (the results'), no adding
		Session.HastenTo(Master.GetLimitedEventRecord().PeriodDate);
		RankingData refused = rank(s, (ok, ng) => RankingData.PointRequest(4, ok, ng));
		Assert.False(refused.IsEnableAddPoint());
		Assert.Equal(5u, refused.GetPoint(0));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	static RankingData rank(Session s, Func<RankingData.OkCB, RankingData.NgCB, RankingData> request) {
		bool ok = false, ng = false;
		RankingData r = request(() => ok = true, () => ng = true);
		s.Until(() => ok || ng);
		Assert.True(ok);
		return r;
	}
}
