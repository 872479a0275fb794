/// <summary>
/// Fills one skill's widgets from a SkillData through the UiUtility.Skill helpers. Initialize keeps
/// the previous data so the icon helper can skip reloading an unchanged icon, and it shows
/// ExistOnlyObjects only when the skill exists. When AddPowerLabelFkag is set, it blanks the power
/// text label because the value label then carries the effect text itself. InitializeLevelAndExp
/// can be called alone to refresh the level, experience text and gauge without touching the other
/// widgets.
/// </summary>
public class SkillInfoDrawer : UnityEngine.MonoBehaviour
{
	public UITexture Icon;
	public UILabel NameLabel;
	public UILabel RarityLabel;
	public UILabel LevelLabel;
	const string levelFormat = "{0}/{1}";
	public UILabel ExpLabel;
	const string expFormat = "{0}/{1}";
	public AbstractGauge ExpGauge;
	public UILabel PowerTextLabel;
	public UILabel PowerValueLabel;
	public UILabel CostLabel;
	public UISprite ReachIcon;
	public UISprite RangeIcon;

	public UnityEngine.GameObject[] ExistOnlyObjects;

	public bool AddPowerLabelFkag;
	public bool AddLevelLabelFlag;
	public bool AddCpLabelFlag;

	private SkillData data;
	public SkillData Data { get { return data; } }

	public void Initialize(SkillData data, bool isEventBattle = false)
	{
		var prevData = this.data;
		this.data = data;
		foreach( var obj in ExistOnlyObjects )
		{
			if( obj != null ) obj.SetActive(this.data.IsExist);
		}
		UiUtility.Skill.Icon(this, Icon, this.data, prevData, isEventBattle);
		UiUtility.Skill.NameLabel(NameLabel, this.data);
		UiUtility.Skill.RarityLabel(RarityLabel, this.data);
		if( !AddPowerLabelFkag ) UiUtility.Skill.PowerTextLabel(PowerTextLabel, this.data);
		else if( PowerTextLabel != null ) PowerTextLabel.text = string.Empty;
		UiUtility.Skill.PowerValueLabel(PowerValueLabel, this.data, AddPowerLabelFkag);
		UiUtility.Skill.CostLabel(CostLabel, this.data, AddCpLabelFlag);
		UiUtility.Skill.ReachIcon(ReachIcon, this.data);
		UiUtility.Skill.RangeIcon(RangeIcon, this.data);
		InitializeLevelAndExp(data);
	}

	public void InitializeLevelAndExp(SkillData data)
	{
		this.data = data;
		UiUtility.Skill.LevelLabel(LevelLabel, data, AddLevelLabelFlag, levelFormat);
		UiUtility.Skill.ExpLabel(ExpLabel, data, expFormat);
		UiUtility.Skill.ExpGauge(ExpGauge, data);
	}
}
