/*
 * Popup announcing an obtained article. Initialize pauses animals in Item mode, fills the
 * ArticleInfoDrawer and message, and spawns a particle; Start plays the get sound; Close resumes
 * the animals with the same mode and destroys the particle before closing.
 */
using UnityEngine;

[RequireComponent(typeof(ArticleInfoDrawer))]
public class ItemGetPanel : AbstractPanel
{
	protected ArticleInfoDrawer infoDrawer;
	private GameObject particle;
	public UILabel MessageLabel;

	public void Initialize(uint articleId, ArticleType articleType, int count, CloseDelegate closeDelegate = null)
	{
		base.initialize();
		WorldData.PauseAllAnimals(WorldData.PauseMode.Item);

		this.closeDelegate = closeDelegate;
		this.infoDrawer = GetComponent<ArticleInfoDrawer>();
		if(this.infoDrawer != null)
		{
			this.infoDrawer.Initialize(articleType, articleId, count);

			if(this.MessageLabel != null)
			{
				this.MessageLabel.text = string.Format(SystemText.ItemGetSingle.GetText(), this.infoDrawer.Name);
			}
		}

		// Kept so Close can destroy the particle together with the panel.
		this.particle = ResourceLoad.Particle("ItemGetParticle");
	}

	private void Start()
	{
		this.playSE("se_get");
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Item);

		if(this.particle != null)
		{
			Destroy(this.particle);
		}

		base.Close();
	}
}
