/// <summary>
/// 同盟（他のプレイヤーとのつながり）一件
/// </summary>
public class AllianceData
{
	/// <summary>
	/// Stored as the level of one link. The manager's ListAllow and ListRequest filter on Allow and
	/// Request by plain equality.
	/// </summary>
	public enum IndexLevel
	{
		Unknown = 0,
		Deny = 1,		// 断った
		Allow = 2,		// 同盟中
		Request = 3,	// 申し込み中
	}

	/// <summary>
	/// Set only in the constructor and exposed read-only, so a level change means building a new
	/// AllianceData, as the manager's send does.
	/// </summary>
	private uint userId;
	private uint allianceId;
	private IndexLevel level;
	private string name;

	public AllianceData(uint userId, uint allianceId, IndexLevel level, string name)
	{
		this.userId = userId;
		this.allianceId = allianceId;
		this.level = level;
		this.name = name;
	}

	public uint UserId { get { return userId; } }
	public uint AllianceId { get { return allianceId; } }
	public IndexLevel Level { get { return level; } }
	public string UserName { get { return name; } }

	/// <summary>
	/// True only when both ids match.
	/// </summary>
	public bool TestAlliance(uint userId, uint allianceId)
	{
		return this.userId == userId && this.allianceId == allianceId;
	}
}
