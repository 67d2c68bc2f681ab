/// <summary>
/// スクロール表示のウィンドウ(利用規約などのパネル)に付ける印
/// </summary>
public interface IScrollWindow
{
}
