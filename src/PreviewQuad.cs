/*
 * Scales a quad to fill an orthographic camera's view, so a photo texture set on its material
 * fills the screen.
 */
using UnityEngine;

/// <summary>
/// プレビュー用のQuad
/// 撮影された写真の確認用に表示する
/// </summary>
public class PreviewQuad : MonoBehaviour {
	public Camera m_TargetCamera;
	
	private void Start() {
		UpdateScale();
	}

	[ContextMenu("execute")]
	private void UpdateScale() {
		if (m_TargetCamera == null) {
			m_TargetCamera = Camera.main;
		}

		// カメラが描画するオブジェクトの高さは、orthographicSizeの２倍
		float measureHeight = m_TargetCamera.orthographicSize * 2;
		// カメラの描画できる領域のアスペクト比を参考に、幅を求める
		float measureWidth = measureHeight * m_TargetCamera.aspect;
		// 算出した幅と高さに合わせて更新する
		transform.localScale = new Vector3(measureWidth, measureHeight, 0);
	}

	/// <summary>
	/// The texture is set only if a Renderer is present.
	/// </summary>
	public void SetTexture(Texture i_texture) {
		Renderer renderer = gameObject.GetComponent<Renderer>();
		if (renderer) {
			renderer.material.mainTexture = i_texture;
		}
	}
}
