using UnityEngine;
using calvonor;

/// <summary>
/// データセットアップシーンの制御
/// Brings the master data up to date behind the connecting indicator, then goes on to the ops
/// screen, which hides the indicator, fades in and starts its tutorial when it has not been seen;
/// a battle left by a restart is offered first, and resumed in the battle scene.
/// </summary>
public class DataSetupController : MonoBehaviour
{
	[SerializeField, Tooltip("戦闘復帰OK/NGウインドウ")]
	private BattleReturnConfirmWindow m_BattleReturnConfirmWindow;

	void Start()
	{
		// 接続中表示
		SingletonMono<NetworkIndicator>.instance.Disp();

		// マスターデータ更新
		Singleton<MasterDataManager>.instance.UpdateData(OnFinishUpdateData);
	}

	/// <summary>
	/// マスターデータ更新終了
	/// A network failure never arrives here: CommonObject has already shown its error dialog.
	/// </summary>
	private void OnFinishUpdateData(bool result)
	{
		if (result)
		{
			// 課金アイテムをストアに登録して初期化 (the shop lists only products of a started store)
			foreach (ProductData product in Singleton<MasterDataManager>.instance.GetProductDataList())
			{
				Singleton<PurchaseManager>.instance.AddProduct(product.common_id, UnityEngine.Purchasing.ProductType.Consumable, "AppleAppStore", product.common_id);
				Singleton<PurchaseManager>.instance.AddProduct(product.common_id, UnityEngine.Purchasing.ProductType.Consumable, "GooglePlay", product.common_id);
			}
			Singleton<PurchaseManager>.instance.Initialize();

			// 取得したGPS情報で速度計測を再開 (the title stopped it until the data was set up)
			SingletonMono<MoveSpeedManager>.instance.activeGpsinfoUpdate = true;

			// 戦闘復帰: the server may have cleared the battle (is_clear_battle)
			GameDataManager data = Singleton<GameDataManager>.instance;
			if (data.isClearBattleReturn)
			{
				data.ClearBattleReturnData();
			}
			if (data.IsBattleReturn())
			{
				SingletonMono<NetworkIndicator>.instance.Undisp(() =>
				{
					BattleReturnConfirmWindow window = Instantiate(m_BattleReturnConfirmWindow);
					window.onOk = () =>
					{
						window.onClosed = () => SingletonMono<soltazo.SceneManager>.instance.LoadScene(SceneId.Battle);
						window.Close();
					};
					window.onCancel = () =>
					{
						data.ClearBattleReturnData();
						window.onClosed = () => SingletonMono<soltazo.SceneManager>.instance.LoadScene(SceneId.Ops);
						window.Close();
					};
					window.Open();
				});
				return;
			}

			// The indicator stays shown; OpsMain hides it before its fade in.
			SingletonMono<soltazo.SceneManager>.instance.LoadScene(SceneId.Ops);
			return;
		}

		SingletonMono<NetworkIndicator>.instance.Undisp(() =>
		{
			SystemDialogError dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogError();
			dialog.SetText("データの取得に失敗しました\n\nタイトルに戻ります");
			dialog.onOk = () =>
			{
				SingletonMono<FadeManager>.instance.Play(FadeManager.Type.BLACK_IN_OUT_FAST, () =>
				{
					SingletonMono<soltazo.SceneManager>.instance.LoadScene(SceneId.Title, true);
				});
			};
			dialog.Open();
		});
	}
}
