/*
 * A clickable build-bar entry that is either a top-level category or a building inside one. Init
 * creates a background sprite with a collider, plus an icon, under the given parent, choosing art,
 * sort order and scale by category. OpenCategory spawns one child button per building that
 * BuildReferences lists for this type, copying its info text and costs. SetPos and SetSubPos lay
 * the buttons out in rows against the bar sprite. Selection dims the background by 0.8 and undoing
 * it divides by 0.8; closing or deselecting also removes the current blueprint.
 */
using UnityEngine;

public class BuildButton : MonoBehaviour {
	GameObject BBParent;
	public string BBType;
	public string BBCategory;
	public string BBInfo;

	GameObject BBIcon;
	GameObject BBSprite;
	float BBPadding = 0.0f;

	/// <summary>
	/// Init sizes this array to the category's building count; its entries stay null until
	/// OpenCategory fills them.
	/// </summary>
	public GameObject[] ChildButtons;
	public GameObject SelectedChild;

	GameObject HoverText;

	public int[] BuildCosts;

	public void Init(string SentType, string SentCategory, GameObject SentParent)
	{
		BBType = SentType;
		BBCategory = SentCategory;
		BBInfo = "None";

		// Only "Keep" gets a message here; other buttons keep "None" unless BBInfo is set
		// afterwards, as OpenCategory does.
		if(BBType == "Keep")
		{
			BBInfo = "Place a Keep to site your settlement";
		}

		BBParent = SentParent;

		BBSprite = new GameObject(SentType + " Build Sprite");
		BBSprite.layer = 10;
		BBSprite.AddComponent<SpriteRenderer>();
		BBSprite.GetComponent<SpriteRenderer>().color = Color.white;

		if(SentCategory == "Category")
		{
			BBSprite.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/BuildBar/CategoryBack");
			BBSprite.transform.localScale = new Vector3(1, 1, 1);
		}
		else
		{
			BBSprite.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/BuildBar/SubBack");
			BBSprite.transform.localScale = new Vector3(1, 1, 1);
		}

		BBSprite.AddComponent<BoxCollider2D>();
		BBSprite.transform.parent = BBParent.transform;

		BBIcon = new GameObject(SentType + " Build Icon");
		BBIcon.layer = 10;
		BBIcon.AddComponent<SpriteRenderer>();
		BBIcon.GetComponent<SpriteRenderer>().color = Color.white;

		if(SentCategory == "Category")
		{
			BBIcon.transform.localScale = new Vector3(0.3f, 0.3f, 1);
		}

		BBIcon.transform.position = new Vector3(BBSprite.transform.position.x, 0, 0);
		BBIcon.transform.parent = BBParent.transform;

		string SpriteName = string.Empty;
		int BuildingsLength = 0;

		// Only the three category names set a sprite name and a count. Building buttons leave them
		// empty and zero, which the non-category branch below does not use.
		switch(BBType)
		{
			case "Labour":
				SpriteName = "LabourBuildIcon";
				BuildingsLength = BuildReferences.Labour.Length;
				break;
			case "Farming":
				SpriteName = "FarmingBuildIcon";
				BuildingsLength = BuildReferences.Farming.Length;
				break;
			case "Defense":
				SpriteName = "DefenseBuildIcon";
				BuildingsLength = BuildReferences.Defense.Length;
				break;
		}

		if(BBCategory == "Category")
		{
			// Category buttons draw at order 11 with their icon at 12. Building buttons use 13 and
			// 14 so they draw above the category layer.
			BBSprite.GetComponent<SpriteRenderer>().sortingOrder = 11;
			BBIcon.GetComponent<SpriteRenderer>().sortingOrder = BBSprite.GetComponent<SpriteRenderer>().sortingOrder + 1;

			ChildButtons = new GameObject[BuildingsLength];
			BBIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/BuildBar/BuildIcons/" + SpriteName);
			// The scale is the inverse of five times the icon's current bounds, so category icons
			// of different image sizes come out at a similar size.
			BBIcon.transform.localScale = new Vector3(1.0f / (BBIcon.GetComponent<SpriteRenderer>().bounds.size.x * 5), 1.0f / (BBIcon.GetComponent<SpriteRenderer>().bounds.size.y * 5), 1);
			BBIcon.transform.position += new Vector3(0, 0.15f, 0);
		}
		else if(BBCategory != "Category")
		{
			BBSprite.GetComponent<SpriteRenderer>().sortingOrder = 13;
			BBIcon.GetComponent<SpriteRenderer>().sortingOrder = BBSprite.GetComponent<SpriteRenderer>().sortingOrder + 1;

			BBIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/Buildings/" + BBCategory + "/" + BBType);
			// Using the larger bounds side for both axes keeps the aspect ratio and makes the
			// longer side half the size it had before rescaling.
			BBIcon.transform.localScale = new Vector3(1.0f / (Mathf.Max(BBIcon.GetComponent<SpriteRenderer>().bounds.size.x, BBIcon.GetComponent<SpriteRenderer>().bounds.size.y) * 2), 1.0f / (Mathf.Max(BBIcon.GetComponent<SpriteRenderer>().bounds.size.x, BBIcon.GetComponent<SpriteRenderer>().bounds.size.y) * 2), 1);
			// Shifts the icon left and down by half its rescaled size.
			BBIcon.transform.position -= new Vector3(BBIcon.GetComponent<SpriteRenderer>().bounds.extents.x, BBIcon.GetComponent<SpriteRenderer>().bounds.extents.y, 0);
		}
	}

