/// <summary>
/// Kind of thing a shop, reward or mail hands over; parsed from the master by name and saved as a
/// byte. Money is paid in gems, Gold in the game's coin.
/// </summary>
public enum ArticleType
{
	Item,
	Weapon,
	Skill,
	Gold,
	Money,
}
