using UnityEngine;
using Xunit;

/// <summary>
/// Battle card moves (iTween stand-in): a card thrown away (UICard.Dust through BattleCardAction) moves
/// with iTween to the discard position over the configured time, and counts as acting until then.
/// </summary>
public class BattleCardActionTests
{
	[Fact]
	public void DustedCardMovesOverItsTimeAndStopsActingThere()
	{
		Host.Reset();
		Host.unpaced = true;
		Host.RegisterScene(902, typeof(BattleCardManager));
		Host.LoadScene(902);
		BattleCardOptions options = BattleCardManager.instance.cardOptions;
		UICard card = new GameObject("card").AddComponent<UICard>();
		card.transform.position = new Vector3(0f, 5f, 0f);
		card.Initialize();
		Host.Step();

		float start = Time.time;
		card.Dust();
		Assert.True(card.isAction);
		bool between = false;
		Assert.True(Host.RunUntil(() =>
		{
			float x = card.transform.position.x;
			between |= x < 0f && x > options.dustCardPosX;
			return !card.isAction;
		}, 5f));

		Assert.True(between);
		Assert.True(Time.time - start >= options.dustcardTime);
		// iTween lands within a frame of the action's end.
		Vector3 target = new Vector3(options.dustCardPosX, 5f, 0f);
		Assert.True(Host.RunUntil(() => card.transform.position == target, 0.1f));
	}
}
