/*
 * Turns six on-screen buttons into held camera controls: pressing one sends a pan axis or zoom
 * step to CameraControl, and releasing it sends zero, so the action lasts only while the button is
 * held down.
 */
using UnityEngine;
using UnityEngine.UI;


public class UGUICameraMove : MonoBehaviour
{

    [SerializeField]
    private Canvas mMain;                   //主画布

    [SerializeField]
    private Button mUPBtn;                  //上移按钮

    [SerializeField]
    private Button mDOWNBtn;                //下移按钮

    [SerializeField]
    private Button mRIGHTBtn;                //右移按钮

    [SerializeField]
    private Button mLEFTBtn;                //左移按钮

    [SerializeField]
    private Button mBIGBtn;                //放大按钮

    [SerializeField]
    private Button mSMALLBtn;                //缩小按钮

    /// <summary>
    /// Every button gets a down handler that starts its action and an up handler that stops it;
    /// without the up handler nothing here resets the value sent on press.
    /// </summary>
    void Start()
    {
        //按钮按下，相机位置发生改变
        EventTriggerListener.Get(mUPBtn.gameObject).onDown = OnUpDownEvent;
        EventTriggerListener.Get(mUPBtn.gameObject).onUp = OnUpUpEvent;
        EventTriggerListener.Get(mDOWNBtn.gameObject).onDown = OnDownDownEvent;
        EventTriggerListener.Get(mDOWNBtn.gameObject).onUp = OnDownUpEvent;
        EventTriggerListener.Get(mRIGHTBtn.gameObject).onDown = OnRightDownEvent;
        EventTriggerListener.Get(mRIGHTBtn.gameObject).onUp = OnRightUpEvent;
        EventTriggerListener.Get(mLEFTBtn.gameObject).onDown = OnLeftDownEvent;
        EventTriggerListener.Get(mLEFTBtn.gameObject).onUp = OnLeftUpEvent;
        EventTriggerListener.Get(mBIGBtn.gameObject).onDown = OnBigDownEvent;
        EventTriggerListener.Get(mBIGBtn.gameObject).onUp = OnBigUpEvent;
        EventTriggerListener.Get(mSMALLBtn.gameObject).onDown = OnSmallDownEvent;
        EventTriggerListener.Get(mSMALLBtn.gameObject).onUp = OnSmallUpEvent;
    }

    void OnUpDownEvent(GameObject go)
    {
        // SetAxis takes the vertical value first and the horizontal second: up is (1, 0), down
        // (-1, 0), right (0, 1), left (0, -1).
        Arc.CameraControl.SetAxis(1, 0);
    }

    void OnUpUpEvent(GameObject go)
    {
        // Any release zeroes both axes, so letting go of one direction also cancels another
        // direction still held.
        Arc.CameraControl.SetAxis(0, 0);
    }

    void OnDownDownEvent(GameObject go)
    {
        Arc.CameraControl.SetAxis(-1, 0);
    }

    void OnDownUpEvent(GameObject go)
    {
        Arc.CameraControl.SetAxis(0, 0);
    }

    void OnRightDownEvent(GameObject go)
    {
        Arc.CameraControl.SetAxis(0, 1);
    }

    void OnRightUpEvent(GameObject go)
    {
        Arc.CameraControl.SetAxis(0, 0);
    }

    void OnLeftDownEvent(GameObject go)
    {
        Arc.CameraControl.SetAxis(0, -1);
    }

    void OnLeftUpEvent(GameObject go)
    {
        Arc.CameraControl.SetAxis(0, 0);
    }

    void OnBigDownEvent(GameObject go){
        // Zoom in sends +0.1 and zoom out -0.1 to SetScrollWheelSize for as long as the button is
        // held.
        Arc.CameraControl.SetScrollWheelSize(0.1f);
    }

    void OnBigUpEvent(GameObject go){
        // Releasing either zoom button zeroes the value, even while the other zoom button is still
        // pressed.
        Arc.CameraControl.SetScrollWheelSize(0);
    }

    void OnSmallDownEvent(GameObject go){
        Arc.CameraControl.SetScrollWheelSize(-0.1f);
    }

    void OnSmallUpEvent(GameObject go){
        Arc.CameraControl.SetScrollWheelSize(0);
    }

}
