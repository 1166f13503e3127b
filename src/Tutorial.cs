/*
 * Runs a paged tutorial overlay made of message text, an optional image and a character. Open
 * loads the message asset for the tutorial type and then shows the starting page. ToNextText
 * advances one page per tap, but only after the previous text-in animation has finished, and each
 * page decides whether the image and character animate in or out. Images are loaded once per image
 * number, kept in m_ImageDataList and toggled on revisit. After the last page the clear is
 * reported to the server if Init allowed it; Close then plays every out animation, runs the finish
 * callback and destroys the object, and OnDestroy unloads what was loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class Tutorial : MonoBehaviour
{
	[SerializeField]
	[Tooltip("画像表示ルート")]
	GameObject m_ImageRoot = null;

   	[SerializeField]
	[Tooltip("キャラ画像")]
	GameObject m_Chara = null;

   	[SerializeField]
	[Tooltip("メッセージカーソル")]
	GameObject m_MessageCursor = null;

   	[SerializeField]
	[Tooltip("メッセージ")]
	Text m_Massage = null;

   	[SerializeField]
	[Tooltip("背景画像")]
	Image m_BGPlate = null;

   	[SerializeField]
	[Tooltip("メッセージアニメ")]
	Animator m_AnimMassage = null;

   	[SerializeField]
	[Tooltip("キャラアニメ")]
	Animator m_AnimChara = null;

	[SerializeField]
	[Tooltip("画像アニメ")]
	Animator m_AnimImage = null;

	private List<ImageData> m_ImageDataList = new List<ImageData>();

	private TutorialMessageData m_MessageData = null;
	 
	public enum BGFadeType { IN, OUT }

	/// <summary>
	/// Tutorial type as an int. It selects which message data and image prefabs load and is sent as
	/// the tutorial id on clear.
	/// </summary>
	private int m_SetType = 0;
	private int m_NowPageNum = 0;
	/// <summary>
	/// Index into m_ImageDataList of the image object now active; this works because each entry's
	/// ID equals its list index.
	/// </summary>
	private int m_NowDispImageID = 0;
	
	/// <summary>
	/// Becomes true only once the current page's TextIn animation has finished; ToNextText ignores
	/// taps until then.
	/// </summary>
	private bool m_isGoNextMessage = false;
	public bool isGoNextMessage{ get { return m_isGoNextMessage; } }

	private bool m_isFirstMessage = false;
	private bool m_isImageDisp = false;
	private bool m_isCharaDisp = false;

	/// <summary>
	/// m_Time is the fade length and m_CurrentTime the time elapsed in it; the fade is idle
	/// whenever m_CurrentTime has reached m_Time.
	/// </summary>
	private float m_Time = 0;
	private float m_CurrentTime = 0;
	private BGFadeType m_SetFadeType = BGFadeType.OUT;

	private bool m_isFinishRequest = false;
	private UnityAction m_ResFinishAction = null;

	private UnityAction m_TutorialFinishAction = null;

	/// <summary>
	/// Steps the background plate's alpha each frame: OUT raises it toward 1 and IN lowers it
	/// toward 0. Example with m_Time 0.25 and 0.1 s elapsed: t = 0.4, so OUT gives alpha 0.4 and IN
	/// gives 0.6.
	/// </summary>
	void Update()
	{
		// Also returns when m_Time is 0, as it stays if Init was never called, so no fade runs and
		// t is never divided by zero.
		if (m_CurrentTime >= m_Time)
			return;
		
		m_CurrentTime = m_CurrentTime + Time.deltaTime;
		// Clamping makes the final frame land exactly on alpha 0 or 1.
		if (m_CurrentTime >= m_Time) m_CurrentTime = m_Time;

		var t = m_CurrentTime / m_Time;
		var col = m_BGPlate.color;
		if(m_SetFadeType == BGFadeType.IN) col.a = 1.0f - t;
		else if(m_SetFadeType == BGFadeType.OUT) col.a = t;
		m_BGPlate.color = col; 
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(bool isFinishRequest = true)
	{
		// False skips the server report; RequestPlayerClearTutorial then runs its action at once.
		m_isFinishRequest = isFinishRequest;
		m_ResFinishAction = null;

		m_Time = 0.25f;
		// Setting elapsed equal to the length marks the fade finished, so the plate holds its
		// alpha until FadeStart. Because the type starts as OUT, a first FadeStart(OUT) is
		// ignored.
		m_CurrentTime = m_Time;
		m_SetFadeType = BGFadeType.OUT;
	}

	/// <summary>
	/// チュートリアル開始
	/// </summary>
	public void Open(TutorialType type,
					int page = 1,
					UnityAction finishAction = null)
	{
		m_SetType = (int)type;

		// page is 1-based: page 1 gives index 0, and 0 or negative values clamp to 0.
		m_NowPageNum = page - 1;
		if(m_NowPageNum < 0) m_NowPageNum = 0;

		m_TutorialFinishAction = finishAction;
		
		m_isGoNextMessage = false;
		// Makes the first SetDispNextMessage skip the TextOut animation.
		m_isFirstMessage = true;

		// Normalized time 1 jumps both out states to their last frame, so the character and image
		// start hidden.
		m_AnimChara.Play("DekapanOut", 0, 1f);
		m_AnimImage.Play("ImageTutorialOut", 0, 1f);

		// StartTutorial runs only after the asset loads; if the asset comes back null the
		// coroutine stops and no page is shown.
		StartCoroutine(CoLoadTutorialMessageData(StartTutorial));
	}

	/// <summary>
	/// チュートリアルを閉じる
	/// </summary>
	public void Close()
	{
		// Destroy waits until every out animation has finished, and the finish callback runs just
		// before it.
		StartCoroutine(CoPlayAllOutAnim(() => 
		{
			if(m_TutorialFinishAction != null) m_TutorialFinishAction();
			Destroy(gameObject);
		}));
	}

	/// <summary>
	/// チュートリアル開始
	/// </summary>
	void StartTutorial()
	{
		var page = m_MessageData.m_PageInfoList[m_NowPageNum];
		// Holding the In state at frame 0 with speed 0 keeps it still until StartTriggerAnim sets
		// the speed back to 1.
		if (page.imageNo == 0)
		{
			m_AnimImage.Play("ImageTutorialIn", 0, 0);
			m_AnimImage.speed = 0;
			m_isImageDisp = false;
		}

		if(page.dispChara)
		{
			m_AnimChara.Play("DekapanIn", 0, 0);
			m_AnimChara.speed = 0;
			m_isCharaDisp = false;
		}

		SetDispMessage();
	}

	/// <summary>
	/// ウィンドウをタップしたらこの関数を呼んでください
	/// </summary>
	public void OnClickWindow()
	{
		ToNextText();
	}

	public bool ToNextText()
	{
		// Returns false while the text transition is running, so taps during it are dropped.
		if (!isGoNextMessage)
			return false;

		m_NowPageNum++;

		// Example with 3 pages: taps move the index 0→1→2 and show each page, and at 2 the cursor
		// hides. The next tap makes it 3, equal to Count, which reports and closes. Later taps
		// push the index past Count and hit neither branch.
		if (m_NowPageNum < m_MessageData.m_PageInfoList.Count)
		{
			calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);

			SetDispMessage();

			if (m_NowPageNum == m_MessageData.m_PageInfoList.Count - 1)
				m_MessageCursor.SetActive(false);
		}
		else if (m_NowPageNum == m_MessageData.m_PageInfoList.Count)
		{
			calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
			RequestPlayerClearTutorial(() => Close());
		}

		return true;
	}

	private void SetDispMessage()
	{
		var page = m_MessageData.m_PageInfoList[m_NowPageNum];

		SetDispNextMessage(page.text);
		SetDispImage(page.imageNo);
		// The flag is negated: a page with dispChara false brings the character in, and true takes
		// it out.
		SetDispChara(!page.dispChara);
	}

	/// <summary>
	/// 次のメッセージを表示
	/// </summary>
	private void SetDispNextMessage(string nextMessage)
	{
		m_isGoNextMessage = false;

		if (!m_isFirstMessage)
		{
			StartTriggerAnim(m_AnimMassage, "TextOut");
		}
		else
		{
			m_isFirstMessage = false;
		}

		// Two chained waits. The first lets the current animation end (TextOut, or whatever plays
		// on the first page) before the text is swapped; the second lets TextIn end before taps
		// are accepted again.
		StartCoroutine(CoWaitAnim(m_AnimMassage, () =>
		{
			m_Massage.text = nextMessage;
			StartTriggerAnim(m_AnimMassage, "TextIn");

			StartCoroutine(CoWaitAnim(m_AnimMassage, () =>
			{
				m_isGoNextMessage = true;
			}));
		}));
	}



	/// <summary>
	/// 画像を表示
	/// </summary>
	private void SetDispImage(int imageNo)
	{
		// 画像あり
		if (imageNo != 0)
		{
			// 未表示の場合
			if (!m_isImageDisp)
			{
				// 画像のイン
				m_AnimImage.ResetTrigger("In");
				// Clearing both triggers first keeps a leftover trigger from firing a second
				// transition after this one.
				m_AnimImage.ResetTrigger("Out");
				StartTriggerAnim(m_AnimImage, "In");
			}

			// 画像生成
			StartLoadImage(imageNo);

			m_isImageDisp = true;
		}
		// 画像なし
		else
		{
			// 表示中の場合
			if (m_isImageDisp)
			{
				// 画像アウト
				m_AnimImage.ResetTrigger("In");
				m_AnimImage.ResetTrigger("Out");
				StartTriggerAnim(m_AnimImage, "Out");
			}

			m_isImageDisp = false;
		}
	}

	/// <summary>
	/// 画像の読み込み
	/// </summary>
	private void StartLoadImage(int imageNo)
	{
		// 既読み込みかチェック
		var OldData = m_ImageDataList.Find(x => x.ImageNo == imageNo);
		// If the image is not loaded yet, it loads asynchronously and appears when the load
		// finishes. If it is loaded but not current, the current object is hidden and the cached
		// one shown.
		if (OldData == null)
			StartCoroutine(CoLoadIcomImage(imageNo));
		else if(m_NowDispImageID != OldData.ID)
		{
			// Indexing by m_NowDispImageID works because each entry's ID is its index in the list.
			m_ImageDataList[m_NowDispImageID].ImageObj.SetActive(false);
			OldData.ImageObj.SetActive(true);
			m_NowDispImageID = OldData.ID;
		}
	}

	/// <summary>
	/// キャラを表示
	/// </summary>
	private void SetDispChara(bool isDisp)
	{
		if (isDisp)
		{
			if (!m_isCharaDisp)
			{
				calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_WND_OPEN);

				m_AnimChara.ResetTrigger("In");
				m_AnimChara.ResetTrigger("Out");
				StartTriggerAnim(m_AnimChara, "In");

				// The plate fades OUT (alpha toward 1) as the character enters and IN (toward 0)
				// as it leaves. The sound and animations play only when visibility actually
				// changes.
				FadeStart(BGFadeType.OUT);
			}

			m_isCharaDisp = true;
		}
		else
		{
			if (m_isCharaDisp)
			{
				calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_WND_CLOSE);

				m_AnimChara.ResetTrigger("In");
				m_AnimChara.ResetTrigger("Out");
				StartTriggerAnim(m_AnimChara, "Out");

				FadeStart(BGFadeType.IN);
			}

			m_isCharaDisp = false;
		}
	}

	/// <summary>
	/// 開始したチュートリアルをDBに登録する
	/// </summary>
	/// <param name="action">完了処理</param>
	public void RequestPlayerClearTutorial(UnityAction action = null)
	{
		// With reporting off, the action runs at once and nothing is sent.
		if (!m_isFinishRequest)
		{
			if(action != null) action();
			return;
		}

        // Kept for ResponsePlayerClearTutorial, which runs it only after a successful reply.
        m_ResFinishAction = action;

        ReqPlayerClearTutorial req = new ReqPlayerClearTutorial();
        req.tutorial_id = m_SetType;

        calvonor.Singleton<NetworkManager>.instance.Request<ResPlayerClearTutorial>("player/clear_tutorial", req, ResponsePlayerClearTutorial);
    }
    /// <summary>
    /// 開始したチュートリアルをDBに登録する 応答の処理
    /// </summary>
    private void ResponsePlayerClearTutorial(NetworkClient.Result result, string error, ResPlayerClearTutorial res)
    {
        // On failure only the error is logged; no tutorial data is stored and the stored action is
        // not run.
        if (result != NetworkClient.Result.Success)
        {
			Debug.LogError("Error：" + error);
            return;
        }
        
        // Records the tutorial as progressed in the local game data once the server has accepted
        // it.
        TutorialData tutorialData = new TutorialData();
        tutorialData.tutorial_id = m_SetType;
        tutorialData.pregress = true;
        calvonor.Singleton<GameDataManager>.instance.SetTutorialData(tutorialData);

        if (m_ResFinishAction != null) m_ResFinishAction();
    }

    /// <summary>
    /// Animatorアニメーションを開始
    /// </summary>
	void StartAnim(Animator anim, string animName)
	{
		anim.Play(animName);
		// Speed 1 undoes the speed 0 pause set in StartTutorial.
		anim.speed = 1f;
	}

	void StartTriggerAnim(Animator anim, string animName)
	{
		anim.SetTrigger(animName);
		anim.speed = 1f;
	}

	/// <summary>
	/// BGのフェード開始
	/// </summary>
	public void FadeStart(BGFadeType type)
	{
		// A request for the fade type already set is ignored, even mid-fade. A change restarts
		// from t = 0, so alpha jumps: for example, an OUT fade at 0.4 switched to IN starts again
		// at 1.0.
		if(type == m_SetFadeType) return;
		m_SetFadeType = type;
		m_CurrentTime = 0f;
	}

	/// <summary>
	/// アニメ終了後のコールを行います
	/// </summary>
	/// <returns>The wait animation.</returns>
	/// <param name="anim">Animation.</param>
	/// <param name="action">Action.</param>
	IEnumerator CoWaitAnim(Animator anim,
							UnityAction action = null)
	{
		// One frame passes first so the Animator can act on a trigger set just before this
		// coroutine started.
		yield return null;
		yield return new WaitForAnimation(anim);
		if(action != null) action(); 
	}

	/// <summary>
	/// 退場アニメーションの再生
	/// </summary>
	/// <returns>コールバック</returns>
	/// <param name="action">Action.</param>
	IEnumerator CoPlayAllOutAnim(UnityAction action = null)
	{
		// Flags start true so parts that are not shown count as finished. The message always plays
		// out, and the loop below polls all three flags once per frame.
		var isEndChara = true;
		var isEndImage = true;
		var isEndMessage = true;

		if (m_isCharaDisp)
		{
			calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_WND_CLOSE);
			isEndChara = false;

			m_AnimChara.ResetTrigger("In");
			m_AnimChara.ResetTrigger("Out");
			StartTriggerAnim(m_AnimChara, "Out");

			StartCoroutine(CoWaitAnim(m_AnimChara, () =>
			{
				isEndChara = true;
			}));
		}

		if (m_isImageDisp)
		{
			isEndImage = false;

			m_AnimImage.ResetTrigger("In");
			m_AnimImage.ResetTrigger("Out");
			StartTriggerAnim(m_AnimImage, "Out");

			StartCoroutine(CoWaitAnim(m_AnimImage, () =>
			{
				isEndImage = true;
			}));
		}


		isEndMessage = false;

		StartAnim(m_AnimMassage, "MessageTutorialOut");
		
		StartCoroutine(CoWaitAnim(m_AnimMassage, () =>
		{
			isEndMessage = true;
		}));

		while (true)
		{
			if (isEndChara == true && 
				isEndImage == true &&
				isEndMessage == true)
				break;
			yield return null;
		}

		if(action != null) action();
	}

	/// <summary>
	/// アイコン画像を読み込む
	/// </summary>
	private ResourceLoadOperation m_LoadOperation;
	IEnumerator CoLoadIcomImage(int imageNo) 
	{
		m_LoadOperation = ResourceUtility.LoadTutorialImagePrefab(m_SetType, imageNo);
		yield return m_LoadOperation;

		var prefab = m_LoadOperation.GetAsset<GameObject>();
		// A failed load leaves the list and the shown image unchanged.
		if(prefab == null) yield break;

		// The bounds check covers the first load, when the list is empty and index 0 does not
		// exist yet.
		if (m_ImageDataList.Count > m_NowDispImageID && m_ImageDataList[m_NowDispImageID] != null)
			m_ImageDataList[m_NowDispImageID].ImageObj.SetActive(false);

		var ImageData = new ImageData();
		// ID is taken from Count before Add, which keeps ID equal to the entry's list index.
		ImageData.ID = m_ImageDataList.Count;
		ImageData.ImageNo = imageNo;
		ImageData.ImageObj = UnityEngine.Object.Instantiate(prefab, m_ImageRoot.transform, false);
		m_ImageDataList.Add(ImageData);

		m_NowDispImageID = ImageData.ID;
	}

	/// <summary>
	/// メッセージデータ読み込み
	/// </summary>
	private IEnumerator CoLoadTutorialMessageData(UnityAction action = null)
	{
		var LoadOperation = ResourceUtility.LoadTutorialMessageData(m_SetType);
		yield return LoadOperation;

		var massageData = LoadOperation.GetAsset<UnityEngine.Object>();
		if(massageData == null) yield break;

		// Works on an instantiated copy of the loaded asset, not the asset itself.
		m_MessageData = (TutorialMessageData)UnityEngine.Object.Instantiate(massageData);

		if (action != null) action();
	}

	/// <summary>
	/// 画像データクラス
	/// </summary>
	private class ImageData
	{
		/// <summary>
		/// ID is the entry's index in m_ImageDataList; ImageNo is the page image number used to
		/// load and unload the prefab.
		/// </summary>
		public int ID;
		public int ImageNo;
		public GameObject ImageObj;
	}

	void OnDestroy()
	{
		// Unloads each cached image number, and the message data only if it was loaded.
		if (m_ImageDataList.Count > 0)
		{
			foreach (ImageData image in m_ImageDataList)
				ResourceUtility.UnloadTutorialImagePrefab(m_SetType, image.ImageNo);
		}

		if(m_MessageData != null)
			ResourceUtility.UnloadTutorialMessageData(m_SetType);
	}
}
