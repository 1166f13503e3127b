/// <summary>チュートリアル種別</summary>
public enum TutorialType {
	None				= 0,	//!< 無し
	Ops,						//!< OPS
	Battle,						//!< バトル
	HalloWork,					//!< 捕獲
	DTX,						//!< DTX作成
	Battle_CatchMiss,			//!< バトルミス
	Ops_BattleEnd,				//!< バトル終了
	MatsuBox,					//!< マツボックス
	HalloWork_MovingSelect,		//!< ハロワ・カード選択
	HalloWork_Finish,			//!< ハロワ・終了画面

	/// <summary>
	/// Pinned at 100, apart from the 0 to 9 run above.
	/// </summary>
	JiisikiFirstUse	= 100,		//!< ジイシキ初回使用
}
