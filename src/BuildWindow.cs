/*
 * Shows the action window for one building on the UI camera: a back border stretched to the number
 * of actions, with one BuildSub per action. Init must supply the building and actions before
 * OpenWindow. RunAction carries out the action a sub reports. CloseWindow destroys the window
 * root, and the border and subs go with it.
 */
using UnityEngine;

public class BuildWindow : MonoBehaviour
{
		private FKBuild Building;

		private string[] AvailableActions;

		private GameObject BWindow;

		private GameObject BackBorder;

		public void Init(FKBuild SentBuild, string[] SentActions)
		{
				Building = SentBuild;
				AvailableActions = SentActions;
		}

		public void OpenWindow()
		{
				BWindow = new GameObject (Building.FKType + "Window");
				BWindow.layer = 10;
				BWindow.tag = "Window";

				BWindow.transform.parent = Arc.UICommand.UICam.transform;

				BackBorder = new GameObject (Building.FKType + "BackBorder");
				BackBorder.layer = 10;
				BackBorder.AddComponent<SpriteRenderer> ();

				BackBorder.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite>("Materials/Textures/UI/BuildWindow");
				BackBorder.GetComponent<SpriteRenderer>().color = new Color (0.627451f, 0.64705884f, 0.6666667f, 1f);
				BackBorder.GetComponent<SpriteRenderer> ().sortingOrder = 1;

				BackBorder.AddComponent<BoxCollider2D> ();

				// The border widens by one unit per action.
				BackBorder.transform.localScale = new Vector3 (AvailableActions.Length, 1, 1);
				BackBorder.transform.parent = BWindow.transform;

				CreateSubs ();
				SetPos ();
		}

		public void CloseWindow()
		{
				Destroy (BWindow);
		}

		public void CreateSubs()
		{
				for (int i = 0; i < AvailableActions.Length; i++) {
						GameObject BSubObj = new GameObject();
						BSubObj.transform.position = BWindow.transform.position;
						BSubObj.transform.parent = BWindow.transform;

						// Example: three actions give a border scale of 3, so the subs sit at x =
						// 0.3, 1.1 and 1.9.
						BSubObj.transform.localPosition = new Vector3 (BackBorder.transform.localScale.x / 10 + i * 0.8f, 0, 0);

						BSubObj.AddComponent<BuildSub>();
						BSubObj.GetComponent<BuildSub> ().Init (AvailableActions [i], this);
				}
		}


		public void SetPos()
		{
				if (BWindow) {
						// Projects a point offset from this object's position through the main
						// camera, clamps it to the middle 80% of the screen and maps it back
						// through the UI camera, so the window stays on screen.
						Vector3 WindowPos = Arc.CameraControl.MainCam.WorldToScreenPoint(transform.position + new Vector3(BWindow.transform.localScale.x * 5.5f, BWindow.transform.localScale.y * 5.5f, 1f));

						BWindow.transform.position = Arc.UICommand.UICam.ScreenToWorldPoint(new Vector3(
								Mathf.Clamp(WindowPos.x, Screen.width * 0.1f, Screen.width * 0.9f), 
								Mathf.Clamp(WindowPos.y, Screen.height * 0.1f, Screen.height * 0.9f),
								WindowPos.z));
				}
		}

		public void RunAction(string SentAction)
		{
				switch (SentAction) {
						case "Dismantle":
								Debug.Log("Dismantle");
								// Refunds 75% of the first three cost entries, rounded, so a cost
								// of 20 returns 15; the fourth entry is not refunded.
								Arc.DataCommand.AddResource(0, (int)Mathf.Round(Building.BuildCosts[0] * 0.75f));
								Arc.DataCommand.AddResource(1, (int)Mathf.Round(Building.BuildCosts[1] * 0.75f));
								Arc.DataCommand.AddResource(2, (int)Mathf.Round(Building.BuildCosts[2] * 0.75f));

								Arc.BuildCommand.Remove(Building.BuildIndex);

								CloseWindow();
								break;
						case "Build Troop":
								Debug.Log("Build Troop");
								// The troop is added only when CheckCosts has passed and charged
								// the cost.
								if (Arc.BuildCommand.CheckCosts(new int[] {0,5,1,0}, true)){	
										Arc.TroopCommand.Add("Troop", Building);
								}
								break;
						case "Build Archer":
								Debug.Log("Build Archer");
								if (Arc.BuildCommand.CheckCosts(new int[] {2,8,0,0}, true)){	
										Arc.TroopCommand.Add("Archer", Building);
								}
								break;
				}
		}
}
