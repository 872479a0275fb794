/*
 * Creates a Beast from BeastData by loading a character base object, positioning it, reusing or
 * adding its Beast component and initializing it; each area-state update also runs walking.
 */
using UnityEngine;

public class Beast : Animal
{
	public static Beast Create( BeastData data, Vector3 position, Animal.InitializedDelegate initializedDelegate = null)
	{
		GameObject basePrefab = ResourceLoad.CharacterBase(data.BaseName);
		// No base object for the name means no Beast, and callers receive null.
		if (basePrefab != null) {
			basePrefab.transform.position = position;
			Beast beast = basePrefab.GetComponent<Beast>();
			if (beast == null) {
				beast = basePrefab.AddComponent<Beast>();
			}
			beast.Initialize( data, initializedDelegate);
			return beast;
		}
		return null;
	}
	public BeastData BeastData
	{
		get { return this.data.GetBeast; }
	}

	protected override void procAreaState()
	{
		base.procAreaState();
		
		this.procWalk();
	}
}
