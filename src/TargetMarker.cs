/*
 * 2D marker for a target on the walk map. Setup records the target, creates a hidden icon and
 * starts loading the character. SetIconAndColor then uses distance, ownership, the TargetManager
 * entry and the manager's phase to decide whether the icon shows, whether touches register, and
 * whether the character is a silhouette. A click re-checks distance, then either opens a shop
 * prompt when all three card counts are zero or starts a battle. targetId must hold a
 * TargetManager entry id for both paths to find their data.
 */
using calvonor;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TargetMarker : MarkerController
{
    /// <summary>
    /// キャラのルート
    /// </summary>
    [SerializeField, Tooltip("キャラルート")] private Transform charaRoot;

    [SerializeField, Tooltip("アイコン用ルート")] private Transform iconRoot;

    [SerializeField, Tooltip("ボタンイメージ")] Image buttonImage;

    [SerializeField, Tooltip("シルエットマテリアル")] Material silhouetteMaterial;

    [SerializeField, Tooltip("アイコン")] GameObject prefabIcon;

    [SerializeField, Tooltip("影色")] private Color shadowColor;

    [SerializeField, Tooltip("影オフセット位置")] private Vector2 shadowOffset;


    private int matsuId;

    private ResourceLoadOperation resourceLoadOperation;
    private IEnumerator coLoadChara;
    private GameObject iconObj;
    private GameObject charaObj;

    /// <summary>
    /// Last applied silhouette state. It starts false, matching the unmodified character image, so
    /// the first update that needs a silhouette applies it.
    /// </summary>
    private bool silhouette;

    private Shadow shadow;

	public int targetId
	{
        get; set;
    }

    public int soltazoMarkerId
    {
        get; set;
    }

    /// <summary>
    /// 範囲内か
    /// </summary>
    public bool isNear { get; private set; }

    /// <summary>
    /// 反応するか
    /// </summary>
	public bool touchable
	{
		get { return buttonImage.raycastTarget; }
		set { buttonImage.raycastTarget = value; }
	}

	public void Setup(int matsuId, int markId, double lat, double lng)
	{
		this.matsuId = matsuId;
		latitude = lat;
		longitude = lng;
		soltazoMarkerId = markId;
		iconObj = Instantiate(prefabIcon, iconRoot, false);
		iconObj.SetActive(false);
		// Touches stay off until SetIconAndColor finds the target near and selectable.
		touchable = false;
		coLoadChara = CoLoadChara();
		StartCoroutine(coLoadChara);
	}

	private IEnumerator CoLoadChara()
	{
		if (resourceLoadOperation == null)
		{
			resourceLoadOperation = ResourceUtility.LoadMatsuPrefabS(matsuId);
		}
		yield return resourceLoadOperation;
		GameObject prefab = resourceLoadOperation.GetAsset<GameObject>();

		if (prefab != null)
		{
			charaObj = Instantiate(prefab, charaRoot, false);
		}
		coLoadChara = null;
		SetIconAndColor();
	}

	public void SetIconAndColor()
	{
		// Returns early while the character is loading; CoLoadChara calls this again once loading
		// ends.
		if (coLoadChara != null)
		{
			return;
		}

		TargetManager.TargetInfo mgrData = SingletonMono<HelloWalkManager>.instance.TargetMgr.GetInfo(targetId);
		if (mgrData == null)
		{
			return;
		}
		bool silhouette = false;

		// マークが範囲内に入った今.
		if (isNear != SingletonMono<HelloWalkManager>.instance.HakenMgr.CheckNear(latitude, longitude))
		{
			// isNear flips only when CheckNear disagrees with it, so the capturable sound plays
			// once on entering range, not on every call.
			isNear = !isNear;
			if (isNear)
			{
				SingletonMono<AudioManager>.instance.PlaySe(SeId.HELLOWALK_CAPTURABLE);
			}
		}

		var own = calvonor.Singleton<GameDataManager>.instance.GetOwnMatsuDataFromMatsuId(matsuId);
		// Unowned targets are always silhouettes; owned ones are silhouettes only while out of
		// range.
		if (own == null || own.rank <= 0)
        {
            silhouette = true;
        }
        else
        {
            silhouette = !isNear;
		}

		iconObj.SetActive(isNear);
		// Touchable only when near, the entry is still active, and the phase is Select. For
		// example, an expired entry near the player shows its icon but cannot be tapped.
		touchable = isNear && mgrData.active && SingletonMono<HelloWalkManager>.instance.Phase == HelloWalkManager.ePhase.Select;

		// Colour and material are changed only when the silhouette state flips.
		if (this.silhouette == silhouette)
		{
			return;
		}
		this.silhouette = silhouette;

        // Expects the character prefab to have a child named Image carrying an Image component.
        Image charaImage = charaObj.transform.FindChild("Image").GetComponent<Image>();
		if (silhouette)
		{
			var data = calvonor.Singleton<MasterDataManager>.instance.GetMatsuData(matsuId);
			if (data != null)
			{
				charaImage.color = SingletonMono<CommonObject>.instance.GetMatsuBaseColor((MatsuType)data.type);
				charaImage.material = silhouetteMaterial;
			}
			if (shadow == null)
			{
				shadow = charaImage.gameObject.AddComponent<Shadow>();
				shadow.effectColor = shadowColor;
				shadow.effectDistance = shadowOffset;
			}
		}
		else
		{
			charaImage.color = Color.white;
			charaImage.material = null;
			if (shadow != null)
			{
				shadow.enabled = false;
			}
		}
	}

	private void OnEnable()
	{
		if (coLoadChara != null)
		{
			// Restarts a load that was interrupted by disabling; a finished load leaves
			// coLoadChara null, so nothing restarts.
			coLoadChara = CoLoadChara();
			StartCoroutine(coLoadChara);
		}
	}

	private void OnDestroy()
	{
		if (resourceLoadOperation != null)
		{
			// Unloads only when a load was requested, pairing each LoadMatsuPrefabS with one
			// unload.
			ResourceUtility.UnloadMatsuPrefabS(matsuId);
		}
	}

	public void OnClieckTarget()
	{
		TargetManager.TargetInfo info = SingletonMono<HelloWalkManager>.instance.TargetMgr.GetInfo(targetId);
		if (info == null)
		{
			return;
		}
		// Distance is re-checked from the entry's position at click time, not taken from the
		// cached isNear, and the result updates isNear.
		isNear = SingletonMono<HelloWalkManager>.instance.HakenMgr.CheckNear(info.lat, info.lng);
		if (!isNear)
		{
			return;
		}

        // With all three card counts at zero, a prompt offering GoToShop on OK replaces the
        // battle.
        bool isNoHaveCard = calvonor.Singleton<GameDataManager>.instance.cardNumG == 0 && calvonor.Singleton<GameDataManager>.instance.cardNumC == 0 && calvonor.Singleton<GameDataManager>.instance.cardNumP == 0;
        if (isNoHaveCard)
        {
            SystemDialogOkCancel dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogOkCancel();
            dialog.SetText("じゃんけんカードがありません。\n\nショップへ移動しますか？");
            dialog.onOk = SingletonMono<HelloWalkManager>.instance.GoToShop;
        }
        else
        {
            // The battle receives the entry's target_id and target_type, not the local id used for
            // the lookup.
            SingletonMono<HelloWalkManager>.instance.GoToBattle(info.target_id, info.target_type);
        }
	}
}
