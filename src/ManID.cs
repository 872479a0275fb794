/*
 * Holds a human as its numeric id and resolves it through WorldData each time Data is read; a null
 * human becomes id 0. Save5792 and Load5792 write and read just that one uint.
 */
using System;

/// <summary>
/// 人物の参照（IDで保持し、実体は WorldData から引く）
/// </summary>
[Serializable]
public class ManID
{
	private uint who;

	public ManID(HumanData man)
	{
		who = (man != null) ? man.ManId : 0;
	}

	public ManID(uint manId)
	{
		who = manId;
	}

	/// <summary>人物ID</summary>
	public uint Who { get { return who; } }

	/// <summary>参照先（いなければ null）</summary>
	public HumanData Data { get { return WorldData.FindHuman(who); } }

	#region // 5792
	public void Save5792()
	{
		SaveManager.Write(who);
	}

	public static ManID Load5792()
	{
		return new ManID(SaveManager.ReadUInt());
	}
	#endregion
}
