/*
 * Tints the icon by setting the mesh's second material to the color listed for the given type; a
 * renderer with fewer than two materials is left alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレイヤーアイコンを管理するクラスです.
/// </summary>
public class PlayerIconObject : MonoBehaviour
{
	[Serializable]
	public class ColorInfo
	{
		public MatsuType matsuType;
		public Color color;
	}

	[Tooltip("メッシュレンダラ")]
	[SerializeField]
	private MeshRenderer m_MeshRenderer;
	[Tooltip("カラー情報")]
	[SerializeField]
	private List<ColorInfo> m_ColorInfoList;

	public void SetMatsuType(MatsuType matsuType)
	{
		if (m_MeshRenderer == null || m_MeshRenderer.materials.Length < 2)
		{
			return;
		}

		Material colorMaterial = m_MeshRenderer.materials[1];
		if (colorMaterial == null)
		{
			return;
		}

		// The first matching entry wins, and an unlisted type keeps the current color.
		foreach (var colorInfo in m_ColorInfoList)
		{
			if (colorInfo.matsuType == matsuType)
			{
				colorMaterial.color = colorInfo.color;
				break;
			}
		}
	}
}
