/*
 * A hostile unit spawned at an enemy building. It moves like the citizen but claims cells through
 * Arc.MapGen's troop calls: SetDest releases the previously claimed cell, claims the nearest valid
 * one with TS and raises a path request, which GetPath serves. Obstruction holds the last
 * CreatePath result. When it turns from true to false, the enemy retargets to the center of the
 * first entry in Arc.BuildCommand.Buildings.
 */
using UnityEngine;
using System.Collections;

public class FKEnemy
{
	//Object Variables
	public GameObject GameObj;
	public SpriteRenderer FKRenderer;
	public int EnemyIndex;
	private GameObject Shadow;
	public SpriteRenderer SRenderer;
	
	//Behavior Variables
	public int TS;
	public Vector2 Pos;
	public Vector2 MovePos;
	public Vector2 Size;
	public Vector2 Dest;
	public bool Selected;
	
	public bool Obstruction;
	
	//Pathing Variables
	public Pathing Pathing;	
	public int Waypoint;
	
	//Health Variables
	private int Health = 100;
	private bool Destroyed;
	
	public FKEnemy(FKEnemyBuild SentBuild, int SentIndex)
	{
		//Add Enemy
		EnemyIndex = SentIndex;
		GameObj = new GameObject("Enemy");
		GameObj.layer = 13;
		GameObj.transform.parent = Arc.EnemyCommand.EnemyParent.transform;
		GameObj.tag = "Enemy";
		FKRenderer = GameObj.AddComponent<SpriteRenderer>();
		FKRenderer.sprite = Resources.Load<Sprite>("Materials/Textures/Units/Enemy");

		Shadow = new GameObject("Enemy Shadow");
		Shadow.layer = 12;
		Shadow.transform.parent = GameObj.transform;		
		 
		SRenderer = Shadow.AddComponent<SpriteRenderer>();
		SRenderer.sprite = Resources.Load<Sprite>("Materials/Textures/UI/WhiteCircle");
		SRenderer.color = new Color(0.5f, 0.5f, 0.5f, 0.25f);
		Shadow.transform.localScale = new Vector3(FKRenderer.bounds.size.x, FKRenderer.bounds.extents.x, 1);
		Shadow.transform.localPosition += new Vector3(FKRenderer.bounds.extents.x, 0, 0);
		
		//Start Pos		
		TS = 9;
		Size = new Vector2(1,1);
		Dest = -Vector2.one;
		Selected = false;
		Obstruction = false;
		Pathing = new Pathing();
		GameObj.AddComponent<LoadRoutine>();
		GameObj.GetComponent<LoadRoutine>().CreateRoutine(this);
		if(SentBuild != null)
		{	
			// Spawns on the nearest cell passing CheckTroopset from the building's corner and
			// claims it through SetDest; with no building, neither step happens.
			SetMove(GetClosest(SentBuild.Pos + new Vector2(0, 0)));
			SetDest(Pos);
		}
	}
	
	//Selected
	public void Select(bool SentType)
	{
		Selected = SentType;
		if(Selected)
		{
			FKRenderer.color = Color.cyan;
		}
		else
		{
			FKRenderer.color = Color.white;
		}
	}
	
