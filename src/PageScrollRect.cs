/*
 * Extends the UI scroll view so the content always comes to rest on a whole page of the
 * GridLayoutGroup on its content, where one page is one cell plus spacing. OnEndDrag and the four
 * Scroll methods each choose a clamped page index and call AdjustPosition, which records a start
 * and target position. LateUpdate then moves the content between them over m_AdjustTime seconds.
 * Pages to the right sit at negative anchored x and pages downward at positive anchored y, which
 * is why the two axes use opposite signs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// ページ送りスクロールビュー.
/// </summary>
public class PageScrollRect : ScrollRect
{
	[Tooltip("ページ調整時間")]
	[SerializeField]
	public float m_AdjustTime = 0.2f;

	GridLayoutGroup m_Grid;
	Vector2 m_PageSize;
	bool m_IsAdjusting;
	float m_AdjustProgress;
	Vector2 m_PositionFrom;
	Vector2 m_PositionTo;
	Vector2 m_DragBeginAnchoredPosition;
	int m_pageIndexX;
	int m_pageIndexY;

	public int pageNumX
	{
		// Rounds the grid's preferred width, minus left padding, into pages, and is never below 1.
		// Example: width 650, padding 10, page 200 gives 640 / 200 = 3.2, so 3 pages.
		get { return m_PageSize.x > 0 ? Mathf.Max(1, Mathf.RoundToInt((m_Grid.preferredWidth - m_Grid.padding.left) / m_PageSize.x)) : 1; }
	}

	public int pageNumY
	{
		get { return m_PageSize.y > 0 ? Mathf.Max(1, Mathf.RoundToInt((m_Grid.preferredHeight - m_Grid.padding.top) / m_PageSize.y)) : 1; }
	}

	protected override void Awake()
	{
		m_Grid = content.GetComponent<GridLayoutGroup>();
		// Example: cell width 180 and spacing 20 give pages 200 units apart.
		m_PageSize = new Vector2(m_Grid.cellSize.x + m_Grid.spacing.x, m_Grid.cellSize.y + m_Grid.spacing.y);
		m_pageIndexX = 0;
		m_pageIndexY = 0;
		m_IsAdjusting = false;
	}

	protected override void LateUpdate()
	{
		if (!m_IsAdjusting)
		{
			return;
		}

		m_AdjustProgress += Time.deltaTime;

		if (m_AdjustProgress >= m_AdjustTime)
		{
			// Clamping makes the last frame land exactly on the target page.
			m_AdjustProgress = m_AdjustTime;
			content.anchoredPosition = m_PositionTo;
			m_IsAdjusting = false;
		}
		else
		{
			content.anchoredPosition = Vector2.Lerp(m_PositionFrom, m_PositionTo, m_AdjustProgress / m_AdjustTime);
		}
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		m_DragBeginAnchoredPosition = content.anchoredPosition;
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
		// Stops the inertia left by the base drag, so that velocity does not fight the snap
		// animation.
		StopMovement();

		Vector2 gap = content.anchoredPosition - m_DragBeginAnchoredPosition;
		// The nearest page to where the content was released.
		int pageIndexX = Mathf.RoundToInt(-content.anchoredPosition.x / m_PageSize.x);
		int pageIndexY = Mathf.RoundToInt(content.anchoredPosition.y / m_PageSize.y);

		// A drag that still rounds to the current page but moved at least a third of a page steps
		// one page against the drag direction. Example: page 200, index 0, released at x = -80:
		// round(0.4) = 0 and |-80| >= 66.7, so the index becomes 0 - (-1) = 1.
		if (pageIndexX == m_pageIndexX && Mathf.Abs(gap.x) >= m_PageSize.x / 3f)
		{
			pageIndexX -= (int)Mathf.Sign(gap.x);
		}

		if (pageIndexY == m_pageIndexY && Mathf.Abs(gap.y) >= m_PageSize.y / 3f)
		{
			pageIndexY += (int)Mathf.Sign(gap.y);
		}

		m_pageIndexX = Mathf.Clamp(pageIndexX, 0, pageNumX - 1);
		m_pageIndexY = Mathf.Clamp(pageIndexY, 0, pageNumY - 1);

		AdjustPosition();
	}

	public void ScrollLeft()
	{
		m_pageIndexX = Mathf.Clamp(m_pageIndexX - 1, 0, pageNumX - 1);
		AdjustPosition();
	}

	public void ScrollRight()
	{
		m_pageIndexX = Mathf.Clamp(m_pageIndexX + 1, 0, pageNumX - 1);
		AdjustPosition();
	}

	public void ScrollUp()
	{
		m_pageIndexY = Mathf.Clamp(m_pageIndexY - 1, 0, pageNumY - 1);
		AdjustPosition();
	}

	public void ScrollDown()
	{
		m_pageIndexY = Mathf.Clamp(m_pageIndexY + 1, 0, pageNumY - 1);
		AdjustPosition();
	}

	void AdjustPosition()
	{
		// Starting from the current position lets a new call made mid-animation continue smoothly
		// toward the new target.
		m_PositionFrom = content.anchoredPosition;
		m_PositionTo = new Vector2(-m_pageIndexX * m_PageSize.x, m_pageIndexY * m_PageSize.y);
		m_AdjustProgress = 0;
		m_IsAdjusting = true;
	}
}
