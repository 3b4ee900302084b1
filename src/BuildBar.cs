/*
 * Builds the build bar under the UI camera: one parent object holding a category BuildButton for
 * each of Labour, Farming and Defense, all on layer 10. PositionUI lays the buttons out against
 * the background sprite. Reset destroys the parent, and the buttons go with it.
 */
using UnityEngine;

public class BuildBar {
	public GameObject BuildBarParent;
	public GameObject BuildBarBackground;

	public BuildButton CurrentBuild;
	public BuildWindow CurrentWindow;

	public BuildButton Labour;
	public BuildButton Farming;
	public BuildButton Defense;

	public BuildBar(GameObject SentBackground)
	{
		BuildBarBackground = SentBackground;

		BuildBarParent = new GameObject("BuildBarParent");
		BuildBarParent.transform.parent = Arc.UICommand.UICam.transform;

		GameObject rLabour = new GameObject("Labour Build Button");
		rLabour.transform.parent = BuildBarParent.transform;
		rLabour.layer = 10;
		Labour = rLabour.AddComponent<BuildButton>();

		GameObject rFarming = new GameObject("Farming Build Button");
		rFarming.transform.parent = BuildBarParent.transform;
		rFarming.layer = 10;
		Farming = rFarming.AddComponent<BuildButton>();

		GameObject rDefense = new GameObject("Defense Build Button");
		rDefense.transform.parent = BuildBarParent.transform;
		rDefense.layer = 10;
		Defense = rDefense.AddComponent<BuildButton>();

		// Init runs only after each button's object exists and is parented, because Init places
		// its sprite and icon under the object passed in.
		Labour.Init("Labour", "Category", rLabour);
		Farming.Init("Farming", "Category", rFarming);
		Defense.Init("Defense", "Category", rDefense);
	}

	public void Reset()
	{
		if(BuildBarParent)
		{
			Arc.DestroyObj(BuildBarParent, 0);
		}
	}
	
	public void PositionUI()
	{
		Labour.SetPos(BuildBarBackground.transform);
		Farming.SetPos(BuildBarBackground.transform);
		Defense.SetPos(BuildBarBackground.transform);
	}
}
