using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// マツ一覧のソートメニュー
/// Holds a sort type and the on/off filter of each status type, both set through its toggles.
/// </summary>
public class SortMenu : MonoBehaviour
{

	/// <summary>ソートの種類</summary>
	public enum SortType
	{
		/// <summary>ID順</summary>
		Sort_ID_Normal,
		/// <summary>ID逆順</summary>
		Sort_ID_Reverse,
	}

	/// <summary>フィルタするステータスの種類</summary>
	public enum StatusType
	{
		Speed,
		Dosu,
		Oba,
		Kuri,
		Pupu,
		Wan,
		Koro,
		Senpai,
		Nei,
		/// <summary>個数</summary>
		Num,
	}

	/// <summary>メニューの設定</summary>
	public struct MenuData
	{
		/// <summary>ソートの種類</summary>
		public SortType SortType;
		/// <summary>StatusTypeごとのフィルタ ※trueが表示</summary>
		public bool[] IsFilterOn;
	}

	/// <summary>SortTypeごとのトグル</summary>
	[SerializeField, Tooltip("ソートトグル")]
	private Toggle[] m_SortToggles;

	/// <summary>StatusTypeごとのトグル</summary>
	[SerializeField, Tooltip("フィルタトグル")]
	private Toggle[] m_FilterToggles;

	/// <summary>閉じるボタン</summary>
	[SerializeField, Tooltip("閉じるボタン")]
	private Button m_CloseButton;

	/// <summary>現在の設定</summary>
	private MenuData m_MenuData;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="menuData">表示する設定 ※配列は複製して持つ</param>
	public void Init(MenuData menuData)
	{
		m_MenuData.SortType = menuData.SortType;
		m_MenuData.IsFilterOn = (bool[])menuData.IsFilterOn.Clone();

		// Toggles are indexed by their enum value, like the arrays they stand for.
		for (int i = 0; i < m_SortToggles.Length; i++)
		{
			SortType type = (SortType)i;
			m_SortToggles[i].isOn = (type == m_MenuData.SortType);
			m_SortToggles[i].onValueChanged.AddListener((isOn) =>
			{
				if (isOn)
				{
					m_MenuData.SortType = type;
				}
			});
		}
		for (int i = 0; i < m_FilterToggles.Length; i++)
		{
			int index = i;
			m_FilterToggles[i].isOn = m_MenuData.IsFilterOn[i];
			m_FilterToggles[i].onValueChanged.AddListener((isOn) =>
			{
				m_MenuData.IsFilterOn[index] = isOn;
			});
		}
	}

	/// <summary>閉じるボタンのアクションを設定</summary>
	public void SetCloseButtonAction(UnityAction action)
	{
		m_CloseButton.onClick.AddListener(action);
	}

	/// <summary>現在の設定を取得 ※配列は複製を返す</summary>
	public MenuData GetMenuData()
	{
		MenuData menuData = m_MenuData;
		menuData.IsFilterOn = (bool[])m_MenuData.IsFilterOn.Clone();
		return menuData;
	}

	/// <summary>開く</summary>
	public void Open()
	{
		gameObject.SetActive(true);
	}

	/// <summary>閉じる</summary>
	public void Close()
	{
		gameObject.SetActive(false);
	}
}
