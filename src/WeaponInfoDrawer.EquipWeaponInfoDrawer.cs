/// <summary>
/// Shows the player's current weapon, filled on Start and again on each Reflesh call.
/// </summary>
public class EquipWeaponInfoDrawer : WeaponInfoDrawer
{
	private void Start()
	{
		this.Reflesh();
	}

	public void Reflesh()
	{
		this.Initialize(WorldData.PlayerData.Weapon);
	}
}
