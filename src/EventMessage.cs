/// <summary>
/// 行事の台詞の変換（$(キー) をメッセージマスターで、話し手は target、聞き手はプレイヤー）
/// </summary>
public static class EventMessage
{
	public static string Convert(string msg, AnimalData target, EventData ev)
	{
		// The listener is always the world's player; the final false returns the spoken line, not
		// the face number.
		return ConvertMessage.Convert(msg, target, WorldData.PlayerData, false, false);
	}
}
