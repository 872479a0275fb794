/*
 * Sends alliance commands to "alliance.php" and handles the reply according to the command given
 * at construction. The list constructor asks for all entries and passes the parsed list to the
 * AllianceManager. The other constructor sends one user and alliance pair with a command and a
 * level value. Only the List reply is processed.
 */
using System.Collections.Generic;

public class UserAllianceRequest : HttpRequest
{
	public enum Command
	{
		List,
		Deny,
		Allow,
		Delete
	}

	private Command allianceCmd;

	private AllianceManager allianceManager;

	public override string File => "alliance.php";

	public UserAllianceRequest(AllianceManager allianceMng)
		: base(makeParamList(), null, null)
	{
		allianceCmd = Command.List;
		allianceManager = allianceMng;
	}

	public UserAllianceRequest(AllianceManager allianceMng, AllianceData aliDat, Command cmd)
		: base(makeParamRead(aliDat, cmd), null, null)
	{
		allianceCmd = cmd;
		allianceManager = allianceMng;
	}

	protected static Dictionary<string, string> makeParamList()
	{
		Dictionary<string, string> dictionary = WorldData.MakeSkipParam();
		dictionary["alliance_cmd"] = Command.List.ToString();
		return dictionary;
	}

	protected static Dictionary<string, string> makeParamRead(AllianceData aliDat, Command cmd)
	{
		Dictionary<string, string> dictionary = WorldData.MakeSkipParam();
		dictionary["alliance_cmd"] = cmd.ToString();
		dictionary["alliance_usr"] = aliDat.UserId.ToString();
		dictionary["alliance_ali"] = aliDat.AllianceId.ToString();
		switch (cmd)
		{
		case Command.Allow:
			// Allow sends level 2, Deny sends 1, and any other command, including Delete, sends 3.
			dictionary["alliance_lvl"] = 2.ToString();
			break;
		case Command.Deny:
			dictionary["alliance_lvl"] = 1.ToString();
			break;
		default:
			dictionary["alliance_lvl"] = 3.ToString();
			break;
		}
		return dictionary;
	}

	protected override void success()
	{
		// The command stored by the constructor decides which handler runs before the base success
		// logic.
		switch (allianceCmd)
		{
		case Command.List:
			listSuccess();
			break;
		case Command.Deny:
			denySuccess();
			break;
		case Command.Allow:
			allowSuccess();
			break;
		case Command.Delete:
			deleteSuccess();
			break;
		}
		base.success();
	}

	protected override void error()
	{
		base.error();
	}

	private void listSuccess()
	{
		List<AllianceData> list = new List<AllianceData>();
		// Each response entry is a record whose fields are numeric strings plus a name. An entry
		// matching an earlier user and alliance pair replaces it, so the later entry wins and
		// moves to the end of the list.
		foreach (string key in Response.Keys)
		{
			Dictionary<string, object> dictionary = (Dictionary<string, object>)Response[key];
			uint userId = uint.Parse((string)dictionary["user_id"]);
			uint allianceId = uint.Parse((string)dictionary["alliance_id"]);
			AllianceData.IndexLevel level = (AllianceData.IndexLevel)int.Parse((string)dictionary["level"]);
			string name = (string)dictionary["user_name"];
			AllianceData existing = list.Find((AllianceData d) => d.TestAlliance(userId, allianceId));
			if (existing != null)
			{
				list.Remove(existing);
			}
			list.Add(new AllianceData(userId, allianceId, level, name));
		}
		allianceManager.SaveAlliance(list);
	}

	private void denySuccess()
	{
	}

	private void allowSuccess()
	{
	}

	private void deleteSuccess()
	{
	}
}
