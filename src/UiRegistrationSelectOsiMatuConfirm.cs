/*
 * Confirmation dialog for a chosen matsu type. Init wires OK and Cancel to the base class
 * handlers, shows only the icon for the chosen type and puts that type's name into the prompt
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// オソ松さんの選択確認ダイアログ.
/// </summary>
public class UiRegistrationSelectOsiMatuConfirm : ConfirmWindowBase
{
    [SerializeField]
    [Tooltip("おそ松アイコン")]
    GameObject m_SoltazoIcon;

    [SerializeField]
    [Tooltip("から松アイコン")]
    GameObject m_KarIcon;

    [SerializeField]
    [Tooltip("チョロ松アイコン")]
    GameObject m_ChoIcon;

    [SerializeField]
    [Tooltip("いち松アイコン")]
    GameObject m_IchIcon;

    [SerializeField]
    [Tooltip("十四松アイコン")]
    GameObject m_JyuIcon;

    [SerializeField]
    [Tooltip("とど松アイコン")]
    GameObject m_TodIcon;

    [SerializeField]
    [Tooltip("Okボタン")]
    private Button m_OkBtn;

    [SerializeField]
    [Tooltip("Cancelボタン")]
    private Button m_CancelBtn;

	[SerializeField]
	[Tooltip("テキスト")]
	private Text m_DialogText;

    /// <summary>
    /// 選択確認ダイアログの初期化.
    /// </summary>
    /// <param name="matsuType">選択されたマットゥー.</param>
    public void Init(int matsuType)
    {
        // Each call adds another listener, so Init should run once per dialog.
        m_OkBtn.onClick.AddListener(OnOk);
        m_CancelBtn.onClick.AddListener(OnCancel);

        InitMatsuIcon(matsuType);

        
		// The name list is indexed at matsuType + 1 while the icons use matsuType itself; for
		// example, type 2 shows m_ChoIcon and takes the name at index 3.
		m_DialogText.text = string.Format("{0}でよろしいですか？",CommonDefaines.MATSU_NAME_LIST[matsuType + 1]);
    }

    /// <summary>
    /// マットゥーのアイコンを選択しているものだけ表示するように設定.
    /// </summary>
    /// <param name="type">Type.</param>
    private void InitMatsuIcon(int type)
    {
        // Types 0 to 5 each map to one icon; any other value hides all six.
        m_SoltazoIcon.SetActive(0 == type);
        m_KarIcon.SetActive(1 == type);
        m_ChoIcon.SetActive(2 == type);
        m_IchIcon.SetActive(3 == type);
        m_JyuIcon.SetActive(4 == type);
        m_TodIcon.SetActive(5 == type);
    }
}