	public void SetPos(Transform SentBar)
	{
		// Mod puts each category at slot centres 0.5, 1.5 and 2.5 widths from the bar's left edge;
		// with a sprite width of 2 and zero padding, Farming lands 3 units right of that edge.
		float Mod = 0;
		switch(BBType)
		{
			case "Labour":
				Mod = 0.5f;
				break;
			case "Farming":
				Mod = 1.5f;
				break;
			case "Defense":
				Mod = 2.5f;
				break;
		}

		BBParent.transform.position = new Vector3(SentBar.position.x - SentBar.GetComponent<SpriteRenderer>().bounds.extents.x + (BBSprite.GetComponent<SpriteRenderer>().bounds.size.x + BBPadding) * Mod,
									  	   		  SentBar.position.y,
									  	   		  BBParent.transform.position.z);
		// Only category buttons have ChildButtons, and its first entry is set only after
		// OpenCategory, so a category that was never opened skips child layout.
		if(ChildButtons != null && ChildButtons[0] != null)
		{
			SetSubPos(SentBar);
		}
	}

	public void SetSubPos(Transform SentBar)
	{
		for(int i = 0; i < ChildButtons.Length; i ++)
		{
			// Children start one slot right of the bar's left edge (i + 1) and sit 0.15 above the
			// bar's top edge plus their own half height, forming a row above the bar.
			ChildButtons[i].transform.position = new Vector3(SentBar.position.x - SentBar.GetComponent<SpriteRenderer>().bounds.extents.x + (ChildButtons[i].GetComponent<BuildButton>().BBSprite.GetComponent<SpriteRenderer>().bounds.size.x + ChildButtons[i].GetComponent<BuildButton>().BBPadding) * (i + 1),
														 0.15f + SentBar.position.y + SentBar.GetComponent<SpriteRenderer>().bounds.extents.y + ChildButtons[i].GetComponent<BuildButton>().BBSprite.GetComponent<SpriteRenderer>().bounds.extents.y + ChildButtons[i].GetComponent<BuildButton>().BBPadding,
													 	 ChildButtons[i].transform.position.z);
		}
	}

	public void OpenCategory(Transform SentBar)
	{
		// Multiplying the colour also scales alpha, so the next line restores alpha to 1 and only
		// the brightness drops.
		BBSprite.GetComponent<SpriteRenderer>().color *= 0.8f;
		BBSprite.GetComponent<SpriteRenderer>().color = new Color(BBSprite.GetComponent<SpriteRenderer>().color.r, BBSprite.GetComponent<SpriteRenderer>().color.g, BBSprite.GetComponent<SpriteRenderer>().color.b, 1.0f);

		// Each opening creates new child objects, taking the name, info and cost at the same index
		// from the category's parallel BuildReferences arrays.
		for(int i = 0; i < ChildButtons.Length; i ++)
		{
			string Build = string.Empty;
			string Info = string.Empty;
			int[] Cost = new int[0];

			switch(BBType)
			{
				case "Labour":
					Build = BuildReferences.Labour[i];
					Info = BuildReferences.LabourInfo[i];
					Cost = BuildReferences.LabourCosts[i];
					break;
				case "Farming":
					Build = BuildReferences.Farming[i];
					Info = BuildReferences.FarmingInfo[i];
					Cost = BuildReferences.FarmingCosts[i];
					break;
				case "Defense":
					Build = BuildReferences.Defense[i];
					Info = BuildReferences.DefenseInfo[i];
					Cost = BuildReferences.DefenseCosts[i];
					break;
			}

			GameObject rButton = new GameObject(Build);
			rButton.AddComponent<BuildButton>();
			// Passing the category's BBType as the child's category makes Init load the icon from
			// the building texture folder named after that category.
			rButton.GetComponent<BuildButton>().Init(Build, BBType, rButton);
			rButton.GetComponent<BuildButton>().BBInfo = Info;
			rButton.GetComponent<BuildButton>().BuildCosts = Cost;
			rButton.transform.parent = BBParent.transform;

			ChildButtons[i] = rButton;
		}
		SetSubPos(SentBar);

		Arc.AudioCommand.PlayUI("Button", "Press");
	}

	public void CloseCategory()
	{
		// The blueprint is removed before the child buttons are destroyed.
		Arc.BuildCommand.RemoveBlueprint();

		BBSprite.GetComponent<SpriteRenderer>().color /= 0.8f;
		for(int i = 0; i < ChildButtons.Length; i ++)
		{
			Arc.DestroyObj(ChildButtons[i], 0);
		}

		Arc.AudioCommand.PlayUI("Button", "Press");
	}

	public void SelectBuilding()
	{
		BBSprite.GetComponent<SpriteRenderer>().color *= 0.8f;
		BBSprite.GetComponent<SpriteRenderer>().color = new Color(BBSprite.GetComponent<SpriteRenderer>().color.r, BBSprite.GetComponent<SpriteRenderer>().color.g, BBSprite.GetComponent<SpriteRenderer>().color.b, 1.0f);

		Arc.AudioCommand.PlayUI("Button", "Press");
	}

	public void DeselectBuilding()
	{
		Arc.BuildCommand.RemoveBlueprint();

		// Assumes this is a child button whose parent transform is the category button's object,
		// as OpenCategory sets up, and clears that category's selection.
		transform.parent.GetComponent<BuildButton>().SelectedChild = null;
		BBSprite.GetComponent<SpriteRenderer>().color /= 0.8f;

		Arc.AudioCommand.PlayUI("Button", "Press");
	}
}
