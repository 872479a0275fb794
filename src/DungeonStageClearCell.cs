/// <summary>
/// ダンジョン途中クリアの演出で一人ずつ台詞を設定するためのセル
/// </summary>
[UnityEngine.RequireComponent(typeof(HumanModelDrawer))]
public class DungeonStageClearCell : AbstractListCell
{
	public UILabel NameLabel = null;
	public UILabel MessageLabel = null;
	private PartyManager.PartyData.PartyMember partyMember = null;
	/// <summary>
	/// Face index read from the message data and kept until modelDrawerLoaded applies it once the
	/// model is ready.
	/// </summary>
	private int face;
	private DungeonStageClearPanel parentPanel;
	private HumanModelDrawer modelDrawer;

	/// <summary>
	/// DungeonController
	/// </summary>
	private DungeonController controller { get { return parentPanel.Controller; } }

	/// <summary>
	/// パーティーメンバーのモデルの描画クラス
	/// </summary>
	public HumanModelDrawer ModelDrawer { get { return this.modelDrawer; } }

	/// <summary>
	/// 初期化済みかどうか
	/// </summary>
	public bool IsInitialized { get { return this.partyMember != null; } }

	/// <summary>
	/// 初期化する
	/// </summary>
	public void Initialize(DungeonStageClearPanel parentPanel, PartyManager.PartyData.PartyMember pm)
	{
		this.parentPanel = parentPanel;
		// A null member hides the cell instead of filling it; otherwise the line comes from the
		// dungeon clear set when the controller reports IsFinish, and from the stage clear set if
		// not.
		if (pm != null) {
			this.partyMember = pm;

			//台詞を取得
			var msgData = controller.IsFinish
				? controller.GetDungeonClearMessage(pm)
				: controller.GetStageClearMessage(pm);
			if (msgData != null) {
				// face is set before the drawer is initialized, so the load callback can read it.
				face = UnityUtility.ParseInt((string)msgData["face"]);
				this.modelDrawer = GetComponent<HumanModelDrawer>();
				if (modelDrawer != null) {
					// modelDrawerLoaded is the load callback and uses modelDrawer, partyMember and
					// face set here.
					modelDrawer.Initialize(pm.GetHuman, modelDrawerLoaded);
				}
				
				if (NameLabel != null) {
					NameLabel.text = pm.GetHuman.AutoNameLong;
				}

				string msg = (string)msgData["msg"];
				if (MessageLabel != null) {
					MessageLabel.text = msg;
				}
			} else {
				// With no message, the model, name and text stay unset but the cell stays active.
				DebugUtils.LogError("StageClearMessage is not found");
			}
		} else {
			this.gameObject.SetActive (false);
		}
	}
	private void modelDrawerLoaded(AnimalModelDrawer loadedDrawer)
	{
		// Points the camera at the face and stops motion before the face parts are switched to the
		// expression in face.
		modelDrawer.SetCameraTarget (modelDrawer.ModelFaceTarget);
		modelDrawer.StopMotion ();
		TalkData.ChangeFaceParts (modelDrawer.HumanModel, partyMember.AppearanceData, partyMember.GetFacePartsType, face);
	}
}
