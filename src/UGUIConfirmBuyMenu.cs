/*
 * Dialog that returns to the menu it was opened from and can open an external page. SetFunc
 * records the caller: enFunc_Mode means the node menu and enFunc_Scenarios means the scenarios
 * menu. Both buttons hide the dialog and reopen that menu, and the go button then also opens a
 * fixed URL.
 */
using UnityEngine;
using UnityEngine.UI;
public class UGUIConfirmBuyMenu : MonoBehaviour
{

    [SerializeField]
    Canvas mMain;
    [SerializeField]
    Button mCancelBtn;
    [SerializeField]
    Button mGotoBtn;
    [SerializeField]
    Text mText;

    /// <summary>
    /// For any other enFunc value, both buttons only hide the dialog and reopen no menu.
    /// </summary>
    enFunc mFunc;
    // Use this for initialization
    void Start()
    {
        mCancelBtn.onClick.AddListener(OnCancelBtnEvent);
        mGotoBtn.onClick.AddListener(OnGotoBtnEvent);

    }
    public void SetFunc(enFunc func)
    {
        mFunc = func;
    }
    void OnCancelBtnEvent()
    {
        this.gameObject.SetActive(false);
        if (mFunc == enFunc.enFunc_Mode)
        {
            mMain.GetComponent<UGUIMain>().ShowNodeMenu(true);
        }else if(mFunc == enFunc.enFunc_Scenarios)
        {
            mMain.GetComponent<UGUIMain>().ShowScenariosMenu(true);
        }
    }
    void OnGotoBtnEvent()
    {
        this.gameObject.SetActive(false);
        if (mFunc == enFunc.enFunc_Mode)
        {
            mMain.GetComponent<UGUIMain>().ShowNodeMenu(true);
        }
        else if (mFunc == enFunc.enFunc_Scenarios)
        {
            mMain.GetComponent<UGUIMain>().ShowScenariosMenu(true);
        }
        string url = string.Empty;
        url = "https://play.google.com/store/apps/details?id=com.CalriTia.ForgottenLand&pcampaignid=GPG_shareGame";
        Application.OpenURL(url);
    }
}
