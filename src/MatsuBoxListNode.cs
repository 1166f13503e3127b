/*
 * One row in the box list. Setup stores the row index and wires the tap area, SetMBoxData looks up
 * the DTX attached to the box by its id, and UpdateNode redraws the required and remaining
 * distance, the DTX icon and frame, and the unlock marker. SetDtxData replaces only the DTX and
 * redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using soltazo;

public class MatsuBoxListNode : MonoBehaviour
{
    [SerializeField, Tooltip("DTX未設定アイコン")]
    private GameObject m_NotSetDTXIcon;
    [SerializeField, Tooltip("DTX設定アイコン")]
    private GameObject m_DTXIcon;
    [SerializeField, Tooltip("アイコンの枠")]
    private GameObject[] m_IconFrame;
    [SerializeField, Tooltip("開錠可能表示")]
    private GameObject m_OpenLockPossible;
    [SerializeField, Tooltip("残りの距離")]
    private Text m_RemainDistance;
    [SerializeField, Tooltip("必要の距離")]
    private Text m_Distance;
    [SerializeField, Tooltip("松ボックスタップ判定")]
    private Button m_MBoxTapArea;
    [SerializeField, Tooltip("開錠タップ判定")]
    private Button m_OpenLockTapArea;
    
    OwnMboxData m_MBoxData;
    OwnDtxData m_DtxData;
    /// <summary>
    /// Index passed to both tap callbacks; SetObjectIndex changes only sibling order, not this
    /// value.
    /// </summary>
    int m_Index;
    
    const float DISP_DISTANCE_MIN_VALUE = 0.1f;


    public OwnMboxData MBoxData { get { return m_MBoxData; } }
    public OwnDtxData DtxData { get { return m_DtxData; } }

    public void Setup ( OwnMboxData mBoxData, int index, UnityAction<int> action )
    {
      m_Index = index;
      m_MBoxTapArea.onClick.AddListener ( () =>
      {
        action.Invoke ( m_Index );
      } );   
      SetMBoxData( mBoxData );
    }
    public void SetMBoxData ( OwnMboxData mBoxData )
    {
      m_MBoxData  = mBoxData;   
      m_DtxData   = GameDataManager.instance.GetOwnDtxData ( m_MBoxData.id );
      UpdateNode();
    }
    public void SetDtxData( OwnDtxData dtxData )
    {
      m_DtxData   = dtxData;        
      UpdateNode();
    }
    public void SetOpenLockAction( UnityAction<int> action )
    {
      m_OpenLockTapArea.onClick.AddListener ( () =>
      {
        action.Invoke ( m_Index );
      } );
    }
    
    public void SetObjectIndex ( int index )
    {
      this.transform.SetSiblingIndex ( index );
    }
    
    public void DestroyObj()
    {
    }
    
    // ノード更新
    void UpdateNode()
    {
      var rerquireDistance  = MasterDataManager.instance.GetCfgMboxRequireDistance ( m_MBoxData.mboxData.rarity );
      var isOpenLock        = false;

      // Required distance is shown divided by 1000 with one decimal, e.g. 2500 becomes 2.5.
      var num = ( float )rerquireDistance / 1000;
      m_Distance.text = string.Format ( "{0}", num.ToString( "F1" ) );
      
      if ( m_DtxData == null )
      {
        m_DTXIcon.SetActive ( false );
        num = 0;
        m_RemainDistance.text = string.Format ( "{0}", num.ToString ( "F1" ) );
        // With no DTX the remaining distance reads 0.0 and the box itself can be tapped; with a
        // DTX attached it cannot.
        m_MBoxTapArea.interactable = true;
      }
      else
      {
        m_DTXIcon.SetActive ( true );
        // A count of -1 shows frame 0, any other count shows frame 1.
        var isNotSet = (m_DtxData.count == -1);
        m_IconFrame[0].SetActive( isNotSet );
        m_IconFrame[1].SetActive(!isNotSet );
        
        if ( m_DtxData.distance >= rerquireDistance )
        {
          // Here num still holds the required value, so once the distance is reached the remaining
          // text equals the required distance.
          isOpenLock = true;        
        }
        else
        {
          num = (float)m_DtxData.distance;
          num /= 100;
          // Floors to one decimal instead of rounding, e.g. 1290 becomes 12.9, then 12, then 1.2,
          // where F1 rounding alone would give 1.3.
          num = Mathf.Floor( num );
          num /= 10;
        }
        
        m_RemainDistance.text = string.Format ( "{0}", num.ToString ( "F1" ) );
        
        m_MBoxTapArea.interactable = false;
      }

      m_OpenLockPossible.SetActive ( isOpenLock );
    }
}
