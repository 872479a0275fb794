/*
 * Shows a chain of guide pages, each with an optional image and a character with a message drawn
 * by GuideView. Initialize pauses animals unless WorldData.IsGuideView is set, then changeGuide
 * shows the first record. Each screen tap moves to NextId until an id of 0 or a missing record
 * closes the panel. updateNowLoading runs again after every image or character load and keeps a
 * loading panel up until both are ready.
 */
using System;

public class GuidePanel : AbstractPanel
{
	public UITexture Image;
	[UnityEngine.SerializeField]
	GuideView guideView;
	public UIPanel LoadingImagePanel;

	/// <summary>
	/// True when the current page needs no image; otherwise true only once the image is active and
	/// has a texture.
	/// </summary>
	bool isLoadedImage { get
	{
		if (currentGuide != null && !string.IsNullOrEmpty(currentGuide.Image))
		{
			return Image != null && Image.gameObject.activeSelf && Image.mainTexture != null; 
		}
		return true;
	} }

	void Start()
	{
		FadeIn(null, 0.5f);
	}

	bool isGuidePauseStart;

	public void Initialize(uint guideId, CloseDelegate closeDelegate = null)
	{
		this.closeDelegate = closeDelegate;
		base.initialize();
		// The panel remembers whether it started the pause, so Close resumes animals only when
		// this panel paused them.
		if (!WorldData.IsGuideView)
		{
			WorldData.PauseAllAnimals(WorldData.PauseMode.Guide);
			isGuidePauseStart = true;
		}
		changeGuide(guideId);
	}

	protected override void addMaskCollider()
	{
		addMaskCollider(UnityUtility.MakeColor(255, 255, 255, 85), ScreenButtonClick);
	}

	public override void Close()
	{
		if (isGuidePauseStart)
		{
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Guide);
		}
		GameSystem.Instance.ScheduleManager.PrintDelayPanel();
		base.Close();
	}

	MasterGuide currentGuide;

	bool changeGuide(uint guideId)
	{
		// An id of 0 or an unknown record returns false, which ScreenButtonClick treats as the end
		// of the chain.
		MasterGuide charaRecord = (guideId != 0) ? Master.GetGuideRecord(guideId) : null;
		if (charaRecord != null)
		{
			if (Image != null)
			{
				var imageName = charaRecord.Image;
				if (!string.IsNullOrEmpty(imageName))
				{
					var imageNameBefore = currentGuide != null ? currentGuide.Image : null;
					// The image is cleared and reloaded only when its name differs from the
					// previous page's, so pages that share an image keep it on screen.
					if (imageNameBefore == null || !imageName.Equals(imageNameBefore))
					{
						Image.mainTexture = null;
						Image.alpha = 0;
						GameSystem.Instance.AssetBundleManager.LoadGuideTexture(imageName, loadGuideTextureFinished);
					}
					Image.gameObject.SetActive(true);
				}
				else
				{
					Image.gameObject.SetActive(false);
				}
			}

			currentGuide = charaRecord;

			guideView.ChangeData(charaRecord.Character, charaRecord.Message, updateNowLoading);

			// This also runs right away, so the loading panel shows while either load is still
			// pending.
			updateNowLoading();

			return true;
		}
		return false;
	}

	void loadGuideTextureFinished(UnityEngine.Object mainAsset)
	{
		if (mainAsset != null)
		{
			var tex = mainAsset as UnityEngine.Texture;
			Image.mainTexture = tex;
			Image.alpha = 1;
		}
		updateNowLoading();
	}

	void updateNowLoading()
	{
		if (LoadingImagePanel != null) LoadingImagePanel.gameObject.SetActive(!isLoadedImage);
		if (!isLoadedImage || !guideView.isLoadedCurrentCharacter())
		{
			// The loading panel is placed over whatever is still loading: the character object
			// first, otherwise the image.
			UnityEngine.GameObject b = !guideView.isLoadedCurrentCharacter() ? guideView != null ? guideView.GetCharacterObject() : null : Image.gameObject;
			var pos = b != null ? b.transform.localPosition : UnityEngine.Vector3.zero;
			addNowLoadingPanel(UnityUtility.MakeColor(0, 0, 0, 1), pos);
		}
		else
		{
			removeNowLoadingPanel();
		}
	}

	public void ScreenButtonClick()
	{
		if (isEnableButtons)
		{
			if (!changeGuide(currentGuide.NextId))
			{
				Close();
			}
			playSE("se_ok");
		}
	}

	protected override bool isEnableButtons { get { return IsFade ? false : base.isEnableButtons; } }

}
