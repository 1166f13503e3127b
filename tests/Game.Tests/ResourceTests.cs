using UnityEngine;
using Xunit;

/// <summary>
/// Resources: ResourceManager, ResourceLoadOperation and ResourceUtility as the boot scene's
/// CommonObject drives them each frame, with the AssetBundleManager stand-in (every asset a blank
/// placeholder of the type asked): one operation a key, counted unloads, bundles after the frame's
/// update and packaged assets at once; PictureLoader sharing one load and releasing it.
/// </summary>
public class ResourceTests
{
	/// <summary>A name no other test loads (the managers live for the whole run).</summary>
	static string Unique()
	{
		return "Res" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
	}

	[Fact]
	public void BundleAssetLoadsOnTheNextFrameAndPackagedOneAtOnce()
	{
		GameRun.NewDataFolder();
		GameRun.Boot();
		// A character no other test shows (the manager keeps its loads for the whole run).
		ResourceLoadOperation matsu = ResourceUtility.LoadMatsuPrefabL(40007);
		Assert.IsType<ResourceLoadFromAssetBundleOperation>(matsu);
		Assert.Equal("chara-ich0007-bundle", matsu.resourcePath);
		Assert.Equal("SOLTAZO_P_Ich0007", matsu.assetName);
		Assert.False(matsu.IsDone());
		Host.Step();
		Assert.True(matsu.IsDone());
		Assert.Equal("SOLTAZO_P_Ich0007", matsu.GetAsset<GameObject>().name);
		ResourceUtility.UnloadMatsuPrefabL(40007);

		ResourceLoadOperation bg = ResourceUtility.LoadMatsuDetailBg(MatsuType.Cho, 3);
		Assert.IsType<ResourceLoadFromPackageOperation>(bg);
		Assert.True(bg.IsDone());
		Assert.Equal("CharaWindowBgCho03", bg.GetAsset<GameObject>().name);
		ResourceUtility.UnloadMatsuDetailBg(MatsuType.Cho, 3);
	}

	[Fact]
	public void OneOperationAKeyUntilEveryLoadIsUnloaded()
	{
		ResourceManager manager = ResourceManager.instance;
		string name = Unique();
		ResourceLoadOperation first = manager.LoadAssetAsync("a-bundle", name, typeof(GameObject));
		Assert.Same(first, manager.LoadAssetAsync("a-bundle", name, typeof(Texture)));
		// The same name in another folder is another asset.
		ResourceLoadOperation other = manager.LoadAssetAsync("b-bundle", name, typeof(GameObject));
		Assert.NotSame(first, other);

		manager.RemoveAsset("a-bundle", name);
		Assert.Same(first, manager.LoadAssetAsync("a-bundle", name, typeof(GameObject)));
		manager.RemoveAsset("a-bundle", name);
		manager.RemoveAsset("a-bundle", name);
		Assert.NotSame(first, manager.LoadAssetAsync("a-bundle", name, typeof(GameObject)));
		manager.RemoveAsset("a-bundle", name);
		// An unload of what was never loaded changes nothing.
		manager.RemoveAsset("c-bundle", name);
		manager.RemoveAsset("b-bundle", name);
	}

	static ResourceLoadOperation Operation(PictureLoader loader)
	{
		return GameRun.Field<ResourceLoadOperation>(loader, "m_ResourceLoadOperation");
	}

	[Fact]
	public void PictureLoadersShareOneLoadAndTheLastOneReleasesIt()
	{
		GameRun.NewDataFolder();
		GameRun.Boot();
		string name = Unique();
		PictureLoader first = new GameObject("first").AddComponent<PictureLoader>();
		first.Load(name);
		// A loader on an inactive object loads once it is enabled.
		GameObject hidden = new GameObject("second");
		hidden.SetActive(false);
		PictureLoader second = hidden.AddComponent<PictureLoader>();
		second.Load(name);
		Assert.True(GameRun.Until(() => first.isLoaded, 2f));
		Assert.False(second.isLoaded);
		hidden.SetActive(true);
		Assert.True(GameRun.Until(() => second.isLoaded, 2f));
		Assert.Same(Operation(first), Operation(second));
		Assert.Equal("PIC_" + name + "_P(Clone)", first.transform.GetChild(0).name);
		// A loader keeps its first picture.
		first.Load("Other");
		Assert.Equal(1, first.transform.childCount);

		Object.Destroy(first.gameObject);
		Host.Step();
		ResourceLoadOperation shared = Operation(second);
		Assert.Same(shared, ResourceUtility.LoadPicturePrefab(name));
		ResourceUtility.UnloadPicturePrefab(name);
		Object.Destroy(second.gameObject);
		Host.Step();
		Assert.NotSame(shared, ResourceUtility.LoadPicturePrefab(name));
		ResourceUtility.UnloadPicturePrefab(name);
	}
}
