/*
 * Confirmation dialog for deleting a save file. A caller passes the file name to SetDisplay, which
 * stores it and fills in the prompt. Delete hides the dialog, makes that name the current save and
 * deletes it, while Cancel only hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
public class UGUIComfirmMenu : MonoBehaviour
{
    [SerializeField]
    Canvas mMain;
    [SerializeField]
    Button mDelBtn;
    [SerializeField]
    Button mCancelBtn;
    [SerializeField]
    Text mText;

    string mFileName;
    // Use this for initialization
    void Start()
    {
        mDelBtn.onClick.AddListener(OnDelBtnEvent);
        mCancelBtn.onClick.AddListener(OnCancelBtnEvent);
    }
    public void SetDisplay(string strName)
    {
        mFileName = strName;
        mText.text = "Do you want to delete " + strName + "?";
    }
    void OnDelBtnEvent()
    {
        this.gameObject.SetActive(false);
        // DeleteFileIn is given CurrentSave after it has been overwritten, so the stored name is
        // the one that gets deleted.
        Arc.DataCommand.CurrentSave = mFileName;
        Arc.DataCommand.DeleteFileIn(Arc.DataCommand.CurrentSave);

    }
    void OnCancelBtnEvent()
    {
        this.gameObject.SetActive(false);
    }
}
