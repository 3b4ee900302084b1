/*
 * A player building. The constructor loads its sprite by category and type, takes its tile
 * footprint from the sprite bounds, builds a hidden shadow child, and adds a collider plus a
 * BuildWindow menu for every type but the keep. SetBlueprintPos previews placement against map
 * tiles and costs. SetInitPos commits the building by marking its footprint with TS in Arc.MapGen,
 * and Remove clears those tiles again.
 */
using UnityEngine;

public class FKBuild {

	//Object Variables
	public GameObject GameObj;
	public string FKType;
	public string FKCategory;
	public SpriteRenderer FKRenderer;
	private GameObject Shadow;
	private SpriteRenderer SRenderer;

	//Behavior Variables
	public int TS;
	public Vector2 Pos;
	public Vector2 Size;
	public int BuildIndex;
	public int[] BuildCosts;
	public bool Placed;
	public int Workers;
	
	//Health Variables
	private int Health = 100;
	private bool Destroyed;
	
	//Object Constructor
	public FKBuild(string SentType, string SentCategory)
	{
		FKType = SentType;
		FKCategory = SentCategory;
		TS = 4;
		
		GameObj = new GameObject(FKType);
		GameObj.layer = 11;
		GameObj.transform.parent = Arc.BuildCommand.BuildingParent.transform;
	
		FKRenderer = GameObj.AddComponent<SpriteRenderer>();
		FKRenderer.sprite = Resources.Load<Sprite>("Materials/Textures/Buildings/"+FKCategory+"/"+FKType);
		// Rounded from the sprite's world bounds, so it is in whole tiles; StoneWall overrides it
		// to 1x1 below.
		Size = new Vector2(
		Mathf.Round(FKRenderer.bounds.size.x),
		Mathf.Round(FKRenderer.bounds.size.y));
		
		Shadow = new GameObject(FKType+" Shadow");
		Shadow.layer = 11;
		Shadow.transform.parent = GameObj.transform;
				
		SRenderer = Shadow.AddComponent<SpriteRenderer>();
		SRenderer.sprite = Resources.Load<Sprite>("Materials/Textures/UI/White");
		SRenderer.color = new Color(0.5f, 0.5f, 0.5f, 0.25f);
		
		//Adjust Variables
		if(FKType == "StoneWall")
		{
			TS = 6;
			Size = new Vector2(1,1);
		}
		else if(FKType == "Farm" || FKType == "Stonecutter")
		{
			TS = 13;
		}
		else if(FKType == "Gate")
		{
			TS = 15;
		}
		else if(FKType == "GateRight")
		{
			TS = 16;
		}		
		
		// The shadow is the full sprite width and half its height, shifted right by half the
		// width, and stays hidden until SetInitPos shows it.
		Shadow.transform.localScale = new Vector3(FKRenderer.bounds.size.x, FKRenderer.bounds.extents.y, 1);
		Shadow.transform.localPosition += new Vector3(FKRenderer.bounds.extents.x, 0, 0);
		Shadow.SetActive(false);
		
		GameObj.AddComponent<BoxCollider2D>();
				
		string[] TextEntries = new string[] {"Dismantle"};		
		if(SentType == "Baracks")
		{
			TextEntries = new string[] {"Dismantle", "Build Troop", "Build Archer"};
		}
		
		// The keep gets no BuildWindow, so it has no dismantle entry.
		if(SentType != "Keep")
		{
			GameObj.AddComponent<BuildWindow>();
			GameObj.GetComponent<BuildWindow>().Init(this, TextEntries);
		}
	}

	public void SetParent(Transform SentParent)
	{
		GameObj.transform.parent = SentParent;
	}
	
