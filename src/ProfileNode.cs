/*
 * One achievement row in the profile scroll list: UiProfile instantiates it from a prefab and
 * writes a label and an already formatted value string, each into its own Text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プロフィールで使われるスクロール要素 View
/// </summary>
public class ProfileNode : MonoBehaviour
{
    /// <summary>実績テキスト</summary>
    [SerializeField, Tooltip("実績テキスト")]
    private Text m_PerformanceText;

    /// <summary>実績テキスト_値</summary>
    [SerializeField, Tooltip("実績テキスト_値")]
    private Text m_PerformanceTextValue;


    /// <summary>
    /// 設定
    /// </summary>
    /// <param name="text">実績名</param>
    public void SetPerformanceText(string text)
    {
        m_PerformanceText.text = text;
    }

    public void SetPerformanceTextValue(string numText)
    {
        m_PerformanceTextValue.text = numText;
    }
}
