/*
 * Options screen: the up and down buttons step the Sound and Music settings by one through
 * Arc.DataCommand and then show the value read back from it. The label therefore shows what the
 * data layer holds rather than a locally counted number. Back saves the preferences before
 * returning to the title screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UGUIOptions : MonoBehaviour {


		[SerializeField]
		private Canvas mMain;
		
		[SerializeField]
		private UnityEngine.UI.Button mSoundUpBtn;
		[SerializeField]
		private UnityEngine.UI.Button mSoundDownBtn;

		[SerializeField]
		private UnityEngine.UI.Button mMusicUpBtn;
		[SerializeField]
		private UnityEngine.UI.Button mMusicDownBtn;
		
		[SerializeField]
		private UnityEngine.UI.Button mFeedbackBtn;
		
		[SerializeField]
		private UnityEngine.UI.Button mBackBtn;
		
		[SerializeField]
		private UnityEngine.UI.Text mSoundText;
		[SerializeField]
		private UnityEngine.UI.Text mMusicText;

		

		// Use this for initialization
		void Start () {

			// This script writes the two labels only from the button handlers, not when the screen
			// opens.
			mSoundUpBtn.onClick.AddListener( OnSoundUpEvent );
			mSoundDownBtn.onClick.AddListener( OnSoundDownEvent );
			mMusicUpBtn.onClick.AddListener( OnMusicUpEvent );
			mMusicDownBtn.onClick.AddListener( OnMusicDownEvent );
			mFeedbackBtn.onClick.AddListener( OnFeedbackEvent );
			mBackBtn.onClick.AddListener( OnBackBtnEvent );

		}


		#region	Event

		void OnSoundUpEvent()
		{

			Arc.DataCommand.ChangeOption( "Sound" , 1 );

			// The label takes the value read back after ChangeOption, so whatever ChangeOption
			// kept is what appears.
			int iSound = Arc.DataCommand.GetSound();

			mSoundText.text = iSound.ToString();
		}
		void OnSoundDownEvent()
		{
			Arc.DataCommand.ChangeOption( "Sound" , -1 );

			int iSound = Arc.DataCommand.GetSound();
			
			mSoundText.text = iSound.ToString();

		}
		
		void OnMusicUpEvent()
		{
			Arc.DataCommand.ChangeOption( "Music" , 1 );

			int iMusic = Arc.DataCommand.GetMusic();
			
			mMusicText.text = iMusic.ToString();

		}
		void OnMusicDownEvent()
		{
			Arc.DataCommand.ChangeOption( "Music" , -1 );

			int iMusic = Arc.DataCommand.GetMusic();
			
			mMusicText.text = iMusic.ToString();
		}
		
		void OnFeedbackEvent()
		{
			Application.OpenURL( string.Empty );
		}
		
		void OnBackBtnEvent()
		{

			this.gameObject.SetActive( false );
			
			// SavePrefs runs only on Back, so settings are persisted when the screen is left this
			// way.
			Arc.DataCommand.SavePrefs();

			mMain.GetComponent< UGUIMain >().ShowMainMenu( true );
		}
		#endregion
}
