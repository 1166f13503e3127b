/*
 * Shows the player's active skills one at a time with a remaining-time readout. Setup appends one
 * entry per skill, with its icon id from master data, and starts CoLoadIcon, which loads and
 * instantiates each icon in turn and then hands over to CoPlayAnim. That coroutine cycles through
 * the entries whose rest_time is still positive, playing the In and Out triggers around each
 * switch, and hides the animator object once none are left. Meanwhile Update writes the current
 * entry's rest_time to the text every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using calvonor;

/// <summary>
/// 所持スキルUI.
/// </summary>
public class UIActiveSkill : MonoBehaviour
{
	/// <summary>
	/// 内部で使用するデータ群.
	/// </summary>
	private class ActiveSkillInfo
	{
		public ActiveSkillData data;
		public int iconId;
		public GameObject obj;
		public ResourceLoadOperation loadOperation;
	}

	[SerializeField]
	[Tooltip("アニメーター")]
	protected Animator m_Animator;
	[Tooltip("アイコンルート")]
	[SerializeField]
	protected Transform m_IconRoot;
	[Tooltip("テキスト")]
	[SerializeField]
	protected TextMeshProUGUI m_Text;

	// アニメーターアクセス用
	private static readonly int ANIM_TRIGGER_IN = Animator.StringToHash("In");
	private static readonly int ANIM_TRIGGER_OUT = Animator.StringToHash("Out");

	private ActiveSkillInfo m_CurrentActiveSkillInfo = null;
	private List<ActiveSkillInfo> m_ActiveSkillInfoList = new List<ActiveSkillInfo>();

	/// <summary>
	/// 起動時の処理.
	/// </summary>
	public void Awake()
	{
		// Kept hidden until the icons have loaded and CoPlayAnim turns it on.
		m_Animator.gameObject.SetActive(false);
	}

	/// <summary>
	/// skillデータが保持されたリストから、所持スキルを作成する.
	/// </summary>
	/// <param name="list"></param>
	public void Setup(List<ActiveSkillData> list)
	{
		if (list == null || list.Count <= 0)
		{
			return;
		}

		foreach (ActiveSkillData data in list)
		{
			ActiveSkillInfo info = new ActiveSkillInfo();
			info.data = data;
			info.iconId = Singleton<MasterDataManager>.instance.GetSkillIconIdFromSkillId(data.skill_id);
			m_ActiveSkillInfoList.Add(info);
		}

		StartCoroutine(CoLoadIcon());
	}

	/// <summary>
	/// 残り時間の更新.
	/// </summary>
	public void Update()
	{
		if(m_CurrentActiveSkillInfo != null)
		{
			SetTimeText(m_CurrentActiveSkillInfo.data.rest_time);
		}

	}

	/// <summary>
	/// アイコンを読み込む.
	/// </summary>
	/// <returns></returns>
	private IEnumerator CoLoadIcon()
	{
		foreach (ActiveSkillInfo info in m_ActiveSkillInfoList)
		{
			info.loadOperation = ResourceUtility.LoadSkillIcon(info.iconId);
			yield return info.loadOperation;
			GameObject prefab = info.loadOperation.GetAsset<GameObject>();
			if (prefab != null)
			{
				info.obj = Instantiate(prefab, m_IconRoot, false);
			}
		}

		StartCoroutine(CoPlayAnim());
	}

	/// <summary>
	/// アニメーションを再生する.
	/// </summary>
	/// <returns></returns>
	private IEnumerator CoPlayAnim()
	{
		m_Animator.gameObject.SetActive(true);

		int currentIdx = 0;
		bool bChange = true;
		bool bEnd = false;

		while (true)
		{
			if (bChange)
			{
				// 表示状態の変更制御
				m_CurrentActiveSkillInfo = m_ActiveSkillInfoList[currentIdx];
				for (int i = 0; i < m_ActiveSkillInfoList.Count; i++)
				{
					ActiveSkillInfo info = m_ActiveSkillInfoList[i];
					if (info.obj != null)
					{
						if (i == currentIdx)
						{
							info.obj.SetActive(true);
							m_CurrentActiveSkillInfo = info;
						}
						else
						{
							info.obj.SetActive(false);
						}
					}
				}

				m_Animator.SetTrigger(ANIM_TRIGGER_IN);
				m_Animator.SetTime(0.0);
				yield return null;
				yield return new WaitForAnimation(m_Animator, 0);

				// Walks forward with wraparound to the next entry with time left. With rest times
				// 30, 0, 10 and current index 0, index 1 is skipped, index 2 is chosen and bChange
				// is set. If the walk comes back to the current index, that entry is kept when it
				// still has time; otherwise the display ends.
				int nextIdx = currentIdx;
				while (true)
				{
					if (++nextIdx >= m_ActiveSkillInfoList.Count)
					{
						nextIdx = 0;
					}

					//時間がきれていたら消して良い
					if (m_ActiveSkillInfoList[nextIdx].data.rest_time > 0)
					{
						bChange = currentIdx != nextIdx;
						currentIdx = nextIdx;
						break;
					}
					else
					{
						if(nextIdx == currentIdx)
						{
							bChange = false;
							bEnd = true;
							break;
						}
					}
				}
			}
			else
			{
				// Reached only when the current entry is the last one with time; it stays on
				// screen until its own time runs out.
				while (m_CurrentActiveSkillInfo.data.rest_time > 0 )
				{
					yield return null;
				}
				bEnd = true;
			}

			//　アニメーション再生
			if (bChange || bEnd)
			{
				m_Animator.SetTrigger(ANIM_TRIGGER_OUT);
				yield return null;
				yield return new WaitForAnimation(m_Animator, 0);
			}

			// 終了判定
			if (bEnd)
			{
				m_Animator.gameObject.SetActive(false);
				m_CurrentActiveSkillInfo = null;
				yield break;
			}
		}
	}

	/// <summary>
	/// 破棄された時の処理.
	/// </summary>
	private void OnDestroy()
	{

		foreach (ActiveSkillInfo info in m_ActiveSkillInfoList)
		{
			// Only icons whose load was started are unloaded.
			if (info.loadOperation != null)
			{
				ResourceUtility.UnloadSkillIcon(info.iconId);
			}
		}
	}

	/// <summary>
	/// 時間に合わせてテキストを設定.
	/// </summary>
	/// <param name="time"></param>
	protected virtual void SetTimeText(int time)
	{
		if(time < 0)
		{
			time = 0;
		}

		// 125 seconds shows as 02:05 with the seconds in the smaller size; minutes are not capped,
		// so 6000 gives 100:00.
		int second = time % 60;
		int minute = time / 60;
		m_Text.text = string.Format("{0:D2}<size=26>:{1:D2}", minute, second);
	}
}
