/*
 * Creates a Dragon from DragonData by loading a character base object, positioning it, reusing or
 * adding its Dragon component and initializing it; each area-state update also runs walking.
 */
using UnityEngine;

public class Dragon : Animal
{
	public static Dragon Create( DragonData data, Vector3 position, Animal.InitializedDelegate initializedDelegate = null)
	{
		GameObject basePrefab = ResourceLoad.CharacterBase(data.BaseName);
		if (basePrefab != null) {
			basePrefab.transform.position = position;
			Dragon dragon = basePrefab.GetComponent<Dragon>();
			// Reusing an existing component keeps a second Dragon from being added to the same
			// object.
			if (dragon == null) {
				dragon = basePrefab.AddComponent<Dragon>();
			}
			dragon.Initialize( data, initializedDelegate);
			return dragon;
		}
		return null;
	}

	public DragonData DragonData
	{
		get { return this.data.GetDragon; }
	}

	protected override void procAreaState()
	{
		base.procAreaState();

		this.procWalk();
	}
}
