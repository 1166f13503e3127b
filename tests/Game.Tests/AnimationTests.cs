using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Animation waits (engine stand-in, Animator): AnimTriggerController sets its trigger and, through
/// WaitForAnimation, runs the finish callback once the animator's state has ended, then starts the
/// animation queued behind it.
/// </summary>
public class AnimationTests
{
	[Fact]
	public void FinishRunsWhenTheStateEndsAndTheQueuedAnimationFollows()
	{
		Host.Reset();
		Host.unpaced = true;
		GameObject card = new GameObject("card");
		Animator animator = card.AddComponent<Animator>();
		AnimTriggerController controller = card.AddComponent<AnimTriggerController>();
		controller.Setup(animator,
			new AnimTriggerController.TriggerInfo(1, Animator.StringToHash("Bashi")),
			new AnimTriggerController.TriggerInfo(2, Animator.StringToHash("Out")),
			new AnimTriggerController.TriggerInfo(3, Animator.StringToHash("In")));
		List<int> finished = new List<int>();

		// A Play replaced at once never calls back; one queued behind the playing one starts after it;
		// one whose condition says no when its turn comes is dropped.
		controller.Play(3, () => finished.Add(3));
		controller.Play(1, () => finished.Add(1));
		controller.PlayAdd(2, () => finished.Add(2));
		controller.PlayAdd(3, () => finished.Add(3), () => false);
		Assert.True(controller.isPlay);
		Assert.Equal(Animator.StringToHash("Bashi"), animator.lastTrigger);

		Assert.True(Host.RunUntil(() => finished.Contains(2), 5f));
		for (int i = 0; i < 5; i++)
		{
			Host.Step();
		}
		Assert.Equal(new[] { 1, 2 }, finished);
		Assert.False(controller.isPlay);
		Assert.Equal(2, controller.lastPlayAnimId);
		Assert.Equal(Animator.StringToHash("Out"), animator.lastTrigger);
	}
}
