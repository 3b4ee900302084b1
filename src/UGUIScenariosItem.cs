/*
 * One row of the scenario list: SetDisplay records the scenario index and reads its name by
 * selecting that scenario in Arc.ScenarioStructure, and a click is forwarded through
 * HandleClickEvent with the row itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class UGUIScenariosItem : MonoBehaviour {
	
	
		public delegate void ClickEvent( UGUIScenariosItem uGUIScenariosItem );
		public ClickEvent HandleClickEvent;

	
		[SerializeField]
		private UnityEngine.UI.Text mTextContent;

		[SerializeField]
		private UnityEngine.UI.Image mSelectedImage;

		public int mScenario = 0;
	
		// Use this for initialization
		void Start () {
	
			GetComponent< UnityEngine.UI.Button >().onClick.AddListener( OnClickEvent );
		
		}
		
		
		public void SetDisplay( int iScenario )
		{
			mScenario = iScenario;

			// ScenarioName is read only after SelectScenario, and Reset follows, so building rows
			// leaves the shared scenario state reset rather than on the last row's scenario;
			// UGUIScenariosMenu selects again afterwards.
			Arc.ScenarioStructure.SelectScenario( iScenario );

				mTextContent.text = Arc.ScenarioStructure.ScenarioName;

			Arc.ScenarioStructure.Reset();

		}
		




		#region event
		
		void OnClickEvent( )
		{
			
			if( HandleClickEvent != null )
				HandleClickEvent( this );
		}
		
		public void SetSelected( bool bSelected )
		{
			mSelectedImage.gameObject.SetActive( bSelected );
		}
		
		#endregion
}
