using UnityEngine;

/// <summary>
/// デフォルトフォントサイズ（fontSize=12）、1280*720の画面に対して
/// fontScale = 1が作成した1ユニット辺りのフォントである。
/// fontScale = 2で1ユニット辺りのフォント2*2倍となる。
/// よって字の連携が悪くなる可能性がある。
/// 
/// <!--指定する-->
/// <param name="fontScale">一文字の大サイズ</param>
/// </summary>
[ExecuteInEditMode]
public class FontScalable : MonoBehaviour
{

    //fontScaleの最大値、最小値
    [Range(1, 6)]
    //１文字のサイズ
    public float fontScale = 1;

    TextMesh tetxMesh;

    // Use this for initialization
    void Start()
    {
        // Runs in edit mode too, and Update reads tetxMesh every frame, so a TextMesh must be on
        // this object. Scale is fontScale × 12.8 / fontSize: fontScale 2 with size 12 gives about
        // 2.13.
        tetxMesh = GetComponent<TextMesh>();
    }

    // Update is called once per frame
    void Update()
    {
        //拡大度
        Vector3 temp_fontScale = new Vector3(1, 1, 1) * fontScale;
        //fosntの大きさ（ unity-editorの大きさ（自分の所では12、改造していない限り、基本12のはず）で記入
        int temp_fontSize = tetxMesh.fontSize/*自分のフォントのメッシュの大きさを入力*/.Equals(0) ? 12 : tetxMesh.fontSize;
        //縮小率　<!--自分のスクリーンの幅をTexScalableの幅を割り算=>　（自分のスクリーンのサイズによって値が若干違うことがある）-->
        float temp_screen = 12.8f / temp_fontSize;
        //文字のサイズ
        transform.localScale = temp_fontScale * temp_screen;
    }
}
