// Stands in for the Adfurikun movie-ad SDK manager: no ad is ever prepared or played, so no reward
// is granted. Like the SDK's manager it stays across scene loads (the Ops scene reads it).
using System;

/// <summary>
/// The ad manager: it never has a movie ready.
/// </summary>
public class AdfurikunManager : calvonor.SingletonMono<AdfurikunManager>
{
	/// <summary>
	/// How a movie reward ended.
	/// </summary>
	public enum MovieRewardResult
	{
		/// <summary>The movie was watched to the end.</summary>
		Completion,
		/// <summary>The movie was stopped.</summary>
		Cancel,
		/// <summary>The movie could not be played.</summary>
		Error,
	}

	/// <summary>
	/// Always false: no movie is ready.
	/// </summary>
	public bool isPreparedMovieReward
	{
		get { return false; }
	}

	/// <summary>
	/// Always false: no movie is playing.
	/// </summary>
	public bool isWatchingMovieReward
	{
		get { return false; }
	}

	/// <summary>
	/// Keeps the manager across scene loads.
	/// </summary>
	protected override void InitializeSingleton()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Plays nothing and reports Error at once.
	/// </summary>
	public void PlayMovieReward(Action<MovieRewardResult> onResult)
	{
		onResult(MovieRewardResult.Error);
	}
}
