/*
 * Imu animal: it spawns from a base prefab, builds its model from its data's costume, accessory
 * and body colour, walks on each area update, and eats drop items from the zone it stands in,
 * sometimes leaving a new drop behind.
 */
using UnityEngine;

public class Imu : Animal {
	/// <summary>
	/// Reuses an Imu component already on the loaded object or adds one, then initializes it;
	/// returns null if the base object cannot be loaded.
	/// </summary>
	public static Imu Create(ImuData data, Vector3 position, InitializedDelegate initializedDelegate = null)
	{
		GameObject obj = ResourceLoad.CharacterBase(data.BaseName);
		if (obj != null)
		{
			obj.transform.position = position;
			Imu retVal = obj.GetComponent<Imu>();
			if (retVal == null)
			{
				retVal = obj.AddComponent<Imu>();
			}
			retVal.Initialize(data, initializedDelegate);
			return retVal;
		}
		return null;
	}
	
	#region "Data Accessor"
	ImuData imuData { get { return data.GetImu; } }
	#endregion

	#region "Override Methods of Character Model"
	protected override void createModel()
	{
		animalModel.CreateModel(imuData.ViewCostumeId, modelLoaded, imuData.Accessory, imuData.BodyColor);
	}
	#endregion
	#region "Virtual methods for the sub class"
	protected override void procAreaState()
	{
		base.procAreaState();
		procWalk();
	}
	/// <summary>
	/// After a successful eat, the drop zone leaves the stay list and is destroyed. If the data
	/// then reports IsFeces, a Poo drop is made at the current point and registered with the area.
	/// </summary>
	protected override void EatItem()
	{
		Zone zone = GetStayZone(WorldData.Tag.DropItem);
		if (zone != null)
		{
			ZoneDropItem zoneDropItem = zone.GetComponent<ZoneDropItem>();
			if (zoneDropItem != null)
			{
				ImuData imu = data.GetImu;
				if (WorldData.DropData.Eat(imu, zoneDropItem.Point))
				{
					RemoveStayZone(zone);
					GameObject.Destroy(zone.gameObject);
					if (imu.IsFeces)
					{
						imu.OnFeces();
						DropData.DropInfo dropped_drop = WorldData.DropData.Drop(imu, imu.NowPoint, 962, DropData.Kind.Poo);
						if (dropped_drop != null)
						{
							AreaController.Instance.AddDropItem(dropped_drop);
						}
					}
				}
			}
		}
	}
	#endregion

	public void ReloadAccessoryModel()
	{
		animalModel.LoadAccessoryModel(imuData.ViewCostume, imuData.Accessory);
	}
	public override void GetUp(Vector3 position)
	{
		AnimatorPlay("getup");
		base.GetUp(position);
	}
}
