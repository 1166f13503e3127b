/*
 * Chooses a morning or night set of map materials and applies it once when the component wakes.
 * The set is fixed by the inspector setting or, in Time mode, by the device's current hour. The
 * chosen set first copies its materials. The copies then go to the land and cloud renderers and to
 * fixed slots of the map's first five layers. The fog color is set for the whole scene, and the
 * night set also turns off the cloud renderer's RotateClouds component.
 */
using System;
using GoMap;
using UnityEngine;

public class MapTextureController : MonoBehaviour {

    // 変更タイプ
    public enum ChangeType {
        Time,       // 時間にあわせて
        Morning,    // 朝
        Night,      // 夜
    }

    /// <summary>
    /// One themed set of materials plus a fog color, filled in the inspector for both m_Morning and
    /// m_Night.
    /// </summary>
    [System.Serializable]
    public class MapOptions {
        public Material clouds;     // 雲部分
        public Material building;   // ビルの屋上部分
        public Material ground;     // 地面
        public Material park;       // 公園
        public Material road;       // 道路
        public Material roadSide;   // 道路のアウトライン
        public Material path;       // 歩道
        public Material pathSide;   // 歩道のアウトランイン
        public Material rail;       // 線路
        public Material waterSide;  // 水辺

        public Color fogColor;      // フォグカラー
        /// <summary>
        /// Set after the first copy, so repeated calls keep the same copies instead of copying the
        /// copies.
        /// </summary>
        private bool isInstantiated = false;
        /// <summary>
        /// 自身のデータをインスタンス化し、
        /// 自身への影響を回避
        /// </summary>
        public void Instantiate(){
            // Object.Instantiate on a material makes a new material, so later edits leave the
            // project's assets untouched. fogColor is a struct and needs no copy.
            if(!this.isInstantiated){
                clouds = GameObject.Instantiate(clouds);
                building = GameObject.Instantiate(building);
                ground = GameObject.Instantiate(ground);
                park = GameObject.Instantiate(park);
                road = GameObject.Instantiate(road);
                roadSide = GameObject.Instantiate(roadSide);
                path = GameObject.Instantiate(path);
                pathSide = GameObject.Instantiate(pathSide);
                rail = GameObject.Instantiate(rail);
                waterSide = GameObject.Instantiate(waterSide);
                this.isInstantiated = true;
            }
        }
    }

    [Tooltip("GOマップ")]
    [SerializeField]
    private GOMap m_GOMap;

    [SerializeField]
    [Tooltip("変更タイプ")]
    private ChangeType m_ChangeType;

    [Tooltip("地面のレンダラ")]
    [SerializeField]
    private Renderer m_LandRenderer;

    [Tooltip("雲のレンダラ")]
    [SerializeField]
    private Renderer m_CloudsRenderer;

    [SerializeField]
    [Tooltip("朝テクスチャ")]
    private MapOptions m_Morning;

    [Tooltip("夜テクスチャ")]
    [SerializeField]
    private MapOptions m_Night;

    public void Awake() {
        ChangeMapTexture( m_GOMap.layers );
    }

    /// <summary>
    /// Indexes layers 0 to 4 directly, so the array needs at least five entries. Layer 1 needs at
    /// least two rendering options and layer 4 at least five; fewer throws an index exception.
    /// </summary>
    public void ChangeMapTexture( Layer[] i_layers ) {
        
        MapOptions map = GetChangeMapOptions();
        Layer layer = null;
        RenderingOptions renderOptions = null;

        // マテリアルをインスタンス化し影響の回避を行う
        map.Instantiate();

        m_LandRenderer.material = map.ground;
        m_CloudsRenderer.material = map.clouds;

        layer = i_layers[0];
        layer.defaultMaterial = map.building;

        layer = i_layers[1];
        layer.defaultMaterial = map.park;
        renderOptions = layer.renderingOptions[0];
        renderOptions.material = map.path;
        renderOptions = layer.renderingOptions[1];
        renderOptions.material = map.path;

        layer = i_layers[2];
        layer.defaultMaterial = map.waterSide;

        layer = i_layers[3];
        layer.defaultMaterial = map.ground;

        // Options 0 to 2 get the road material and outline, option 3 the path pair, and option 4
        // only the rail material, with its outline left as configured.
        layer = i_layers[4];
        layer.defaultMaterial = map.road;
        layer.defaultOutline = map.roadSide;
        renderOptions = layer.renderingOptions[0];
        renderOptions.material = map.road;
        renderOptions.outlineMaterial = map.roadSide;
        renderOptions = layer.renderingOptions[1];
        renderOptions.material = map.road;
        renderOptions.outlineMaterial = map.roadSide;
        renderOptions = layer.renderingOptions[2];
        renderOptions.material = map.road;
        renderOptions.outlineMaterial = map.roadSide;
        renderOptions = layer.renderingOptions[3];
        renderOptions.material = map.path;
        renderOptions.outlineMaterial = map.pathSide;
        renderOptions = layer.renderingOptions[4];
        renderOptions.material = map.rail;

        RenderSettings.fogColor = map.fogColor;

        // Compares by reference, so this runs only when the night set was chosen, whether by mode
        // or by clock.
        if ( map == m_Night ) {
            var rotate = m_CloudsRenderer.GetComponent<RotateClouds>();
            rotate.enabled = false;
        }
    }

    //
    // 変更するマップのオプションを取得する.
    //
    private MapOptions GetChangeMapOptions() {
        // Time has no case here and falls through to the clock check below.
        switch ( m_ChangeType ) {
        case ChangeType.Morning: return m_Morning;
        case ChangeType.Night: return m_Night;
        }
        
        int time = DateTime.Now.Hour;
        // Hours 6 to 17 give morning: at 17:59 the hour is 17 and gives morning, at 18:00 it is 18
        // and gives night, and at 05:30 it is 5 and gives night.
        if ( time >= 6 && time < 18 ) return m_Morning;
        else return m_Night;
    }
}
