/*
 * A map marker for a dispatched character that shows its model, a wait icon and a selection frame.
 * Setup stores the character id and prepares the load coroutine; Start or OnEnable runs it, and a
 * finished load clears the pending coroutine so it is not repeated. The load is kept until the
 * marker is destroyed.
 */
using Sound;
using System.Collections;
using UnityEngine;

public class DispatchMarker : MarkerController
{
    [Tooltip("キャラルート")]
    [SerializeField]
    private Transform charaRoot;
    [Tooltip("停止アイコン")]
    [SerializeField]
    private GameObject waitIcon;
    [Tooltip("選択枠")]
    [SerializeField]
    private GameObject selectFrame;

    public int hakenIdx { get; set; }
    public int dispatchMarkerId;
    private int matsuId;

    private ResourceLoadOperation resourceLoadOperation;
    private IEnumerator coLoadChara;
    private bool loadStartedOnEnable;

    public void Setup(int matsuId)
    {
        this.matsuId = matsuId;
        // Only prepared here; the coroutine runs from OnEnable or Start, so Setup must come before
        // the marker is enabled or started.
        coLoadChara = CoLoadChara();
    }

    public void Start()
    {
        // Skipped when OnEnable has already started the load, so it does not run twice.
        if (coLoadChara != null && !loadStartedOnEnable)
        {
            StartCoroutine(coLoadChara);
        }
    }


    public void IconChange(HakenManager.eStat stat, bool sameStartAndGoal)
    {
        if (stat == HakenManager.eStat.Haken)
        {
            waitIcon.SetActive(false);
        }
        else
        {
            // Any status other than Haken shows the wait icon, but only when start and goal
            // differ.
            waitIcon.SetActive(!sameStartAndGoal);
        }
    }

    public void Selected(bool val)
    {
        selectFrame.SetActive(val);
    }

    private IEnumerator CoLoadChara()
    {
        // An operation from an earlier run is reused, so a restarted coroutine waits on the same
        // load instead of starting another.
        if (resourceLoadOperation == null)
        {
            resourceLoadOperation = ResourceUtility.LoadMatsuPrefabMF(matsuId);
        }
        yield return resourceLoadOperation;

        GameObject prefab = resourceLoadOperation.GetAsset<GameObject>();
        if (prefab != null)
        {
            UnityEngine.Object.Instantiate(prefab, charaRoot, false);
        }

        // Clearing the pending coroutine means later enables do not load or instantiate the model
        // again.
        coLoadChara = null;
    }

    private void OnEnable()
    {
        // Unity stops coroutines when the object is disabled, so a load still pending on re-enable
        // is restarted with a fresh coroutine.
        if (coLoadChara != null)
        {
            coLoadChara = CoLoadChara();
            StartCoroutine(coLoadChara);
            loadStartedOnEnable = true;
        }
    }

    private void OnDestroy()
    {
        if (resourceLoadOperation != null)
        {
            ResourceUtility.UnloadMatsuPrefabMF(matsuId);
        }
    }

}
