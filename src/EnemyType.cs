/// <summary>
/// Kind of monster, which picks its death sound.
/// </summary>
public enum EnemyType
{
	Beast,
	Plant,
	Robot,
	Deamon,
}
