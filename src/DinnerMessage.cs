/// <summary>
/// 晩ごはんの行事の台詞：$(Dinner)$ をその日の料理の名前にする（料理がなければその台詞は出さない）
/// </summary>
public class DinnerMessage
{
	private const string keyDinner = "$(Dinner)$";

	/// <summary>行事ごとに作る（料理は台詞のたびに食卓から探す）</summary>
	public DinnerMessage(EventData ev)
	{
	}

	/// <summary>
	/// Text without the key comes back unchanged. Otherwise every key is replaced by the first dish
	/// in the speaker's current area. With no speaker or no dish, null is returned so the line is
	/// dropped.
	/// </summary>
	public string Convert(HumanData man, string talk)
	{
		if (talk == null || talk.IndexOf(keyDinner) < 0) {
			return talk;
		}
		string dish = null;
		if (man != null) {
			var foods = WorldData.DropData.FindFoods(man);
			if (foods.Count > 0) {
				dish = foods[0].Item.Name;
			}
		}
		return (dish != null) ? talk.Replace(keyDinner, dish) : null;
	}
}
