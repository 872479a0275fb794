/// <summary>
/// パネルから初期化される一覧表示
/// </summary>
public interface IViewModel
{
	void Initialize(IModel panel);
}
