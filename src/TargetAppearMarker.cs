/*
 * Loads the character prefab for a given id into a marker on the map panel. When the player has no
 * owned copy with rank above 0, the character is drawn as a silhouette in its type's base colour.
 * The marker also exposes start and stop control of its animation. Loading runs as a coroutine; if
 * the object is disabled mid-load, OnEnable starts it again and reuses the pending load operation.
 * The prefab is released on destroy once a load has been requested.
 */
using calvonor;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TargetAppearMarker : MonoBehaviour
{
    /// <summary>
    /// キャラのルート
    /// </summary>
    [SerializeField, Tooltip("キャラルート")] private Transform charaRoot;

    /// <summary>
    /// シルエットマテリアル
    /// </summary>
    [SerializeField, Tooltip("シルエットマテリアル")] private Material silhouetteMaterial;

    /// <summary>
    /// アニメーター
    /// </summary>
    [SerializeField, Tooltip("アニメーション")] private Animator MarkerAnimator;


    private int matsuId;

    private ResourceLoadOperation resourceLoadOperation;
    private IEnumerator coLoadChara;
    private GameObject charaObj;

	public void Setup(int matsuId)
	{
		this.matsuId = matsuId;
		coLoadChara = CoLoadChara();
		StartCoroutine(coLoadChara);
	}

	private IEnumerator CoLoadChara()
	{
		// Reuses an existing operation on a restart, so the prefab is requested only once.
		if (resourceLoadOperation == null)
		{
			resourceLoadOperation = ResourceUtility.LoadMatsuPrefabS(matsuId);
		}
		yield return resourceLoadOperation;
		GameObject prefab = resourceLoadOperation.GetAsset<GameObject>();

		if (prefab != null)
		{
			charaObj = Instantiate(prefab, charaRoot, false);
			var own = calvonor.Singleton<GameDataManager>.instance.GetOwnMatsuDataFromMatsuId(matsuId);
			// No owned data, or a rank of 0 or below, counts as not owned.
			if (own == null || own.rank <= 0)
			{
				var data = calvonor.Singleton<MasterDataManager>.instance.GetMatsuData(matsuId);
				if (data != null )
				{
					Image charaImage = charaObj.transform.FindChild("Image").GetComponent<Image>();
					charaImage.color = SingletonMono<CommonObject>.instance.GetMatsuBaseColor((MatsuType)data.type);
					charaImage.material = silhouetteMaterial;
				}
			}
		}
		// Cleared on completion so OnEnable knows no restart is needed.
		coLoadChara = null;
	}

	public void StartAnim()
	{
		MarkerAnimator.speed = 1;
		MarkerAnimator.Play("InJiisiki");
	}

	public void StopAnim()
	{
		// Speed 0 freezes the animator at its current frame; StartAnim restores speed 1 and plays
		// the InJiisiki state.
		MarkerAnimator.speed = 0;
	}

	private void OnEnable()
    {
        if (coLoadChara != null)
        {
            coLoadChara = CoLoadChara();
            StartCoroutine(coLoadChara);
        }
    }

	private void OnDestroy()
	{
		if (resourceLoadOperation != null)
		{
			ResourceUtility.UnloadMatsuPrefabS(matsuId);
		}
	}
}
