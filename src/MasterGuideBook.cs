/*
 * Holds one guide book master record that links a title to a guide id and to the quest and
 * achievement that finish it. It is loaded from a string-valued JSON dictionary or restored
 * through ISerializable. A missing key becomes 0 or null on both paths. The achievement is kept as
 * its name and parsed into AchievementData.Kind on each read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

// -----------------------------------
// Master data : Guide Book
// -----------------------------------
[Serializable]
public class MasterGuideBook : ISerializable
{
	private uint id;
	private uint guideId;
	private string title;
	private uint finishedQuestId;
	private string finishedAchievement;
	private string date;		//!< 作成日時

	public MasterGuideBook( Dictionary<string,object> json )
	{
		id = json.ContainsKey ("id") ? uint.Parse( (string)json [ "id" ] ) : 0;
		guideId = json.ContainsKey("guide_id") ? uint.Parse((string)json["guide_id"]) : 0;
		title = json.ContainsKey("title") ? (string)json["title"] : null;
		// An absent finished_quest_id gives 0, and FinishedQuestId reports that 0 as is; a present
		// value that is not numeric throws.
		finishedQuestId = json.ContainsKey("finished_quest_id") ? uint.Parse((string)json["finished_quest_id"]) : 0;
		finishedAchievement = json.ContainsKey("finished_achievement") ? (string)json["finished_achievement"] : null;
		date = json.ContainsKey("date") ? (string)json["date"] : null;
	}

	public MasterGuideBook( SerializationInfo info, StreamingContext context )
	{
		// The SerializationException raised for a key absent from the stream is caught per field,
		// so only that field takes its default and the others still load.
		try { id = (uint)info.GetValue( "id", typeof(uint) ); }
		catch( SerializationException ) { id = 0; }
		try { guideId = (uint)info.GetValue("guide_id", typeof(uint)); }
		catch (SerializationException) { guideId = 0; }
		try { title = (string)info.GetValue("title", typeof(string)); }
		catch (SerializationException) { title = null; }
		try { finishedQuestId = (uint)info.GetValue("finished_quest_id", typeof(uint)); }
		catch (SerializationException) { finishedQuestId = 0; }
		try { finishedAchievement = (string)info.GetValue("finished_achievement", typeof(string)); }
		catch (SerializationException) { finishedAchievement = null; }
	}

	public uint Id { get { return this.id; } }
	public uint GuideId { get { return this.guideId; } }
	public string Title { get { return this.title; } }
	public uint FinishedQuestId { get { return this.finishedQuestId; } }

	public AchievementData.Kind FinishedAchievement
	{
		// A null name returns Kind.None without calling the parser.
		get { return (finishedAchievement != null) ? EnumUtility.Parse<AchievementData.Kind>(finishedAchievement) : AchievementData.Kind.None; }
	}

	public string Date { get { return this.date; } }

	public void GetObjectData( SerializationInfo info, StreamingContext context )
	{
		info.AddValue("id", id, typeof(uint));
		info.AddValue("guide_id", guideId, typeof(uint));
		info.AddValue("title", title, typeof(string));
		info.AddValue("finished_quest_id", finishedQuestId, typeof(uint));
		info.AddValue("finished_achievement", finishedAchievement, typeof(string));
	} 
}
