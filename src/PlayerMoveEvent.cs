/*
 * Moves the player to the touched hit position while a touch is held stationary, but only when a
 * player exists and reports that moving is allowed.
 */
using UnityEngine;

public class PlayerMoveEvent : MonoBehaviour
{
	Human player{get{return WorldData.PlayerData.HumanObject;}}
	void touchEvent(TouchData data)
	{
		if(player != null)
		{
			if(data.TouchPhase == TouchPhase.Stationary && player.IsPlayerMoveOK == true)
			{
				player.PlayerMove(data.HitPosition);
			}
		}
	}
}
