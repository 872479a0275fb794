/// <summary>
/// 一覧表示(ビューモデル)に表示内容を渡すパネル
/// </summary>
public interface IModel
{
}