	/// <summary>
	/// The same widening square search as the citizen's, tested with CheckTroopset instead of
	/// CheckTileset.
	/// </summary>
	public Vector2 GetClosest(Vector2 SentTarget)
	{
		int i = 0;
		Vector2 Result = SentTarget;
		
		do
		{
			for(int y = -i; y < i+1 && !Arc.MapGen.CheckTroopset(Result, Size, TS); y++)
			{						
				//Check Y
				if(!Arc.MapGen.CheckTroopset(SentTarget + new Vector2(0, y), Size, TS))
				{
					for(int x = -i; x < i+1; x++)
					{
						if(Arc.MapGen.CheckTroopset(Result, Size, TS))
						{
							break;
						}
						else
						{
							Result = SentTarget + new Vector2(x, y);
						}
					}
				}
				else
				{
					Result = SentTarget + new Vector2(0, y);
				}
			}
		i++;
		} while(!Arc.MapGen.CheckTroopset(Result, Size, TS));
		
		return Result;
	}

	
	public IEnumerator GetPath()
	{
		while(Pathing != null)
		{
			if(Pathing.FindPath)
			{
				Pathing.FindPath = false;
				
				bool TempPath = Obstruction;
				Obstruction = Pathing.CreatePath(TS);
				// Retargeting happens only on the change from true to false, not after every
				// successful request.
				if(TempPath && !Obstruction && Arc.BuildCommand.Buildings[0] != null)
				{
					SetDest(Arc.BuildCommand.Buildings[0].Pos + Arc.BuildCommand.Buildings[0].Size/2.0f);
				}
			}
			else
			{
				yield return null;
			}
		}
	}	
	
	//Move
	public void SetDest(Vector2 SentDest)
	{
		// Rounding first means a request for (3.4, 7.6) is handled as (3, 8).
		SentDest.x = Mathf.Round(SentDest.x);
		SentDest.y = Mathf.Round(SentDest.y);
		// Frees the cell claimed last time: the current position when there is no destination,
		// otherwise the previous destination.
		if(Dest == -Vector2.one)
		{
			Arc.MapGen.UpdateTroopset(Pos, Size, 0);
		}
		else
		{
			Arc.MapGen.UpdateTroopset(Dest, Size, 0);
		}		
		
		Vector2 TempDest = Dest;
		Dest = GetClosest(SentDest);
		
		// The path is reset and asked for only when the rounded destination actually changes; asking
		// again from the old start would undo the walk past the last waypoint.
		if(TempDest != Dest)
		{
			Pathing.Path = null;
			Waypoint = 0;
			Pathing.Pos = Pos;
			Pathing.Dest = Dest;
			Pathing.FindPath = true;
		}
		
		// The destination is claimed again even when it is unchanged, because its mark was cleared
		// above.
		Arc.MapGen.UpdateTroopset(Dest, Size, TS);
	}
		
	public void SetMove(Vector2 SentPos)
	{
		MovePos = SentPos;
		GameObj.transform.position = MovePos;
		FKRenderer.sortingOrder = (int)-MovePos.y;
		SRenderer.sortingOrder = FKRenderer.sortingOrder-1;
		SetPos(new Vector2(Mathf.Round(MovePos.x), Mathf.Round(MovePos.y)));
	}
	
	public void SetPos(Vector2 SentPos)
	{
		Pos = SentPos;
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
		if(Vector2.Distance(Pos, Dest) < 0.9f)
		{
			// Arrival clears Dest, so the next SetDest releases the cell at Pos instead.
			Dest = -Vector2.one;
		}
	}
	
	//Adjust Health
	public void Damage(int SentDamage)
	{
		Arc.AudioCommand.PlayMusic("Battle");
		Health-=SentDamage;
		// Hit effects play when health lands on a multiple of 25; unlike buildings and citizens,
		// an enemy raises no minimap warning.
		if(Health % 25 == 0)
		{
			Arc.AudioCommand.PlayEffect(Pos, "Unit", "TroopHit");
			Arc.DestroyObj(Arc.InstantiateObj(Resources.Load("Prefabs/Particles/Units/BloodHit") as GameObject, MovePos+Size/2), 1);
		}
				
		if(Health <= 0 && !Destroyed)
		{
			Destroyed = true;
			Arc.AudioCommand.PlayEffect(Pos, "Unit", "EnemyDeath");
			Arc.DestroyObj(Arc.InstantiateObj(Resources.Load("Prefabs/Particles/Units/UnitDestroy") as GameObject, MovePos+Size/2), 1);
			Arc.EnemyCommand.Remove(EnemyIndex);
		}
	}

	private class LoadRoutine : MonoBehaviour
	{
		public void CreateRoutine(FKEnemy Enemy)
		{
			StartCoroutine(Enemy.GetPath());
		}
	}
}
