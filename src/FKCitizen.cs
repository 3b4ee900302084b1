/*
 * A worker unit tied to a home building. The constructor spawns it on the free cell nearest its
 * home and starts the GetPath coroutine, which serves path requests that GetDest raises whenever a
 * destination has no path. GetDest picks destinations from Dest, Work and WorkStage, where a Dest
 * of -Vector2.one means none. SetMove and SetPos walk Pathing.Path and clear Dest on arrival,
 * which advances WorkStage while the citizen is working.
 */
using UnityEngine;
using System.Collections;

public class FKCitizen
{
	//Object Variables
	public GameObject GameObj;
	public SpriteRenderer FKRenderer;
	public int CitizenIndex;
	private GameObject Shadow;
	private SpriteRenderer SRenderer;
	
	//Behavior Variables
	public int TS;
	public Vector2 Pos;
	public Vector2 MovePos;
	public Vector2 Size;
	public FKBuild Home;
	public FKBuild Work;
	public Vector2 Dest;
	public int WorkStage;
	public int WorkTarget;
	public float WorkTimer;
	public FKObj ActionObj;
	
	//Pathing Variables
	public Pathing Pathing;
	public int Waypoint;
	public bool AttemptPathing = true;
	/// <summary>
	/// After a failed path request, GetDest counts this from 0 up to 100 of its own calls before it
	/// asks again.
	/// </summary>
	public int PathTimer = 100;
	
	//Health Variables
	private int Health = 100;
	private bool Destroyed;

	public FKCitizen(FKBuild SentHome, int SentIndex)
	{
		//Add Citizen
		CitizenIndex = SentIndex;
		GameObj = new GameObject("Citizen");
		GameObj.layer = 12;
		GameObj.transform.parent = Arc.CitizenCommand.CitizenParent.transform;
	
		FKRenderer = GameObj.AddComponent<SpriteRenderer>();
		FKRenderer.sprite = Resources.Load<Sprite>("Materials/Textures/Units/Citizen");

		Shadow = new GameObject("Citizen Shadow");
		Shadow.layer = 12;
		Shadow.transform.parent = GameObj.transform;		
		 
		SRenderer = Shadow.AddComponent<SpriteRenderer>();
		SRenderer.sprite = Resources.Load<Sprite>("Materials/Textures/UI/WhiteCircle");
		SRenderer.color = new Color(0.5f, 0.5f, 0.5f, 0.25f);
		Shadow.transform.localScale = new Vector3(FKRenderer.bounds.size.x, FKRenderer.bounds.extents.x, 1);
		Shadow.transform.localPosition += new Vector3(FKRenderer.bounds.extents.x, 0, 0);
		
		//Start Pos
		TS = 7;
		Size = new Vector2(1,1);
		Home = SentHome;
		Dest = -Vector2.one;
		Pathing = new Pathing();
		GameObj.AddComponent<LoadRoutine>();
		GameObj.GetComponent<LoadRoutine>().CreateRoutine(this);
				
		// Spawns on the free cell nearest the tile right of the home's corner. It then targets its
		// own cell, so the first GetDest raises a path request.
		SetMove(GetClosest(SentHome.Pos + new Vector2(1, 0)));
		Dest = GetClosest(Pos);
	}

	//Work
	public void AddWork(FKBuild SentWork)
	{
		switch(SentWork.FKType)
		{
			//Color
			case "Woodcutter":
				// Only the sprite tint changes here; work types outside these cases keep their
				// current color.
				FKRenderer.color = new Color(175/255.0f, 1, 0, 1);
			break;
				
			case "Stonecutter":
				FKRenderer.color = new Color(1, 185/255.0f, 165/255.0f, 1);
			break;
				
			case "Farm":
				FKRenderer.color = new Color(235/255.0f, 1, 125/255.0f, 1);
			break;
		}
	}
	
	public void RemoveWork()
	{
		FKRenderer.color = Color.white;
		Dest = -Vector2.one;
		Pathing.Path = null;
		Work = null;
		WorkStage = 0;
		WorkTarget = 0;
		WorkTimer = 0;
	}

	public Vector2 GetClosest(Vector2 SentTarget)
	{
		// Searches squares of growing radius i around the target, row by row from y=-i. It takes
		// the x=0 cell of a row if that cell is free, otherwise it tries x from -i to i, and it
		// stops once Result passes CheckTileset. For a blocked target with a free cell just below,
		// radius 0 fails and radius 1 returns target+(0,-1).
		int i = 0;
		Vector2 Result = SentTarget;
		
		do
		{
			for(int y = -i; y < i+1 && !Arc.MapGen.CheckTileset(Result, Size, TS); y++)
			{			
				//Find X
				if(!Arc.MapGen.CheckTileset(SentTarget + new Vector2(0, y), Size, TS))
				{
					for(int x = -i; x < i+1; x++)
					{
						if(Arc.MapGen.CheckTileset(Result, Size, TS))
						{
							break;
						}
						else
						{
							Result = SentTarget + new Vector2(x, y);
						}
					}
				}
				//Find Y
				else
				{
						Result = SentTarget + new Vector2(0, y);
				}
			}
		i++;
		} while(!Arc.MapGen.CheckTileset(Result, Size, TS));
		
		return Result;
	}

