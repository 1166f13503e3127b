/*
 * Singleton that owns one web view object and one window instance, both kept across scene loads,
 * and shows pages inside the window's view area. Open appends a time parameter to the URL,
 * activates both objects, wires the window's callbacks, opens the window and starts CoOpen to load
 * the page. When the window reports it has opened, the web view is fitted to the window's margins
 * and shown. When the window begins closing, the web view is hidden and deactivated. Once it has
 * closed, the one-shot onClose callback runs and is cleared.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// ウェブビュー管理
/// </summary>
public class WebviewManager : calvonor.SingletonMono<WebviewManager> {
    [SerializeField]
    [Tooltip("ウェブビューオブジェクト")]
    private WebViewObject           m_WebViewObject  = null;
    [SerializeField]
    [Tooltip("ウインドウプレハブ")]
    private WebviewWindow           m_WebviewWindowPrefab = null;
    private WebviewWindow           m_WebviewWindow = null;

    public System.Action            onClose;
    private string                  m_Url  = string.Empty;
    private DateTime                m_DateTime = DateTime.Now;

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void InitializeSingleton()
    {
        // Keeps the manager, and the window created under it, alive across scene changes.
        DontDestroyOnLoad(this.gameObject);
 
        m_WebViewObject.gameObject.SetActive(false);

        // ウィンドウをインスタンス化
        m_WebviewWindow = Instantiate(m_WebviewWindowPrefab, this.transform, false);
        m_WebviewWindow.name = "WebviewWindow";
        // The window is built once here and reused; Open checks its active state to refuse a
        // second open while it is showing.
        m_WebviewWindow.closeType = WindowBase.CloseType.Disable;
        m_WebviewWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// 開く
    /// </summary>
    /// <param name="url"></param>
    public void Open(string url){

        // すでに開いている場合は処理しない
        if(m_WebviewWindow.gameObject.activeSelf){
            return;
        }

        m_Url  = url;
        // The time parameter is appended directly: page.html becomes page.html?p= followed by
        // twelve digits.
        m_Url += GetTimeParam();

        Debug.Log("OpenWebView : " + m_Url);

        // webビューオブジェクト有効
        m_WebViewObject.gameObject.SetActive(true);

        // コールバック登録
        m_WebviewWindow.onBeginClose   = OnBeginClose;
        // These handlers are reassigned on every Open: OnOpended later fits the web view to the
        // window and OnBeginClose hides it.
        m_WebviewWindow.onOpened       = OnOpended;
        m_WebviewWindow.onClosed       = OnClosed;

        // ウィンドウ表示
        m_WebviewWindow.gameObject.SetActive(true);
        m_WebviewWindow.Open();

        // Loading runs as a coroutine because a local page may first have to be fetched and
        // copied.
        StartCoroutine(CoOpen());
    }

    /// <summary>
    /// ウェブビュー開く
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoOpen(){

        // Init registers a handler that only logs messages sent from page script.
        m_WebViewObject.Init(
            (msg) => {
                Debug.Log(string.Format("CallFromJS[{0}]", msg));
            },
            false
        );

        // Pages load only on macOS, iOS and Android; any other platform leaves the coroutine
        // without loading anything.
        switch(Application.platform){
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                // Remote addresses are loaded directly, with spaces encoded as %20.
                if (m_Url.StartsWith("http")){
                    m_WebViewObject.LoadURL(m_Url.Replace(" ", "%20"));
                }else{

                    // Any other value is treated as a path relative to StreamingAssets; it is
                    // copied into persistentDataPath and loaded from there as a file URL.
                    string src = Path.Combine(Application.streamingAssetsPath, m_Url);
                    string dst = Path.Combine(Application.persistentDataPath, m_Url);
                    string result = string.Empty;

                    // A source path containing '://', as StreamingAssets has on Android, cannot be
                    // read with File methods, so it is fetched with WWW instead.
                    if(src.Contains("://")){
                    
                        var www = new WWW(src);
                        yield return www;

                        result = www.text;

                    }else{
                        result = File.ReadAllText(src);
                    }

                    // Overwrites any earlier copy, so the page is copied again from
                    // StreamingAssets on every open.
                    File.WriteAllText(dst, result);

                    m_WebViewObject.LoadURL("file://" + dst.Replace(" ", "%20"));
                }
                break;

            default:
                yield break;
        }

        // Unityでイベントキャッチ(Android以外)
        if(Application.platform != RuntimePlatform.Android){
            // On the page's load event, defines window.Unity.call, which passes a message by
            // briefly adding an iframe whose src uses the unity: scheme.
            m_WebViewObject.EvaluateJS(
                "window.addEventListener('load', function() {" +
                "\twindow.Unity = {" +
                "\t\tcall:function(msg) {" +
                "\t\t\tvar iframe = document.createElement('IFRAME');" +
                "\t\t\tiframe.setAttribute('src', 'unity:' + msg);" +
                "\t\t\tdocument.documentElement.appendChild(iframe);" +
                "\t\t\tiframe.parentNode.removeChild(iframe);" +
                "\t\t\tiframe = null;" +
                "\t\t}" +
                "\t}" +
                "}, false);"
            );
        }   
    }

    /// <summary>
    /// 開いた
    /// </summary>
    private void OnOpended()
    {
        // マージン設定
        int left;
        int tob;
        int right;
        int bottom;
        // The margins come from the window's view rect in screen pixels, so the web view covers
        // just that area.
        m_WebviewWindow.GetViewScreenMargins(out left, out tob, out right, out bottom);

        m_WebViewObject.SetMargins(left, tob, right, bottom);

        // Made visible only once the window has finished opening and the margins are set.
        m_WebViewObject.SetVisibility(true);
    }

    /// <summary>
    /// 閉じ始めた
    /// </summary>
    private void OnBeginClose(){

        // Hidden as soon as closing begins, before the window's own close finishes.
        m_WebViewObject.SetVisibility(false);
        m_WebViewObject.gameObject.SetActive(false);
    }

    /// <summary>
    /// 閉じた
    /// </summary>
    private void OnClosed(){

        // コールバック呼び出し
        if(onClose != null)
        {
            onClose();
            // Cleared after the call, so each registered onClose runs at most once.
            onClose = null;
        }
    }

    /// <summary>
    /// 時刻パラメーター取得
    /// </summary>
    /// <returns></returns>
    private string GetTimeParam()
    {
        // 1時間に一度は時刻取得
        if (m_DateTime.AddHours(1) < DateTime.Now)
        {
            // m_DateTime starts at construction time and moves only when it is over an hour old,
            // so opens within that hour share one parameter value; minute 5 is written as 05.
            m_DateTime = DateTime.Now;
        }

        // 時刻パラメーター生成
        string timeParam = string.Format("?p={0:D4}{1:D2}{2:D2}{3:D2}{4:D2}",
            m_DateTime.Year,
            m_DateTime.Month,
            m_DateTime.Day,
            m_DateTime.Hour,
            m_DateTime.Minute);

        // 時刻パラメータ
        return timeParam;
    }
}
