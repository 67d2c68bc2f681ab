/*
 * One integer constant, a compile-time const inlined wherever it is used.
 */
namespace Constants{
	public class SchoolCampus
	{
		public const int ScenarioNameFontSize = 36;	//メニューオブジェクトのシナリオ名の文字の大きさ
	}
}
