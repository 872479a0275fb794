using System.Collections.Generic;

public class UserWeaponWriteRequest : WriteRequest
{
	private int retryCount;

	private Dictionary<string, object> retryArg;

	public UserWeaponWriteRequest(Dictionary<string, object> json, int retry)
		: base(makeParam(User.GetName(User.Type.Weapon), json))
	{
		retryArg = json;
		retryCount = retry;
	}

	/// <summary>
	/// Sends the weapons marked changed; reading WeaponJson clears the marks.
	/// </summary>
	public static bool SaveWeapon()
	{
		Dictionary<string, object> weaponJson = User.WeaponJson;
		if (weaponJson != null && weaponJson.Count > 0)
		{
			new UserWeaponWriteRequest(weaponJson, 10);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Weapons marked deleted leave the list once the server has them.
	/// </summary>
	protected override void success()
	{
		retryArg = null;
		User.DeleteWeapon();
		base.success();
	}

	/// <summary>
	/// Retries up to 10 sends; then the weapons are marked changed again for a later save.
	/// </summary>
	protected override void error()
	{
		if (!IsMaintenance && retryArg != null && retryArg.Count > 0)
		{
			retryCount--;
			if (retryCount > 0)
			{
				new UserWeaponWriteRequest(retryArg, retryCount);
				return;
			}
			User.RetryWeaponSave(retryArg);
		}
		base.error();
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.ItemSaveFailed;
		setErrorMsg();
	}
}
