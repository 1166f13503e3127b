using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Paged scroll views (engine stand-in UI): after a drag, PageScrollRect snaps its content to a whole
/// page over its adjust time; a third of a page turns the page; the ends hold.
/// </summary>
public class ScrollTests
{
	// A scroll view whose content grid (blank: 100 pixel cells, no spacing) holds the pages.
	static PageScrollRect OpenPages(int pages)
	{
		Host.Reset();
		Host.unpaced = true;
		Host.RegisterScene(901, typeof(PageScrollRect));
		Host.LoadScene(901);
		PageScrollRect scroll = Object.FindObjectOfType<PageScrollRect>();
		for (int i = 0; i < pages; i++)
		{
			new GameObject("page" + i).transform.SetParent(scroll.content, false);
		}
		Host.Step();
		return scroll;
	}

	static void Drag(PageScrollRect scroll, float dx)
	{
		PointerEventData data = new PointerEventData(null);
		scroll.OnBeginDrag(data);
		data.delta = new Vector2(dx, 0f);
		scroll.OnDrag(data);
		scroll.OnEndDrag(data);
	}

	static bool SnapsTo(PageScrollRect scroll, float x)
	{
		return Host.RunUntil(() => scroll.content.anchoredPosition.x == x, 2f);
	}

	[Fact]
	public void DragSnapsToTheNearestPageOverTheAdjustTime()
	{
		PageScrollRect scroll = OpenPages(3);
		Drag(scroll, -60f);
		float start = Time.time;

		Assert.Equal(-60f, scroll.content.anchoredPosition.x);
		Assert.True(SnapsTo(scroll, -100f));
		Assert.True(Time.time - start >= scroll.m_AdjustTime - 0.001f);
		Assert.Equal(0f, scroll.content.anchoredPosition.y);
	}

	[Fact]
	public void AThirdOfAPageTurnsItAndTheEndsHold()
	{
		PageScrollRect scroll = OpenPages(3);

		Drag(scroll, -40f);
		Assert.True(SnapsTo(scroll, -100f));
		Drag(scroll, -500f);
		Assert.True(SnapsTo(scroll, -200f));
		Drag(scroll, 20f);
		Assert.True(SnapsTo(scroll, -200f));
		scroll.ScrollRight();
		scroll.ScrollLeft();
		Assert.True(SnapsTo(scroll, -100f));
	}
}
