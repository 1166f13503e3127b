/*
 * Holds the inspector-assigned objects of the battle result layout and exposes each through a
 * read-only getter, so other code can read the references but not replace them.
 * BattleResultUIManager uses them as parents for loaded instances, as sources for button
 * listeners, and as the set of rarity name plates it hides and shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlaceUiBattleResult : MonoBehaviour
{
    //Rarityごとの見た目セット
    [System.Serializable]
    public class NameBase
    {
        /// <summary>
        /// parent is the object whose active state shows or hides the whole plate. textTop and
        /// textUnder may be left unassigned, because SetNameBase checks each one before writing.
        /// </summary>
        public GameObject parent;
        public GameObject nameBase;
        public Text textTop;
        public Text textUnder;
        public GameObject rarity;
    }

    //背景
    [TooltipAttribute("背景")]
    [SerializeField]
    GameObject m_BackGround;
    public GameObject backGround { get { return m_BackGround; } }

    //松の親
    [TooltipAttribute("松の親")]
    [SerializeField]
    Transform m_MatsuParentGet;
    /// <summary>
    /// Two separate parents receive the two model instances made during loading: this one for the
    /// get view, the next one for the detail view.
    /// </summary>
    public Transform matsuParentGet { get { return m_MatsuParentGet; } }

    //松の親
    [SerializeField]
    [TooltipAttribute("松の親")]
    Transform m_MatsuParentDitail;
    public Transform matsuParentDitail { get { return m_MatsuParentDitail; } }

    //キャラステータスの親
    [TooltipAttribute("キャラステータスの親")]
    [SerializeField]
    Transform m_CharaStatusParent;
    public Transform charaStatusParent { get { return m_CharaStatusParent; } }

    //Newのオブジェクト
    [TooltipAttribute("Newのオブジェクト")]
    [SerializeField]
    GameObject m_NewObject;
    public GameObject newObject { get { return m_NewObject; } }

    //戻るボタン
    [TooltipAttribute("戻るボタン")]
    [SerializeField]
    Button m_BackButton;
    public Button backButton { get { return m_BackButton; } }

    //撮影ボタン
    [SerializeField]
    [TooltipAttribute("記念撮影ボタン")]
    Button m_CameraButton;
    public Button cameraButton { get { return m_CameraButton; } }

    //名前部分
    [SerializeField]
    [TooltipAttribute("モブ用名前")]
    NameBase m_MobNameBase;
    public NameBase mobNameBase { get { return m_MobNameBase; } }

    [SerializeField]
    [TooltipAttribute("Sモブ用名前")]
    NameBase m_SMobNameBase;
    public NameBase sMobNameBase { get { return m_SMobNameBase; } }

    [TooltipAttribute("スター用名前")]
    [SerializeField]
    NameBase m_StarNameBase;
    public NameBase starNameBase { get { return m_StarNameBase; } }

    [SerializeField]
    [TooltipAttribute("シークレット用名前")]
    NameBase m_SecretNameBase;
    public NameBase secretNameBase { get { return m_SecretNameBase; } }

    [SerializeField]
    [TooltipAttribute("イベント用名前")]
    NameBase m_EventNameBase;
    public NameBase eventNameBase { get { return m_EventNameBase; } }
}
