/*
 * Each test restarts the common object, then drives real frames through GameRun.Until, which polls
 * a condition until it holds or a time limit in seconds runs out. Callbacks write to local lists
 * or flags, so the asserts check both the order of events and the visible state, such as
 * interactability and activeSelf.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>
/// Own managers (used by every screen): a window made by CommonObject opens and closes through
/// WindowBase with its events in order; FadeManager runs its finish action once the fade has ended.
/// </summary>
public class WindowTests
{
	[Fact]
	public void ADialogRaisesItsEventsInOrderAndIsDestroyedAfterOk()
	{
		MasterDataTests.StartCommonObject();
		List<string> events = new List<string>();
		SystemDialogOk dialog = CommonObject.instance.CreateSystemDialogOk();
		dialog.onBeginOpen = () => events.Add("beginOpen");
		dialog.onOpened = () => events.Add("opened");
		dialog.onOk = () => events.Add("ok");
		dialog.onBeginClose = () => events.Add("beginClose");
		dialog.onClosed = () => events.Add("closed");
		dialog.SetText("text");

		dialog.Open();
		// Open does not make the dialog interactable at once; that happens only by the time
		// onOpened has fired.
		Assert.False(dialog.canvasGroup.interactable);
		Assert.True(GameRun.Until(() => events.Contains("opened"), 5f));
		Assert.True(dialog.canvasGroup.interactable);

		dialog.OnOk();
		// Waiting for null relies on Unity's equality, which reports a destroyed object as null.
		Assert.True(GameRun.Until(() => dialog == null, 5f));
		Assert.Equal(new List<string> { "beginOpen", "opened", "ok", "beginClose", "closed" }, events);
	}

	[Fact]
	public void ADialogThatDoesNotCloseItselfStaysOpenAndIsOnlyHiddenWhenClosed()
	{
		MasterDataTests.StartCommonObject();
		bool closed = false;
		SystemDialogError dialog = CommonObject.instance.CreateSystemDialogError();
		dialog.isNotAutoClose = true;
		dialog.closeType = WindowBase.CloseType.Disable;
		dialog.onClosed = () => closed = true;
		dialog.Open();
		GameRun.Until(() => dialog.canvasGroup.interactable, 5f);

		dialog.OnOk();
		// The result is ignored; the half-second wait only gives OnOk time to close the dialog if
		// it would.
		GameRun.Until(() => closed, 0.5f);
		Assert.False(closed);
		Assert.True(dialog.gameObject.activeSelf);

		dialog.Close();
		Assert.True(GameRun.Until(() => closed, 5f));
		// This always-false wait lets a further 0.1 seconds pass, so the check sees that Disable
		// hides the dialog rather than destroying it.
		GameRun.Until(() => false, 0.1f);
		Assert.True(dialog != null);
		Assert.False(dialog.gameObject.activeSelf);
	}

	[Fact]
	public void FadeCallsItsActionAfterTheFadeAndAReplacedFadeDoesNot()
	{
		MasterDataTests.StartCommonObject();
		FadeManager fade = FadeManager.instance;
		int finished = 0;
		fade.Play(FadeManager.Type.OUT, 0.3f, () => finished++);
		// 0.1 seconds into a 0.3-second fade, the action must not have run yet.
		GameRun.Until(() => false, 0.1f);
		Assert.Equal(0, finished);
		Assert.True(GameRun.Until(() => finished == 1, 5f));
		Assert.Equal(1f, fade.GetColor().a);

		// A fade in started while another fade runs replaces it: only the second action runs.
		bool first = false;
		bool second = false;
		fade.Play(FadeManager.Type.OUT, 0.3f, () => first = true);
		fade.Play(FadeManager.Type.IN, () => second = true);
		Assert.True(GameRun.Until(() => second, 5f));
		// Waiting past the replaced fade's 0.3 seconds shows its action was dropped, not just
		// delayed.
		GameRun.Until(() => false, 0.4f);
		Assert.False(first);
		Assert.Equal(0f, fade.GetColor().a);
		Assert.Equal(1, finished);
	}
}
