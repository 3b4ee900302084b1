/*
 * An enemy structure: a grave that spawns enemies over time or a crypt that scatters graves around
 * itself. Init checks the area centered on the requested point. It then either places the
 * structure, marking its tiles with TS, or removes it from Arc.EnemyBuildCommand. Run drives both
 * behaviors through WorkPer, and Damage and Remove take the structure off the map.
 */
using UnityEngine;

public class FKEnemyBuild
{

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
	public bool Placed;
	public int WorkPer = 100;
	
	//Health Variables
	private int Health = 100;
	private bool Destroyed;
	
	//Object Constructor
	public FKEnemyBuild(string SentType, string SentCategory, int SentCount)
	{
		BuildIndex = SentCount;
		FKType = SentType;
		FKCategory = SentCategory;
		TS = 5;
		
		GameObj = new GameObject(FKType);
		GameObj.layer = 11;
		GameObj.transform.parent = Arc.EnemyBuildCommand.BuildingParent.transform;
		GameObj.tag = "Enemy";
		
		FKRenderer = GameObj.AddComponent<SpriteRenderer>();
		FKRenderer.sprite = Resources.Load<Sprite>("Materials/Textures/Buildings/"+FKCategory+"/"+FKType);
		Size = new Vector2(
		Mathf.Round(FKRenderer.bounds.size.x),
		Mathf.Round(FKRenderer.bounds.size.x));
		
		Shadow = new GameObject(FKType+" Shadow");
		Shadow.layer = 11;
		Shadow.transform.parent = GameObj.transform;
				
		SRenderer = Shadow.AddComponent<SpriteRenderer>();
		SRenderer.sprite = Resources.Load<Sprite>("Materials/Textures/UI/White");
		SRenderer.color = new Color(0.5f, 0.5f, 0.5f, 0.25f);
		Shadow.transform.localScale = new Vector3(FKRenderer.bounds.size.x, FKRenderer.bounds.extents.y, 1);
		Shadow.transform.localPosition += new Vector3(FKRenderer.bounds.extents.x, 0, 0);
	}

	public void Init(Vector2 SentPos)
	{
		// The area is tested from its corner, SentPos - Size/2, so the check covers the footprint
		// centered on SentPos.
		if(Arc.MapGen.CheckTileset(SentPos - Size/2, Size, TS))
		{
			SetInitPos((int)SentPos.x, (int)SentPos.y);
			// A crypt restored from a save comes with its graves, so it places none again.
			if(Arc.DataCommand.Loading && FKType == "Crypt") { WorkPer = 0; }
		}
		else
		{
			Arc.EnemyBuildCommand.Remove(BuildIndex);
		}
	}
	
	public void SetInitPos(int xPos, int yPos)
	{		
		//Pos Adjust
		xPos-=(int)(Size.x/2);
		yPos-=(int)(Size.y/2);
		Pos = new Vector2(xPos, yPos);
		GameObj.transform.position = Pos;
		FKRenderer.sortingOrder = -yPos;
		FKRenderer.color = Color.white;
		SRenderer.sortingOrder = FKRenderer.sortingOrder-1;
		
		Arc.MapGen.UpdateTileset(Pos, Size, TS);
		Placed = true;
	}
	
	public void PlaceGraves()
	{
		if(!Arc.DataCommand.Loading)
		{
			// Covers a 10x10 block from -5 to +4 tiles around Pos, and each free cell gets a grave
			// with a 1 in 25 chance.
			for(int i = -5; i < 5; i++)
			{
				for(int j = -5; j < 5; j++)
				{
					if(Arc.MapGen.CheckTileset(Pos + new Vector2(j, i), Vector2.one, TS) && Random.Range(0, 25) == 0)
					{
						Arc.EnemyBuildCommand.Add(Pos + new Vector2(j, i), "Grave", "Enemy");
					}
				}
			}
		}
	}
	
	public void Run()
	{
		if(FKType == "Grave")
		{
			// A grave counts down by 3 to 5 per run from 100. At zero it spawns one enemy and
			// restarts at 125 - 25*Difficulty, so Difficulty 2 gives 75.
			WorkPer-=Random.Range(3, 6);
			if(WorkPer <= 0)
			{
				WorkPer = 125 - (25 * Arc.GameCommand.Difficulty);
				Arc.EnemyCommand.Add(this);
			}
		}
		else if(FKType == "Crypt" && WorkPer > 0)
		{
			WorkPer = 0;
			PlaceGraves();
		}	
	}
	
	public void Remove()
	{
		// An unplaced structure never marked any tiles, so there is nothing to clear.
		if(Placed)
		{
			Arc.MapGen.UpdateTileset(Pos, Size, 0);
		}
	}
	
	//Adjust Health
	public void Damage(int SentDamage)
	{
		Arc.AudioCommand.PlayMusic("Battle");

		Health-=SentDamage;
		// Hit effects play when health lands on a multiple of 25, and Destroyed limits removal to
		// one call.
		if(Health % 25 == 0)
		{
			Arc.AudioCommand.PlayEffect(Pos, "Unit", "TroopHit");
			Arc.DestroyObj(Arc.InstantiateObj(Resources.Load("Prefabs/Particles/Buildings/BuildHit") as GameObject, Pos+Size/2), 1);
		}
				
		if(Health <= 0 && !Destroyed)
		{
			Destroyed = true;
			Arc.AudioCommand.PlayEffect(Pos, "Building", "BuildDeath");
			Arc.DestroyObj(Arc.InstantiateObj(Resources.Load("Prefabs/Particles/Buildings/BuildDestroy") as GameObject, Pos+Size/2), 1);
			Arc.EnemyBuildCommand.Remove(BuildIndex);
		}
	}
}
