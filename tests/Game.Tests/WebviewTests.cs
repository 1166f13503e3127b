using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Web view: WebviewManager, made by CommonObject at boot, opens a page in its WebviewWindow and
/// loads it in the web view plug-in (WebViewObject stand-in) on the phone that the start plays; the
/// screens' links are pages of this machine.
/// </summary>
[Collection("Server")]
public class WebviewTests
{
	[Fact]
	public void OpenLoadsTheUrlWithATimeParameterOnceAndCloseHidesTheView()
	{
		GameRun.NewDataFolder();
		GameRun.Boot();
		Assert.True(GameRun.UntilScene(SceneId.Title));
		WebviewManager manager = WebviewManager.instance;
		WebViewObject view = GameRun.Field<WebViewObject>(manager, "m_WebViewObject");
		WebviewWindow window = GameRun.Field<WebviewWindow>(manager, "m_WebviewWindow");
		int closed = 0;
		manager.onClose = () => closed++;
		manager.Open("http://localhost/help page");
		Assert.True(GameRun.Until(() => view.visibility));
		// Spaces escaped, the hour's time stamp appended.
		Assert.Matches(new Regex(@"^http://localhost/help%20page\?p=\d{12}$"), view.url);
		Assert.NotNull(view.margins);

		// A second page while one is open is not loaded.
		string url = view.url;
		manager.Open("http://localhost/other");
		GameRun.Until(() => false, 0.5f);
		Assert.Equal(url, view.url);

		// The window's OK closes it: the view hidden, the callback run once.
		window.OnOk();
		Assert.True(GameRun.Until(() => !window.gameObject.activeSelf));
		Assert.False(view.visibility);
		Assert.False(view.gameObject.activeSelf);
		Assert.Equal(1, closed);

		// Another page opens after that.
		manager.Open("http://localhost/other");
		Assert.True(GameRun.Until(() => view.visibility));
		Assert.StartsWith("http://localhost/other?p=", view.url);
	}

	/// <summary>The link's page loaded: http on this machine, the hour's stamp its only query; then closed.</summary>
	static void Loaded(string link)
	{
		WebViewObject view = GameRun.Field<WebViewObject>(WebviewManager.instance, "m_WebViewObject");
		Assert.True(GameRun.Until(() => view.visibility), link);
		Uri url = new Uri(view.url);
		Assert.True(url.Scheme == "http" && url.IsLoopback, view.url);
		Assert.Matches("^" + Regex.Escape(link) + @"\?p=\d{12}$", view.url);
		WebviewWindow window = GameRun.Field<WebviewWindow>(WebviewManager.instance, "m_WebviewWindow");
		window.OnOk();
		Assert.True(GameRun.Until(() => !window.gameObject.activeSelf));
	}

	[Fact]
	public void EveryLinkOfTheScreensLoadsAPageOfThisMachine()
	{
		OpsTests.OpenMap();
		UIPlaceUiOps ops = UnityEngine.Object.FindObjectOfType<UIPlaceUiOps>();
		Assert.True(GameRun.Until(() => GameRun.Field<Button>(ops.uiEventBanner, "m_BannerButton").gameObject.activeSelf));
		ops.uiEventBanner.OnClickBanner();
		UIOpsEventWindow events = GameRun.Opened<UIOpsEventWindow>();
		events.OnTapBanner();
		Loaded(CommonDefaines.EVENT_URL);
		events.OnOk();

		ItemTests.Menu(UIOpsMenuWindow.ButtonId.Gacha);
		Assert.True(GameRun.UntilScene(SceneId.Gacha));
		List<GachaNode> nodes = GameRun.Field<List<GachaNode>>(GameRun.Field<GachaManager>(UnityEngine.Object.FindObjectOfType<GachaController>(), "m_GachaMng"), "m_GachaNodeList");
		Assert.True(GameRun.Until(() => nodes.Count > 0));
		OptionTests.Shown();
		GameRun.Field<Button>(nodes[0], "m_DetailBtn").onClick.Invoke();
		Loaded(string.Format(CommonDefaines.GACHA_URL_FORMAT, 1));

		GameRun.Field<Button>(FooterManager.instance, "m_ProfileButton").onClick.Invoke();
		Assert.True(GameRun.UntilScene(SceneId.Profile));
		OptionTests.Shown();
		UiProfile profile = UnityEngine.Object.FindObjectOfType<UiProfile>();
		profile.OnClickNotice();
		Loaded(CommonDefaines.NOTICE_URL);
		profile.OnClickOption();
		Assert.True(GameRun.UntilScene(SceneId.Option));
		OptionTests.Shown();
		UiOptionManager option = UnityEngine.Object.FindObjectOfType<UiOptionManager>();
		string[,] links =
		{
			{ "m_HelpBtn", CommonDefaines.HELP_URL }, { "m_InquiryBtn", CommonDefaines.CONTACT_URL },
			{ "m_TOUBtn", CommonDefaines.TERMS_OF_SERVICE_URL }, { "m_SpecialCommercialCodeBtn", CommonDefaines.TRADING_URL },
			{ "m_FundSettlementMethodBtn", CommonDefaines.FUND_SETTLEMENT_URL }, { "m_LicenseBtn", CommonDefaines.LICENSE_URL },
			{ "m_PrivacyBtn", CommonDefaines.PRIVACY_URL },
		};
		for (int i = 0; i < links.GetLength(0); i++)
		{
			GameRun.Field<Button>(option, links[i, 0]).onClick.Invoke();
			Loaded(links[i, 1]);
		}
	}
}
