/// <summary>
/// 自動移動の行き先パネル. 一覧表示(ビューモデル)を持つ.
/// </summary>
public class AutoMovePanel : AbstractPanel, IModel
{
	public AbstractListViewModel[] ViewModels;

	public void Initialize()
	{
		// Base setup runs first. Then each assigned view model is initialized with this panel as
		// its model, and null entries are skipped.
		initialize();
		if (ViewModels != null)
		{
			foreach (AbstractListViewModel viewModel in ViewModels)
			{
				if (viewModel != null)
				{
					viewModel.Initialize(this);
				}
			}
		}
	}
}
