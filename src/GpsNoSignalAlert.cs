/*
 * Window that sets its close type to Disable as soon as it wakes.
 */
using UnityEngine;


public class GpsNoSignalAlert : WindowBase {

    void Awake()
    {

        // 閉じられない
        closeType = CloseType.Disable;
    }
}