	public IEnumerator GetPath()
	{
		// FindPath is cleared before CreatePath runs, so each request is handled once. The
		// coroutine yields a frame only when no request is pending.
		while(Pathing != null)
		{
			if(Pathing.FindPath)
			{
				Pathing.FindPath = false;
				
				AttemptPathing = Pathing.CreatePath(TS);
				if(!AttemptPathing)
				{
					PathTimer = 0;
				}
			}
			else
			{
				yield return null;
			}
		}
	}
	
		//Action
	public void GetDest()
	{
		if(Dest == -Vector2.one)
		{
			//Go To Work
			if(Work != null && WorkStage == 0)
			{
				// A work building whose GameObject has been destroyed tests false here, and the
				// job is dropped.
				if(Work.GameObj)
				{			
					Pathing.Path = null;
					Dest = GetClosest(Work.Pos);
				}
				else
				{
					RemoveWork();
				}
			}
			//Go Home
			else if(Work == null)
			{
				// An idle citizen starts a wander with a 1 in 100 chance per call, drawing cells
				// within 10 tiles of home until one passes CheckTileset.
				if(Home != null && Random.Range(0, 100) == 0)
				{
					//Random Move Around Home
					do
					{
						Pathing.Path = null;
						Dest = new Vector2(
						Mathf.Round(Random.Range(Home.Pos.x-10, Home.Pos.x+10)),
						Mathf.Round(Random.Range(Home.Pos.y-10, Home.Pos.y+10)));
					}
					while(!Arc.MapGen.CheckTileset(Dest, Size, TS));
				}
			}
		}
		//New Destination
		else if(Pathing.Path == null)
		{
			Waypoint = 0;
			Pathing.Pos = Pos;
			Pathing.Dest = Dest;			
			// A successful last request lets the next one go out at once; after a failure,
			// PathTimer must reach 100 first.
			if(AttemptPathing || PathTimer >= 100)
			{
				AttemptPathing = true;
				Pathing.FindPath = true;
			}
			else
			{
				PathTimer++;
			}
		}		
	}
	
	public void SetMove(Vector2 SentPos)
	{
		MovePos = SentPos;
		GameObj.transform.position = MovePos;
		// Lower rows get higher sorting orders and draw in front, with the shadow one order
		// behind.
		FKRenderer.sortingOrder = (int)-MovePos.y;
		SRenderer.sortingOrder = FKRenderer.sortingOrder-1;
		SetPos(new Vector2(Mathf.Round(MovePos.x), Mathf.Round(MovePos.y)));
	}
	
	public void SetPos(Vector2 SentPos)
	{
		Pos = SentPos;
		// Within 0.9 of the current waypoint the citizen moves on to the next one; at the last
		// waypoint, that waypoint's position is replaced by Dest.
		if(Pathing.Path != null && Vector2.Distance(Pos, Pathing.Path[Waypoint].Pos) < 0.9f)
		{
			if(Waypoint+1 < Pathing.Path.Length)
			{
				Waypoint++;
			}
			else
			{
				Pathing.Path[Waypoint].Pos = Dest;
			}
		}		
		if(Vector2.Distance(Pos, Dest) < 0.9)
		{
			Dest = -Vector2.one;
			if(Work != null)
			{
				// Each arrival while employed advances WorkStage, and GetDest only heads to work
				// at stage 0.
				WorkStage++;
			}
		}
	}
	
	//Adjust Health
	public void Damage(int SentDamage)
	{
		Arc.MiniMap.MapWarning(Pos);
		Arc.AudioCommand.PlayMusic("Battle");

		Health-=SentDamage;
		// Hit effects play only when health lands on a multiple of 10.
		if(Health % 10 == 0)
		{
			Arc.AudioCommand.PlayEffect(Pos, "Unit", "TroopHit");
			Arc.DestroyObj(Arc.InstantiateObj(Resources.Load("Prefabs/Particles/Units/BloodHit") as GameObject, MovePos+Size/2), 1);
		}
				
		if(Health <= 0 && !Destroyed)
		{
			Destroyed = true;
			Arc.AudioCommand.PlayEffect(Pos, "Unit", "TroopDeath");
			Arc.DestroyObj(Arc.InstantiateObj(Resources.Load("Prefabs/Particles/Units/UnitDestroy") as GameObject, MovePos+Size/2), 1);
			Arc.CitizenCommand.Remove(CitizenIndex);
		}
	}

	private class LoadRoutine : MonoBehaviour
	{
		public void CreateRoutine(FKCitizen Citizen)
		{
			StartCoroutine(Citizen.GetPath());
		}
	}
}
