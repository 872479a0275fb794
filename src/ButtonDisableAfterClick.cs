/// <summary>
/// Disables this object's UIButton once clicked, so it takes only one click.
/// </summary>
public class ButtonDisableAfterClick : AbstractWidget
{
	public void OnClick()
	{
		UIButton component = base.gameObject.GetComponent<UIButton>();
		if (component != null)
		{
			component.isEnabled = false;
		}
	}
}
