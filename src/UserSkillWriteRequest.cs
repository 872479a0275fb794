using System.Collections.Generic;

public class UserSkillWriteRequest : WriteRequest
{
	private int retryCount;

	private Dictionary<string, object> retryArg;

	public UserSkillWriteRequest(Dictionary<string, object> json, int retry)
		: base(makeParam(User.GetName(User.Type.Skill), json))
	{
		retryArg = json;
		retryCount = retry;
	}

	/// <summary>
	/// Sends the skills marked changed; reading SkillJson clears the marks.
	/// </summary>
	public static bool SaveSkill()
	{
		Dictionary<string, object> skillJson = User.SkillJson;
		if (skillJson != null && skillJson.Count > 0)
		{
			new UserSkillWriteRequest(skillJson, 10);
			return true;
		}
		return false;
	}

	protected override void success()
	{
		retryArg = null;
		base.success();
	}

	/// <summary>
	/// Retries up to 10 sends; then the skills are marked changed again for a later save.
	/// </summary>
	protected override void error()
	{
		if (!IsMaintenance && retryArg != null && retryArg.Count > 0)
		{
			retryCount--;
			if (retryCount > 0)
			{
				new UserSkillWriteRequest(retryArg, retryCount);
				return;
			}
			User.RetrySkillSave(retryArg);
		}
		base.error();
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.ItemSaveFailed;
		setErrorMsg();
	}
}
