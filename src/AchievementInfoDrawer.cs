/*
 * Fills an icon and two labels for one achievement kind. Completed kinds get their own icon, title
 * and finish message; kinds not yet completed get the blank medal, a not-complete title and the
 * plain description. The icon texture loads asynchronously and appears only when the load callback
 * receives an asset.
 */
using UnityEngine;

public class AchievementInfoDrawer : MonoBehaviour {

    public UITexture Icon;
    public UILabel TitleLabel;
    public UILabel DescriptionLabel;
    const string blankIconName = "medal_blank";

    public void Initialize(AchievementData.Kind kind)
    {
        bool isCompleted = WorldData.Achievement.IsCompleted(kind);

        if (Icon != null)
        {
            // Kind None leaves iconName null, which keeps the icon hidden below. Uncompleted kinds
            // share blankIconName.
            string iconName = null;
            if (kind != AchievementData.Kind.None)
            {
                if (isCompleted)
                {
                    iconName = WorldData.Achievement.GetIconName(kind);
                }
                else
                {
                    iconName = blankIconName;
                }
            }

            if (iconName != null)
            {
                // The icon is hidden and cleared before the load starts, so a texture from an
                // earlier kind is not shown while the new one loads. A null asset in the callback
                // leaves it hidden.
                Icon.enabled = false;
                Icon.mainTexture = null;
                GameSystem.Instance.AssetBundleManager.LoadEtcTexture(iconName, loadTextureFinished);
            }
            else
            {
                Icon.enabled = false;
                Icon.mainTexture = null;
            }
        }

        if (TitleLabel != null)
        {
            if (isCompleted)
            {
                TitleLabel.text = WorldData.Achievement.GetTitle(kind);
            }
            else
            {
                TitleLabel.text = SystemText.AchievementNotComplete.GetText();
            }
        }
    
        if (DescriptionLabel != null)
        {
            string text;
            if (isCompleted)
            {
                text = WorldData.Achievement.GetFinishMessage(kind);
            }
            else
            {
                text = WorldData.Achievement.GetDescription(kind);
            }
            // The chosen text is passed through GetKinsokuText together with the label it will be
            // placed in.
            DescriptionLabel.text = AbstractWidget.GetKinsokuText(DescriptionLabel, text);
        }
    }

    private void loadTextureFinished(UnityEngine.Object mainAsset)
    {
        if (mainAsset != null)
        {
            Texture tex = mainAsset as Texture;
            Icon.enabled = true;
            Icon.mainTexture = tex;
        }
    }

}
