/*
 * Fills an event summary widget from a MasterLimitedEvent: banner, start and end dates, and
 * description text. Tapping the banner opens the event's web page. The banner stays invisible
 * until the asynchronous texture load delivers an asset, and a null event blanks every label and
 * the banner.
 */
using UnityEngine;

/// <summary>
/// 開催概要表示
/// </summary>
public class LimitedEventInfoDrawer : AbstractWidget
{
	public UITexture Banner;
	public UILabel BeginDateLabel;
	public UILabel EndDateLabel;
	public UILabel DescriptionLabel;

	private MasterLimitedEvent limitedEvent;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( MasterLimitedEvent limitedEvent )
	{
		this.limitedEvent = limitedEvent;

		if( Banner != null )
		{
			if( limitedEvent != null && !string.IsNullOrEmpty( limitedEvent.Banner ) )
			{
				// The banner is hidden and its old texture dropped first, so a previous banner
				// never shows while the new one loads.
				Banner.alpha = 0.0f;
				Banner.mainTexture = null;
				GameSystem.Instance.AssetBundleManager.LoadEtcTexture( limitedEvent.Banner, loadTextureFinished );
			}
			else
			{
				Banner.alpha = 0.0f;
				Banner.mainTexture = null;
			}
		}
		if( BeginDateLabel != null )
		{
			if( limitedEvent != null )
			{
				// While the event is in its holding period, the start label shows a fixed text
				// instead of a date.
				if( limitedEvent.IsHoldingPeriod )
				{
					BeginDateLabel.text = SystemText.LimitedEventHoldingPeriod.GetText();
				}
				else
				{
					string beginDateTime = limitedEvent.BegDate;
					// Both dates are stored as strings and reformatted through
					// ChangeFormatDateStringJST2EST before display.
					BeginDateLabel.text = GameSystem.ChangeFormatDateStringJST2EST( beginDateTime );
				}
			}
			else
			{
				BeginDateLabel.text = null;
			}
		}
		if( EndDateLabel != null )
		{
			if( limitedEvent != null )
			{
				string endDateTime = limitedEvent.PeriodDate;
				EndDateLabel.text = GameSystem.ChangeFormatDateStringJST2EST( endDateTime );
			}
			else
			{
				EndDateLabel.text = null;
			}
		}
		if( DescriptionLabel != null )
		{
			if( limitedEvent != null )
			{
				// The description is passed through GetKinsokuText with its label, so line breaks
				// fit that label.
				DescriptionLabel.text = GetKinsokuText( DescriptionLabel, limitedEvent.Description );
			}
			else
			{
				DescriptionLabel.text = null;
			}
		}
	}
	/// <summary>
	/// バナーテクスチャ読み込み完了
	/// </summary>
	private void loadTextureFinished( UnityEngine.Object mainAsset )
	{
		// A null asset leaves the banner at alpha 0, so a failed load simply shows nothing.
		if( mainAsset != null )
		{
			Texture texture = mainAsset as Texture;
			Banner.alpha = 1.0f;
			Banner.mainTexture = texture;
		}
	}

	/// <summary>
	/// バナーボタン押下
	/// </summary>
	public void BannerButtonClick()
	{
		if( limitedEvent != null )
		{
			string url = limitedEvent.Url;
			if ( !string.IsNullOrEmpty( url ) )
			{
				// The event's Url is a path joined onto the Regal URL header. An empty Url makes
				// the banner tap do nothing, not even play a sound.
				url = GameSystem.Instance.GetURLHeader(GameSystem.URLType.Regal ) + url;
				Root.AddWebPanel( url );
				playSE( "se_ok" );
			}
		}
	}
}
