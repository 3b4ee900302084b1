/*
 * Central switchboard for the menu canvases: each Show method turns one serialized Canvas's
 * GameObject on or off, and the menu scripts reach it through their own mMain canvas to hand
 * control from one screen to the next. Some methods also push data into the target screen's
 * component after switching it, so that screen is configured or rebuilt every time it is called.
 * The methods only switch the named canvas and never hide the caller, so callers hide their own
 * screen first where a hand-off is wanted.
 */
using UnityEngine;

public class UGUIMain : MonoBehaviour {


		[SerializeField]
		private Canvas mUGUIMainMenu;

		[SerializeField]
		private Canvas mUGUIModeMenu;

		[SerializeField]
		private Canvas mUGUILevelMenu;
		[SerializeField]
		private Canvas mUGUIScenariosMenu;
		[SerializeField]
		private Canvas mUGUIResumeMenu;
		[SerializeField]
		private Canvas mUGUIArrowMenu;
		[SerializeField]
		private Canvas mUGUISaveGameMenu;
		[SerializeField]
		private Canvas mUGUIOptionsMenu;
		[SerializeField]
		private Canvas mUGUIComfirmMenu;
		[SerializeField]
		private Canvas mUGUILossMenu;
		[SerializeField]
		private Canvas mUGUIWonMenu;
		[SerializeField]
		private Canvas mUGUILoadingMenu;
		[SerializeField]
		private Canvas mUGUIBuyComfirmMenu;
		
	
		// Use this for initialization
		void Start () {
			
		}
		

		public void ShowMainMenu( bool bShow )
		{
			mUGUIMainMenu.gameObject.SetActive( bShow );
		}

		/// <summary>
		/// Switches mUGUIModeMenu; the title screen's New Game and the scenario list's Back both
		/// land here.
		/// </summary>
		public void ShowNodeMenu( bool bShow )
		{
			mUGUIModeMenu.gameObject.SetActive( bShow );
		}

		public void ShowLevelMenu( bool bShow )
		{
			mUGUILevelMenu.gameObject.SetActive( bShow );
		}

		/// <summary>
		/// SetData runs whether bShow is true or false, so the scenario list is rebuilt from
		/// Arc.ScenarioStructure on every call.
		/// </summary>
		public void ShowScenariosMenu( bool bShow )
		{
			mUGUIScenariosMenu.gameObject.SetActive( bShow );

			mUGUIScenariosMenu.GetComponent< UGUIScenariosMenu >().SetData();
		}

		public void ShowResumeMenu( bool bShow )
		{
			mUGUIResumeMenu.gameObject.SetActive( bShow );
		}

		public void ShowArrowMenu( bool bShow )
		{
			mUGUIArrowMenu.gameObject.SetActive( bShow );
		}

		/// <summary>
		/// strFrom sets the screen's mode before SetData reloads the file list; the mode decides
		/// the action button's label, whether the name field shows, and where Back returns.
		/// </summary>
		public void ShowSaveGameMenu( bool bShow , string strFrom )
		{
			mUGUISaveGameMenu.gameObject.SetActive( bShow );


			mUGUISaveGameMenu.GetComponent< UGUISaveGameMenu >().SetFromStr( strFrom );
			mUGUISaveGameMenu.GetComponent< UGUISaveGameMenu >().SetData();

		}

		/// <summary>
		/// 刷新存档表界面
		/// </summary>
		public void RreshSaveGameMenu()
		{
			// Rebuilds the list without changing visibility or mode, so it can reflect files added
			// or removed while the screen stays open.
			mUGUISaveGameMenu.GetComponent< UGUISaveGameMenu >().SetData();

		}



		public void ShowOptionsMenu( bool bShow )
		{
			mUGUIOptionsMenu.gameObject.SetActive( bShow );
		}

		/// <summary>
		/// The save menu's Delete button sends its selected file name here, which is null when the
		/// list was empty.
		/// </summary>
		public void ShowComfirmMenu( bool bShow,string strName )
		{
			mUGUIComfirmMenu.gameObject.SetActive( bShow );
			mUGUIComfirmMenu.GetComponent< UGUIComfirmMenu >().SetDisplay( strName );
		}

		public void ShowLossMenu( bool bShow  )
		{
			mUGUILossMenu.gameObject.SetActive( bShow );
		}

		public void ShowWonMenu( bool bShow  )
		{
			mUGUIWonMenu.gameObject.SetActive( bShow );
		}

		public void ShowLoadingMenu( bool bShow  )
		{
			mUGUILoadingMenu.gameObject.SetActive( bShow );
		}

		/// <summary>
		/// func tells the purchase confirmation which request it answers: the mode menu's Skirmish
		/// sends enFunc_Mode and the scenario list sends enFunc_Scenarios.
		/// </summary>
		public void ShowBuyComfirmMenu( bool bShow , enFunc func )
		{
			mUGUIBuyComfirmMenu.gameObject.SetActive( bShow );
			mUGUIBuyComfirmMenu.GetComponent< UGUIConfirmBuyMenu >().SetFunc( func );

		}
}
