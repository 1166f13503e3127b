/*
 * A Unity component whose Start and Update methods do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helloworld用の詳細表示スクリプトです。
/// </summary>
public class UiHelloWalk_DetailedScreen : MonoBehaviour {
	
	void Start () {
	}
	
	void Update () {
	}
}
