using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Web view (job 26): WebviewManager, made by CommonObject at boot, opens a page in its WebviewWindow and
/// loads it in the web view plug-in (WebViewObject stand-in) on the platforms the plug-in supports.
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
		Application.platform = RuntimePlatform.IPhonePlayer;
		try
		{
			manager.onClose = () => closed++;
			manager.Open("https://example.com/help page");
			Assert.True(GameRun.Until(() => view.visibility));
			// Spaces escaped, the hour's time stamp appended.
			Assert.Matches(new Regex(@"^https://example\.com/help%20page\?p=\d{12}$"), view.url);
			Assert.NotNull(view.margins);

			// A second page while one is open is not loaded.
			string url = view.url;
			manager.Open("https://example.com/other");
			GameRun.Until(() => false, 0.5f);
			Assert.Equal(url, view.url);

			// The window's OK closes it: the view hidden, the callback run once.
			window.OnOk();
			Assert.True(GameRun.Until(() => !window.gameObject.activeSelf));
			Assert.False(view.visibility);
			Assert.False(view.gameObject.activeSelf);
			Assert.Equal(1, closed);

			// Another page opens after that.
			manager.Open("https://example.com/other");
			Assert.True(GameRun.Until(() => view.visibility));
			Assert.StartsWith("https://example.com/other?p=", view.url);
		}
		finally
		{
			Application.platform = RuntimePlatform.LinuxPlayer;
		}
	}
}
