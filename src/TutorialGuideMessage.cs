/*
 * Sets its WindowBase close type to CloseType.Disable as soon as it wakes.
 */
using UnityEngine;

public class TutorialGuideMessage : WindowBase
{
	public void Awake()
	{
		closeType = CloseType.Disable;
	}
}
