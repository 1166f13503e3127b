/*
 * Holds inspector-assigned references to the battle screen's texts, buttons, toggle, popups,
 * parent transforms, images, animators, cards and decks, and exposes each one through a read-only
 * getter. It has no logic of its own. Every getter returns its serialized field directly, so a
 * reference that was not assigned in the scene reaches the caller as null. Callers can reach all
 * of these objects through this one component.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlaceUiBattle : MonoBehaviour
{

    /// <summary>
    /// グーの枚数テキスト
    /// </summary>
    public Text cardGuText { get { return m_CardGuText; } }
    /// <summary>
    /// Unity fills serialized private fields from the scene. The getter adds no lookup or fallback,
    /// so this field stays null if it is left empty in the inspector.
    /// </summary>
    [SerializeField]
    [Tooltip("グーの枚数テキスト")]
    private Text m_CardGuText = null;

    /// <summary>
    /// チョキの枚数テキスト
    /// </summary>
    public Text cardChokiText { get { return m_CardChokiText; } }
    [Tooltip("チョキの枚数テキスト")]
    [SerializeField]
    private Text m_CardChokiText = null;

    /// <summary>
    /// パーの枚数テキスト
    /// </summary>
    public Text cardPaText { get { return m_CardPaText; } }
    [Tooltip("パーの枚数テキスト")]
    [SerializeField]
    private Text m_CardPaText = null;

    /// <summary>
    /// チェンジ回数テキスト
    /// </summary>
    public Text changeCountText { get { return m_ChangeCountText; } }
    [Tooltip("チェンジ回数テキスト")]
    [SerializeField]
    private Text m_ChangeCountText = null;

    /// <summary>
    /// 左カードベット倍率テキスト
    /// </summary>
    public Text betLeftText { get { return m_BetLeftText; } }
    /// <summary>
    /// The left and right bet rate texts are two separate fields, and nothing here ties either one
    /// to a particular entry of m_Cards.
    /// </summary>
    [Tooltip("左カードベット倍率テキスト")]
    [SerializeField]
    private Text m_BetLeftText = null;

    /// <summary>
    /// 右カードベット倍率テキスト
    /// </summary>
    public Text betRightText { get { return m_BetRightText; } }
    [SerializeField]
    [Tooltip("右カードベット倍率テキスト")]
    private Text m_BetRightText = null;

    /// <summary>
    /// 開始演出の上のテキスト
    /// </summary>
    public Text rareCharaNameTop { get { return m_RareCharaNameTop; } }
    /// <summary>
    /// The two opening texts are exposed as Text components, so callers set their strings on them
    /// directly.
    /// </summary>
    [SerializeField]
    [Tooltip("開始演出の上のテキスト")]
    private Text m_RareCharaNameTop = null;

    /// <summary>
    /// 開始演出の下のテキスト
    /// </summary>
    public Text rareCharaNameUnder { get { return m_RareCharaNameUnder; } }
    [SerializeField]
    [Tooltip("開始演出の下のテキスト")]
    private Text m_RareCharaNameUnder = null;

    /// <summary>
    /// アイテムボタン
    /// </summary>
    public Button itemButton { get { return m_ItemButton; } }
    /// <summary>
    /// Buttons are handed out as the Button components themselves. This class sets no listeners or
    /// interactable state on them.
    /// </summary>
    [SerializeField]
    [Tooltip("アイテムボタン")]
    private Button m_ItemButton = null;

    /// <summary>
    /// チェンジボタン
    /// </summary>
    public Button changeButton { get { return m_ChangeButton; } }
    [SerializeField]
    [Tooltip("チェンジボタン")]
    private Button m_ChangeButton = null;

    /// <summary>
    /// カメラボタン
    /// </summary>
    public Button cameraButton { get { return m_CameraButton; } }
    [Tooltip("カメラボタン")]
    [SerializeField]
    private Button m_CameraButton = null;

    /// <summary>
    /// 逃走ボタン
    /// </summary>
    public Button escapeButton { get { return m_EscapeButton; } }
    [Tooltip("逃走ボタン")]
    [SerializeField]
    private Button m_EscapeButton = null;

    /// <summary>
    /// グーベットボタン
    /// </summary>
    public Button betGuButton { get { return m_BetGuButton; } }
    /// <summary>
    /// The three bet buttons line up with the three count texts and the three popups, one for each
    /// hand shape, but each is a separate field and there is no shared array or index.
    /// </summary>
    [SerializeField]
    [Tooltip("グーベットボタン")]
    private Button m_BetGuButton = null;

    /// <summary>
    /// チョキベットボタン
    /// </summary>
    public Button betChokiButton { get { return m_BetChokiButton; } }
    [Tooltip("チョキベットボタン")]
    [SerializeField]
    private Button m_BetChokiButton = null;

    /// <summary>
    /// パーベットボタン
    /// </summary>
    public Button betPaButton { get { return m_BetPaButton; } }
    [SerializeField]
    [Tooltip("パーベットボタン")]
    private Button m_BetPaButton = null;




    /// <summary>
    /// ARトグル
    /// </summary>
    public Toggle arToggle { get { return m_ArToggle; } }
    /// <summary>
    /// This is the only Toggle referenced by this component.
    /// </summary>
    [Tooltip("ARトグル")]
    [SerializeField]
    private Toggle m_ArToggle = null;




    /// <summary>
    /// グーのポップアップ
    /// </summary>
    public GameObject betGuPopup { get { return m_BetGuPopup; } }
    /// <summary>
    /// The popups are plain GameObjects, so showing or hiding them is done on the object itself.
    /// </summary>
    [SerializeField]
    [Tooltip("グーのポップアップ")]
    private GameObject m_BetGuPopup = null;

    /// <summary>
    /// チョキのポップアップ
    /// </summary>
    public GameObject betChokiPopup { get { return m_BetChokiPopup; } }
    [SerializeField]
    [Tooltip("チョキのポップアップ")]
    private GameObject m_BetChokiPopup = null;

    /// <summary>
    /// パーのポップアップ
    /// </summary>
    public GameObject betPaPopup { get { return m_BetPaPopup; } }
    [Tooltip("パーのポップアップ")]
    [SerializeField]
    private GameObject m_BetPaPopup = null;




    /// <summary>
    /// おでん使用中オブジェクト
    /// </summary>
    public GameObject odenSign { get { return m_OdenSign; } }
    /// <summary>
    /// A plain GameObject marker; this component never changes its active state.
    /// </summary>
    [Tooltip("おでん使用中オブジェクト")]
    [SerializeField]
    private GameObject m_OdenSign = null;




    /// <summary>
    /// 松の親
    /// </summary>
    public Transform matsuParent { get { return m_MatsuParent; } }
    /// <summary>
    /// The parent transforms and the two images are references only; nothing in this class
    /// positions them, fills them or loads sprites into them.
    /// </summary>
    [Tooltip("松の親")]
    [SerializeField]
    private Transform m_MatsuParent = null;

    /// <summary>
    /// スター松入場エフェクトの親
    /// </summary>
    public Transform starEffectParent { get { return m_StarEffectParent; } }
    [SerializeField]
    [Tooltip("スター松入場エフェクトの親")]
    private Transform m_StarEffectParent = null;

    /// <summary>
    /// 松の前のイメージ
    /// </summary>
    public Image matsuFrontImage { get { return m_MatsuFrontImage; } }
    [Tooltip("松の前のイメージ")]
    [SerializeField]
    private Image m_MatsuFrontImage = null;

    /// <summary>
    /// 松の後ろのイメージ
    /// </summary>
    public Image matsuBackImage { get { return m_MatsuBackImage; } }
    [Tooltip("松の後ろのイメージ")]
    [SerializeField]
    private Image m_MatsuBackImage = null;




    /// <summary>
    /// UiBattleのアニメーター
    /// </summary>
    public Animator animatorUiBattle { get { return m_AnimatorUiBattle; } }
    /// <summary>
    /// Six separate Animators cover different parts of the screen. Each getter returns the Animator
    /// itself, so triggers and parameters are set on it directly by whoever holds it.
    /// </summary>
    [Tooltip("UiBattleのアニメーター")]
    [SerializeField]
    private Animator m_AnimatorUiBattle = null;

    /// <summary>
    /// UiBattle>Displayのアニメーター
    /// </summary>
    public Animator animatorDisplay { get { return m_AnimatorDisplay; } }
    [Tooltip("UiBattle>Displayのアニメーター")]
    [SerializeField]
    private Animator m_AnimatorDisplay = null;

    /// <summary>
    /// BattleAreaのアニメーター
    /// </summary>
    public Animator animatorBattleArea { get { return m_AnimatorBattleArea; } }
    [Tooltip("BattleAreaのアニメーター")]
    [SerializeField]
    private Animator m_AnimatorBattleArea = null;

    /// <summary>
    /// ChangeButtonのアニメーター
    /// </summary>
    public Animator animatorChangeButton { get { return m_AnimatorChangeButton; } }
    [Tooltip("ChangeButtonのアニメーター")]
    [SerializeField]
    private Animator m_AnimatorChangeButton = null;

    /// <summary>
    /// ChangeCountのアニメーター
    /// </summary>
    public Animator animatorChangeCount { get { return m_AnimatorChangeCount; } }
    [SerializeField]
    [Tooltip("ChangeCountのアニメーター")]
    private Animator m_AnimatorChangeCount = null;

    /// <summary>
    /// InductionArrowのアニメーター
    /// </summary>
    public Animator animatorArrow { get { return m_AnimatorArrow; } }
    [Tooltip("InductionArrowのアニメーター")]
    [SerializeField]
    private Animator m_AnimatorArrow = null;



    /// <summary>
    /// カード
    /// </summary>
    public BattleCard[] cards { get { return m_Cards; } }
    /// <summary>
    /// The getter returns the same array instance, not a copy, so writing to an element changes
    /// what every holder of the array sees.
    /// </summary>
    [Tooltip("カード")]
    [SerializeField]
    private BattleCard[] m_Cards = null;




    /// <summary>
    /// Userカードデッキ
    /// </summary>
    public Transform[] userDeck { get { return m_UserDeck; } }
    /// <summary>
    /// The user side is an array of transforms.
    /// </summary>
    [SerializeField]
    [Tooltip("Userカードデッキ")]
    private Transform[] m_UserDeck = null;

    /// <summary>
    /// Osmカードデッキ
    /// </summary>
    public Transform soltazoDeck { get { return m_SoltazoDeck; } }
    /// <summary>
    /// This deck is a single Transform, unlike the m_UserDeck array.
    /// </summary>
    [SerializeField]
    [Tooltip("Osmカードデッキ")]
    private Transform m_SoltazoDeck = null;

}
