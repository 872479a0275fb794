/*
 * Holds the alliance list and replaces it whole when a list is saved. Accept, refuse and remove
 * commands are sent through UserAllianceRequest, and the local list is updated at once rather than
 * waiting for a reply. The Allow and Request views are filtered copies, rebuilt on every read, so
 * changing them does not touch the stored list.
 */
using System.Collections.Generic;

/// <summary>
/// 同盟の一覧（alliance.php から読み、承認・拒否・解消を送る）
/// </summary>
public class AllianceManager
{
	private List<AllianceData> alliances = new List<AllianceData>();

	public List<AllianceData> Alliances { get { return alliances; } }

	/// <summary>同盟中の相手</summary>
	public List<AllianceData> ListAllow { get { return alliances.FindAll(a => a.Level == AllianceData.IndexLevel.Allow); } }

	/// <summary>返事待ちの申し込み</summary>
	public List<AllianceData> ListRequest { get { return alliances.FindAll(a => a.Level == AllianceData.IndexLevel.Request); } }

	/// <summary>サーバーから読んだ一覧</summary>
	public void SaveAlliance(List<AllianceData> list)
	{
		// A null list becomes an empty one, so FindAll and the properties never see null. The
		// passed list itself is stored, so the caller still shares it.
		alliances = (list != null) ? list : new List<AllianceData>();
	}

	/// <summary>
	/// Only constructs a request bound to this manager; the list is left unchanged here.
	/// </summary>
	public void RequestList() { new UserAllianceRequest(this); }
	public void Allow(AllianceData ali) { send(ali, UserAllianceRequest.Command.Allow, AllianceData.IndexLevel.Allow); }
	public void Deny(AllianceData ali) { send(ali, UserAllianceRequest.Command.Deny, AllianceData.IndexLevel.Deny); }

	public void Delete(AllianceData ali)
	{
		// Removal is by reference. An entry that is not in the list is still sent, but the list
		// stays as it is.
		new UserAllianceRequest(this, ali, UserAllianceRequest.Command.Delete);
		alliances.Remove(ali);
	}

	private void send(AllianceData ali, UserAllianceRequest.Command cmd, AllianceData.IndexLevel level)
	{
		new UserAllianceRequest(this, ali, cmd);
		// Looked up by reference. An entry not in the list gives -1, so the command is sent but
		// nothing changes locally.
		int i = alliances.IndexOf(ali);
		if (i >= 0) {
			alliances[i] = new AllianceData(ali.UserId, ali.AllianceId, level, ali.UserName);
		}
	}
}