	public bool SetBlueprintPos(int xPos, int yPos)
	{
		// Centers the footprint on the given cell: a 3x2 building at (10,10) gets its corner at
		// (10-2, 10-1) = (8,9).
		xPos-=(int)Mathf.Ceil(Size.x/2.0f);
		yPos-=(int)Mathf.Ceil(Size.y/2.0f);	
		
		Pos = new Vector2(xPos, yPos);
		GameObj.transform.position = Pos;
		FKRenderer.sortingOrder = -yPos;
		if(TS == 15)
		{
			FKRenderer.sortingOrder = -yPos+1;
		}
		SRenderer.sortingOrder = FKRenderer.sortingOrder-1;
		
		bool LoadTileset = Arc.MapGen.CheckTileset(Pos, Size, TS);
		bool LoadCosts = Arc.BuildCommand.CheckCosts(BuildCosts, false);	
		if(LoadTileset && LoadCosts)
		{
			FKRenderer.color = new Color(1, 1, 1, 0.5f);
		}
		else
		{
			FKRenderer.color = new Color(0.8f, 0.6f, 0.6f, 0.75f);
		}
		// True only when both the tile check and the cost check pass, matching the tint chosen
		// above.
		return LoadTileset == LoadCosts ? LoadTileset : false;
	}
	
	public void SetInitPos(int xPos, int yPos)
	{
		GameObj.transform.parent = Arc.BuildCommand.BuildingParent.transform;
		
		//Load Position
		if(!Arc.DataCommand.Loading)
		{
			xPos-=(int)Mathf.Ceil(Size.x/2.0f);
			yPos-=(int)Mathf.Ceil(Size.y/2.0f);	
		}
		
		Pos = new Vector2(xPos, yPos);
		GameObj.transform.position = Pos;
		FKRenderer.sortingOrder = -yPos;
		// This is set before the per-type changes below, so the shadow stays at -yPos-1 even when
		// the building's own order moves.
		SRenderer.sortingOrder = FKRenderer.sortingOrder-1;
		
		if(TS == 15)
		{
			FKRenderer.sortingOrder = -yPos+1;
			Shadow.SetActive(true);
		}
		else if(FKType == "Farm" || FKType == "Stonecutter")
		{
			// Sorted by yPos plus its height, so a 2-tall building at y=5 gets -7; its shadow
			// stays hidden.
			FKRenderer.sortingOrder = (int)(-yPos-Size.y);
		}
		else if(FKType == "Keep")
		{
			Arc.BuildCommand.KeepPlaced = true;
			Shadow.SetActive(true);
		}
		else
		{
			Shadow.SetActive(true);
		}
		FKRenderer.color = Color.white;
		
		Placed = true;
		Arc.MapGen.UpdateTileset(Pos, Size, TS);
		BuildReferences.InitialActions(this);
		
		Arc.AudioCommand.PlayEffect(Pos, "Building", "PlaceBuild");
	}
	
	public void Remove()
	{
		Arc.CitizenCommand.RemoveJob(this);
		Arc.MapGen.UpdateTileset(Pos, Size, 0);
	}
	
	//Adjust Health
	public void Damage(int SentDamage)
	{
		Arc.MiniMap.MapWarning(Pos);
		Arc.AudioCommand.PlayMusic("Battle");

		Health-=SentDamage;
		// Effects fire only when health lands on a multiple of 25: at 10 damage per hit, 90, 80,
		// 70 and 60 pass silently and 50 plays them.
		if(Health % 25 == 0)
		{
			Arc.AudioCommand.PlayEffect(Pos, "Unit", "TroopHit");
			Arc.DestroyObj(Arc.InstantiateObj(Resources.Load("Prefabs/Particles/Buildings/BuildHit") as GameObject, Pos+Size/2), 1);
		}
				
		// Destroyed limits removal and the death effects to one time, even if more damage arrives
		// after health reaches zero.
		if(Health <= 0 && !Destroyed)
		{
			Destroyed = true;
			Arc.AudioCommand.PlayEffect(Pos, "Building", "BuildDeath");
			Arc.DestroyObj(Arc.InstantiateObj(Resources.Load("Prefabs/Particles/Buildings/BuildDestroy") as GameObject, Pos+Size/2), 1);
			Arc.BuildCommand.Remove(BuildIndex);
			// Losing the keep pauses the game and switches the UI to the defeat screens.
			if(FKType == "Keep")
			{
				Arc.GameCommand.PauseGame(true);
				Arc.MenusCommand.MenuStructure.ShowLoss();
				Arc.UICommand.CloseGameUI();
				Arc.UGUIMain.ShowResumeMenu(false);
				Arc.UGUIMain.ShowLossMenu(true);
				Arc.AudioCommand.PlayUI("Game", "Defeat");
			}
		}
	}
}
