/*
 * Plays a scripted opening animation on a UI element. Setup takes the RectTransform to move and
 * two Images: a front overlay that starts transparent and a back overlay that starts black. Play
 * looks up an effect by id and runs its steps in order in one coroutine. A step either lerps the
 * element's local position or flashes the front image to white and back. During the final step the
 * back image fades to clear at the same time. Setup must run before Play, because the coroutines
 * use the references it stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

	public class MatsuStartingEffect : MonoBehaviour
	{
		public enum Type : int
		{
			None,
			Move,
			Flash,
		}
		[System.Serializable]
		public class EffectItem
		{
			public int				effectId;
			public bool				isFolodout;
			/// <summary>
			/// A new effect starts with one default step of type None and time 0, which the switch
			/// in the coroutine passes over.
			/// </summary>
			public List<OrderItem>	order = new List<OrderItem> { new OrderItem() };
			public int				insertIndex;
			public int				removeIndex;
		}
		[System.Serializable]
		public class OrderItem
		{
			public MatsuStartingEffect.Type	type;
			public float					time;
			public Vector3					start;
			public Vector3					target;
			public bool						isFolodout;
		}

		[HideInInspector]
		public List<EffectItem>	m_Effects;

		private RectTransform	m_TargetRT;
		private Image			m_FrontImage;
		private Image			m_BackImage;

		private OrderItem		m_CurrItem;
		private OrderItem		m_NextItem;

		private bool			m_IsPlay =	false;

		public	List<EffectItem>	effects
		{
			get { return m_Effects; }
		}

		public bool	isPlay
		{
			get { return m_IsPlay; }
		}

		public void	Setup(RectTransform i_targetRT, Image i_front, Image i_back)
		{
			m_TargetRT = i_targetRT;

			m_FrontImage = i_front;
			m_BackImage	= i_back;

			m_FrontImage.color = Color.clear;
			m_BackImage.color = Color.black;

			m_FrontImage.gameObject.SetActive(true);
			m_BackImage.gameObject.SetActive(true);
		}

		public void Play(int i_effectId, UnityAction i_finishAction = null)
		{
			// An unknown id gives null from Find, so nothing plays and the finish callback is
			// never invoked.
			EffectItem	exe = m_Effects.Find(e => e.effectId == i_effectId);
			if (exe != null)
			{
				StartCoroutine(CoPlayStartingEffect(exe.order, i_finishAction));
			}
		}

		private IEnumerator	CoPlayStartingEffect(List<OrderItem> i_order, UnityAction i_finishAction)
		{
			m_IsPlay = true;

			for (int i = 0; i < i_order.Count; i++)
			{
				m_CurrItem = i_order[i];
				// With three steps, indices 0 and 1 get a next step and index 2 gets null, which
				// marks it as the last one.
				m_NextItem = i + 1 >= i_order.Count ? null : i_order[i + 1];

				bool	isLast = m_NextItem == null;

				if (isLast == true)
				{
					// Started without a yield, so the back image fades from black to clear
					// alongside the last step and over the same duration.
					StartCoroutine(CoColorLerp(m_BackImage, Color.clear, m_CurrItem.time));
				}

				switch (m_CurrItem.type)
				{
				case Type.Move	:
					yield return	CoMove(m_CurrItem, m_NextItem);
					break;

				case Type.Flash	:
					yield return	CoFlash(m_CurrItem, m_NextItem);
					break;
				}
			}

			m_IsPlay = false;

			if (i_finishAction != null)
			{
				i_finishAction();
			}
		}

		private IEnumerator	CoMove(OrderItem i_currItem, OrderItem i_nextItem)
		{
			m_TargetRT.localPosition = i_currItem.start;

			float		elapsedTime = 0.0f;
			Vector3		currPos = i_currItem.start;
			Vector3		targetPos = i_currItem.target;

			while (elapsedTime < i_currItem.time)
			{
				// The fraction elapsedTime/time rises from 0 toward 1 but never reaches 1 inside
				// the loop, which is why the position is set to target afterwards; a time of 0
				// skips the loop and places the element at target at once.
				m_TargetRT.localPosition = Vector3.Lerp(currPos, targetPos, elapsedTime / i_currItem.time);

				elapsedTime += Time.deltaTime;

				yield return	new WaitForEndOfFrame();
			}

			m_TargetRT.localPosition = i_currItem.target;
		}

		private IEnumerator	CoFlash(OrderItem i_currItem, OrderItem i_nextItem)
		{
			// Each half of the flash takes half the step time, e.g. 1.0 gives 0.5 to fade in to
			// white and 0.5 to fade out.
			float	targetTime = i_currItem.time / 2.0f;

			yield return	CoColorLerp(m_FrontImage, Color.white, targetTime);
			// The element jumps to the next Move's start while the front image is fully white, so
			// the jump is hidden.
			if (i_nextItem != null && i_nextItem.type == Type.Move)
			{
				m_TargetRT.localPosition = i_nextItem.start;
			}

			yield return	CoColorLerp(m_FrontImage, Color.clear, targetTime);
		}

		private IEnumerator	CoColorLerp(Image i_image, Color i_target, float i_time)
		{
			float	elapsedTime = 0.0f;
			Color	currColor = i_image.color;

			while (elapsedTime < i_time)
			{
				i_image.color = Color.Lerp(currColor, i_target, elapsedTime / i_time);

				elapsedTime += Time.deltaTime;

				yield return	new WaitForEndOfFrame();
			}

			i_image.color = i_target;
		}
	}
