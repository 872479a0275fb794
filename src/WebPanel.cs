/*
 * Shows a web page's URL in a panel and pauses the world's animals while it is open, unless the
 * world was already paused.
 */
using UnityEngine;

/// <summary>
/// ウェブページのパネル. 表示するページの URL を示す.
/// </summary>
public class WebPanel : AbstractPanel
{
	public UILabel UrlLabel;

	private string url;
	private bool isPauseStart;

	public string Url
	{
		get { return url; }
	}

	public void Initialize(string url, CloseDelegate closeDelegate = null)
	{
		initialize();
		this.url = url;
		this.closeDelegate = closeDelegate;

		if (UrlLabel != null)
		{
			UrlLabel.text = url;
		}

		// isPauseStart records that this panel made the pause, so Close resumes only a pause it
		// started, and only once.
		if (!WorldData.IsPauseWorld)
		{
			WorldData.PauseAllAnimals(WorldData.PauseMode.Web);
			isPauseStart = true;
		}
	}

	public override void Close()
	{
		if (isPauseStart)
		{
			isPauseStart = false;
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Web);
		}
		base.Close();
	}
}
