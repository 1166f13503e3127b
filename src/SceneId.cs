/// <summary>シーンのID</summary>
public enum SceneId {
	/// <summary>
	/// Boot is 0 and the rest count up by position to 16, so reordering shifts every later ID.
	/// </summary>
	Boot = 0,		//!< boot_scene
	Title,			//!< title_scene
	UserRegister,	//!< user_register
	DataSetup,		//!< data_setup_scene
	Ops,			//!< ops_scene
	Battle,			//!< battle_scene
	HelloWalk,		//!< hello_walk_scene
	CharaList,		//!< chara_list_scene
	CharaDetail,	//!< chara_detail_scene
	BattleResult,	//!< battle_result_scene
	ItemList,		//!< item_list_scene
	PresentBox,		//!< present_box_scene
	Profile,		//!< profile_scene
	Gacha,			//!< gacha_scene
	Shop,			//!< shop_scene
	Option,			//!< option_scene
	MatsuBoxAnim,	//!< matsu_box_anim_scene
}
