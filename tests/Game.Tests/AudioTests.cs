using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Audio: AudioManager made by CommonObject, its BGM and SE channels found under the prefab's
/// roots; the BGM handed between two channels with a fade as the scenes change; SE channels in turn and
/// PlaySeObject stopping the sound it played. (Volumes saved in options and applied at boot: OptionTests.)
/// </summary>
[Collection("Server")]
public class AudioTests
{
	public AudioTests(GameServerFixture server)
	{
	}

	static AudioSource Source(string list, int channel)
	{
		return GameRun.Field<AudioSource>(GameRun.Field<List<AudioSourceController>>(AudioManager.instance, list)[channel], "m_Source");
	}

	static string Clip(AudioSource source)
	{
		return source.clip == null ? null : source.clip.name;
	}

	[Fact]
	public void BgmMovesToTheOtherChannelWithAFadeAndTheSameTrackGoesOn()
	{
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		OpsTests.TapThrough(GameRun.Opened<Tutorial>());
		Assert.True(GameRun.Until(() => Source("m_BgmSourceList", 1).isPlaying));
		Assert.Equal(BgmId.OPS, Clip(Source("m_BgmSourceList", 1)));
		// The scene's BGM sources loop: the track goes on.
		GameRun.Until(() => false, 3f);
		Assert.True(Source("m_BgmSourceList", 1).isPlaying);

		OptionTests.Shown();
		GameRun.Field<Button>(FooterManager.instance, "m_ProfileButton").onClick.Invoke();
		Assert.True(GameRun.UntilScene(SceneId.Profile));
		// The profile's track fades in on channel 0 while the map's fades out on channel 1 and stops.
		AudioSource next = Source("m_BgmSourceList", 0);
		AudioSource prev = Source("m_BgmSourceList", 1);
		Assert.True(GameRun.Until(() => Clip(next) == BgmId.INVENTORY));
		Assert.True(next.isPlaying && next.volume < 1f);
		Assert.True(GameRun.Until(() => !prev.isPlaying));
		Assert.Null(prev.clip);
		Assert.True(GameRun.Until(() => next.volume == 1f));

		// The option scene asks for the same track: it goes on where it is.
		OptionTests.Shown();
		Object.FindObjectOfType<UiProfile>().OnClickOption();
		Assert.True(GameRun.UntilScene(SceneId.Option));
		GameRun.Until(() => false, 0.3f);
		Assert.True(next.isPlaying);
		Assert.Equal(1f, next.volume);
		Assert.False(prev.isPlaying);
	}

	[Fact]
	public void SeTakesTheChannelsInTurnAndPlaySeObjectStopsItsOwn()
	{
		GameRun.NewDataFolder();
		GameRun.Boot();
		Assert.True(GameRun.UntilScene(SceneId.Title));
		AudioManager audio = AudioManager.instance;
		Assert.Equal(2, audio.seChannelNum);
		GameRun.Until(() => !audio.IsPlayingSe(0) && !audio.IsPlayingSe(1));

		// A sound the game plays (an animation event) on each channel in turn.
		PlaySeObject player = new GameObject("se").AddComponent<PlaySeObject>();
		int first = audio.PlaySe(SeId.SYS_CANCEL);
		player.PlaySe(SeId.SYS_DECIDE);
		Assert.True(audio.IsPlayingSe(0) && audio.IsPlayingSe(1));
		Assert.Equal(SeId.SYS_DECIDE, Clip(Source("m_SeSourceList", 1 - first)));

		// A sound it did not play stops nothing; its own stops only its channel.
		player.StopSe(SeId.SYS_CANCEL);
		Assert.True(audio.IsPlayingSe(1 - first));
		player.StopSe(SeId.SYS_DECIDE);
		Assert.False(audio.IsPlayingSe(1 - first));
		Assert.True(audio.IsPlayingSe(first));
	}
}
