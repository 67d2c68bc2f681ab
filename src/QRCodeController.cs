using System;
using UnityEngine;

/// <summary>
/// 同期の受信側で動画が終わった時に、シナリオのリンクのQRコードをパネルに表示する。
/// It is made under the main camera by VideoManager.CreateQRCodeController, so the panel follows
/// the head.
/// </summary>
public class QRCodeController : MonoBehaviour
{
    /// <summary>
    /// QRコードの画像の大きさ(px)
    /// </summary>
    private const int QRCodeSize = 256;

    [SerializeField]
    private GameObject m_Panel;
    // QRコードを貼る板
    [SerializeField]
    private MeshRenderer m_QRCodeRenderer;
    [SerializeField]
    private TextMesh m_TitleText;
    [SerializeField]
    private TextMesh m_DescriptionText;

    private PQRCodeManager m_QRCodeManager;
    private Texture2D m_QRCodeTexture;
    private Action m_CloseCallback;

    /// <summary>
    /// QRコードを表示しているか
    /// </summary>
    public bool IsOpenQRCode { get; private set; }

    /// <summary>
    /// 生成直後には呼ばず、生成した側から呼ぶ。パネルは閉じた状態で始まる
    /// </summary>
    public void Initialize()
    {
        m_QRCodeManager = new PQRCodeManager();
        m_QRCodeTexture = new Texture2D(QRCodeSize, QRCodeSize, TextureFormat.ARGB32, false);

        m_TitleText.text = Constants.LanguageTextConstants.QrCodeTitleText;
        m_DescriptionText.text = Constants.LanguageTextConstants.QrCodeDescriptionText;

        IsOpenQRCode = false;
        m_Panel.SetActive(false);
    }

    /// <summary>
    /// シナリオのリンク(シェアURL)があればQRコードを出せる
    /// </summary>
    public bool ExistQRCodeUUID(string scenarioId)
    {
        ScenarioData scenario = MainPlayer.Instance.ScenarioList.Find(item => item.scenario_id == scenarioId);
        return scenario != null && !string.IsNullOrEmpty(scenario.scenario_share_url);
    }

    /// <summary>
    /// シナリオのリンクからQRコードを作って表示する。closeCallbackは閉じた時に一度だけ呼ぶ
    /// </summary>
    public void CreateQRCode(Action closeCallback, ScenarioData scenario)
    {
        m_CloseCallback = closeCallback;

        m_QRCodeManager.create(scenario.scenario_share_url, m_QRCodeTexture);
        m_QRCodeRenderer.material.mainTexture = m_QRCodeTexture;

        m_Panel.SetActive(true);
        IsOpenQRCode = true;
        MenuContext.Instance.netWorkUpdater.OnQrCodeOpen();
    }

    /// <summary>
    /// 閉じた時のコールバックを外す(閉じても何もしない)
    /// </summary>
    public void RemoveCloseCallback()
    {
        m_CloseCallback = null;
    }

    /// <summary>
    /// Closing a panel that is not open does nothing, since the close request can come more than
    /// once.
    /// </summary>
    public void CloseQRCode()
    {
        if (!IsOpenQRCode)
        {
            return;
        }

        m_Panel.SetActive(false);
        IsOpenQRCode = false;
        MenuContext.Instance.netWorkUpdater.OnQrCodeClose();

        if (m_CloseCallback != null)
        {
            Action callback = m_CloseCallback;
            m_CloseCallback = null;
            callback();
        }
    }
}
