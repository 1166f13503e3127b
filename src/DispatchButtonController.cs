/*
 * Builds one dispatch button under each configured root, gives each its list position as its
 * index, and routes its clicks to HelloWalkManager. All buttons start locked and unselected;
 * SelectFrame then marks at most one button as selected.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class DispatchButtonController : MonoBehaviour
{
    [Tooltip("ボタンルートリスト")]
    [SerializeField]
    private List<Transform> dispatchButtonRootList;
    [Tooltip("派遣ボタン")]
    [SerializeField]
    private DispatchBtn prefabDispatchBtn;
    private List<DispatchBtn> dispatchButtonList = new List<DispatchBtn>();


    public DispatchBtn GetDispatchBtn(int no)
    {
        // An index outside the created buttons returns null, including any call before
        // CreateDispatchButtn.
        if(no >= 0 && no < dispatchButtonList.Count)
        {
            return dispatchButtonList[no];
        }
        return null;
    }
    public void CreateDispatchButtn()
    {
        for(int i = 0; i < dispatchButtonRootList.Count; i++)
        {
            DispatchBtn btnObj = Instantiate(prefabDispatchBtn, dispatchButtonRootList[i], false);
            btnObj.idx = i;
            btnObj.onClickDispatch = OnClickDispatch;
            btnObj.onClickNoDispatch = OnClickNoDispatch;
            btnObj.onClickLock = OnClickLock;
            // Every new button starts in the Lock state until real slot data is applied.
            btnObj.SetState(HakenManager.eStat.Lock,true);
            btnObj.SetSelect(false);
            dispatchButtonList.Add(btnObj);
        }
    }
    public void SelectFrame(int no)
    {
        for(int i = 0; i < dispatchButtonList.Count; i++)
        {
            DispatchBtn btnObj = dispatchButtonList[i];
            // A number that matches no button, such as -1, leaves every button unselected.
            btnObj.SetSelect(i==no);
        }
    }


    private void OnClickDispatch(int no,bool bLongPress)
    {
        
        if (bLongPress)
        {
            calvonor.SingletonMono<HelloWalkManager>.instance.OnDispatchBtnLongPress(no);
        }
        else
        {
            calvonor.SingletonMono<HelloWalkManager>.instance.OnDispatchBtnPress(no);
        }
    }
    private void OnClickNoDispatch(int no)
    {
        // A tap on a slot with no dispatch goes to the same handler as a short click on the icon.
        calvonor.SingletonMono<HelloWalkManager>.instance.OnDispatchBtnPress(no);
    }
    private void OnClickLock(int no)
    {
        // The lock handler sends no slot number.
        calvonor.SingletonMono<HelloWalkManager>.instance.OnDispatchLockBtnPress();
    }
}
