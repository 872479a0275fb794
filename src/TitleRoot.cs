/*
 * Scene root for the title screen: initialize sets the current area name and adds the TitlePanel,
 * which sets itself up, before running the base setup. Every frame, Update requests the title BGM
 * and processes the now-loading display.
 */
using UnityEngine;

public class TitleRoot : AbstractRoot {
  protected override void initialize() {
    WorldData.InitCurrentAreaName();
    AddTitlePanel();
    base.initialize();
  }

  private void Update() {
    GameSystem.Instance.AudioManager.PlayBGM("bgm_fanfare");
    procNowLoading();
  }

  /// <summary>
  /// シーンの名前を取得する
  /// </summary>
  public string SceneName {
    get {
      return WorldData.LoadCurrentAreaName.ToString();
    }
  }

  /// <summary>
  /// タイトルパネルを追加する
  /// </summary>
  /// <returns>タイトルパネル</returns>
  public GameObject AddTitlePanel() {
    // If the panel object or its TitlePanel component is missing, null is returned and Initialize
    // is not called.
    GameObject panelObject = AddPanel("TitlePanel", true);
    if (panelObject != null) {
      TitlePanel panel = panelObject.GetComponent<TitlePanel>();
      if (panel != null) {
        panel.Initialize();
        return panelObject;
      }
    }
    return null;
  }
}
