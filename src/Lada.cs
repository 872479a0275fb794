/*
 * Lada animal: spawned from a base prefab, it walks on each area update and supports brushing,
 * milking and eating from feed zones, with LadaData deciding each outcome.
 */
using UnityEngine;

public class Lada : Animal {
	public static Lada Create(LadaData data, Vector3 position, InitializedDelegate initializedDelegate = null)
	{
		GameObject obj = ResourceLoad.CharacterBase(data.BaseName);
		if (obj != null)
		{
			obj.transform.position = position;
			Lada retVal = obj.GetComponent<Lada>();
			if (retVal == null)
			{
				retVal = obj.AddComponent<Lada>();
			}
			retVal.Initialize(data, initializedDelegate);
			return retVal;
		}
		return null;
	}
	
	#region "Data Accessor"
	public LadaData LadaData { get { return data.GetLada; } }
	#endregion

	#region "Virtual methods for the sub class"
	protected override void procAreaState()
	{
		base.procAreaState();
		procWalk();
	}
	#endregion
	#region Brushing sequence
	/// <summary>
	/// Walking stops only when LadaData accepts the brushing.
	/// </summary>
	public bool Brushing(HumanData humanData)
	{
		if (this.LadaData.Brushing(humanData))
		{
			StopWalk();
			return true;
		}
		return false;
	}
	#endregion
	#region Milking sequence
	/// <summary>
	/// Walking stops even when milking yields no item.
	/// </summary>
	public ItemData	Milking(HumanData humanData)
	{
		StopWalk();
		return this.LadaData.Milking(humanData);
	}
	#endregion
	/// <summary>
	/// Unlike Imu's drop items, the feed zone object is kept after eating; it only leaves the stay
	/// list and has its Info cleared.
	/// </summary>
	protected override void EatItem()
	{
		Zone feedStar = GetStayZone(WorldData.Tag.Feed);
		if (feedStar != null)
		{
			LadaData lada = data.GetLada;
			GamePoint gPoint = new GamePoint(Data.NowArea, feedStar.transform.position, feedStar.transform.eulerAngles);
			if (WorldData.DropData.Eat(lada, gPoint))
			{
				RemoveStayZone(feedStar);
				feedStar.Info = null;
			}
		}
	}
}
