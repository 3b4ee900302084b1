/*
 * Models one player unit: it creates a sprite and shadow under the troop parent, spawns on a free
 * tile near its building, and marks the tiles it claims in MapGen's troop occupancy. SetDest
 * releases the old claim, reserves the new destination and flags the Pathing object. A coroutine
 * on a private helper component then builds the path. SetMove and SetPos advance the troop through
 * waypoints. AttackEnemy and AttackBuild deal melee hits or fire arrows, and Damage removes the
 * troop once its health is gone.
 */
using UnityEngine;
using System.Collections;

public class FKTroop {
	/// <summary>
	/// A plain class cannot start coroutines, so this component on the troop's object runs GetPath
	/// for it.
	/// </summary>
	private class LoadRoutine : MonoBehaviour {
		public void CreateRoutine(FKTroop Troop)
		{
			StartCoroutine(Troop.GetPath());
		}
	}

	public GameObject GameObj;
	public string FKType;
	public SpriteRenderer FKRenderer;
	public int TroopIndex;

	GameObject Shadow;
	SpriteRenderer SRenderer;

	public int TS;
	public Vector2 Pos;
	public Vector2 MovePos;
	public Vector2 Size;
	public Vector2 Dest;
	public bool Selected;
	public Pathing Pathing;
	public int Waypoint;

	int Health = 100;
	int Attack = 20;
	bool Destroyed = false;

	public FKTroop(string SentType, FKBuild SentBuild, int SentIndex)
	{
		FKType = SentType;
		TroopIndex = SentIndex;

		GameObj = new GameObject("Troop");
		GameObj.layer = 13;
		GameObj.transform.parent = Arc.TroopCommand.TroopParent.transform;

		FKRenderer = GameObj.AddComponent<SpriteRenderer>();
		FKRenderer.sprite = Resources.Load<Sprite>("Materials/Textures/Units/" + SentType);

		Shadow = new GameObject("Troop Shadow");
		Shadow.layer = 12;
		Shadow.transform.parent = GameObj.transform;

		SRenderer = Shadow.AddComponent<SpriteRenderer>();
		SRenderer.sprite = Resources.Load<Sprite>("Materials/Textures/UI/WhiteCircle");
		SRenderer.color = new Color(0.5f, 0.5f, 0.5f, 0.25f);

		// The shadow is an ellipse as wide as the sprite and half as tall, shifted right by half
		// the sprite's width.
		Shadow.transform.localScale = new Vector3(FKRenderer.bounds.size.x, FKRenderer.bounds.extents.x, 1);
		Shadow.transform.localPosition += new Vector3(FKRenderer.bounds.extents.x, 0, 0);

		TS = 8;
		Size = Vector2.one;
		// -Vector2.one means "no destination"; SetDest and SetPos both test for it.
		Dest = -Vector2.one;
		Selected = false;

		Pathing = new Pathing();

		GameObj.AddComponent<FKTroop.LoadRoutine>();
		GameObj.GetComponent<FKTroop.LoadRoutine>().CreateRoutine(this);

		if(SentBuild != null)
		{
			// A troop spawned from a building starts on the nearest free tile two units to its
			// right. It then takes its own tile as destination so that tile is reserved.
			SetMove(GetClosest(SentBuild.Pos + new Vector2(2, 0)));
			SetDest(Pos);
		}
	}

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

	public Vector2 GetClosest(Vector2 SentTarget)
	{
		int Radius = 0;

		Vector2 FinalVec = SentTarget;
		// Searches squares of growing radius around the target until CheckTroopset accepts a spot,
		// starting with the target itself at radius 0. For each row i it tests column 0 first and
		// scans the row's columns only if that fails; the loops stop as soon as FinalVec passes.
		while(!Arc.MapGen.CheckTroopset(FinalVec, Size, TS))
		{
			for(int i = -Radius; i < Radius + 1 && !Arc.MapGen.CheckTroopset(FinalVec, Size, TS); i ++)
			{
				if(!Arc.MapGen.CheckTroopset(SentTarget + new Vector2(0, i), Size, TS))
				{
					for(int j = -Radius; j < Radius + 1 && !Arc.MapGen.CheckTroopset(FinalVec, Size, TS); j ++)
					{
						FinalVec = SentTarget + new Vector2(j, i);
					}
				}
				else
				{
					FinalVec = SentTarget + new Vector2(0, i);
				}
			}
			Radius ++;
		}

		return FinalVec;
	}

	public IEnumerator GetPath ()
	{
		// A pending request is handled without yielding, and the loop yields one frame only when
		// no path is requested.
		while(Pathing != null)
		{
			if(Pathing.FindPath == true)
			{
				Pathing.FindPath = false;
				Pathing.CreatePath(TS);
			}
			else
			{
				yield return null;
			}
		}
	}

	public void SetDest(Vector2 SentDest)
	{
		SentDest.x = Mathf.Round(SentDest.x);
		SentDest.y = Mathf.Round(SentDest.y);

		Pathing.Path = null;

		// Releases the earlier claim, which is the current tile when there is no destination and
		// the old destination otherwise. The new destination is claimed with TS at the end.
		if(Dest == -Vector2.one)
		{
			Arc.MapGen.UpdateTroopset(Pos, Size, 0);
		}
		else
		{
			Arc.MapGen.UpdateTroopset(Dest, Size, 0);
		}

		Dest = GetClosest(SentDest);

		Waypoint = 0;
		Pathing.Pos = Pos;
		Pathing.Dest = Dest;
		Pathing.FindPath = true;

		Arc.MapGen.UpdateTroopset(Dest, Size, TS);
	}

	public void SetMove(Vector2 SentPos)
	{
		MovePos = SentPos;
		GameObj.transform.position = MovePos;
		FKRenderer.sortingOrder = -(int)MovePos.y;
		SRenderer.sortingOrder = FKRenderer.sortingOrder - 1;

		SetPos(new Vector2(Mathf.Round(MovePos.x), Mathf.Round(MovePos.y)));
	}

	public void SetPos(Vector2 SentPos)
	{
		Pos = SentPos;

		// Coming within 0.9 of the current waypoint moves on to the next one. At the last
		// waypoint, its position is replaced by Dest.
		if(Pathing.Path != null && Vector2.Distance(Pos, Pathing.Path[Waypoint].Pos) < 0.9f)
		{
			if(Waypoint + 1 < Pathing.Path.Length)
			{
				Waypoint ++;
			}
			else
			{
				Pathing.Path[Waypoint].Pos = Dest;
			}
		}

		if(Vector2.Distance(Pos, Dest) < 0.9f)
		{
			// Arriving within 0.9 of the destination resets Dest to the "none" marker.
			Dest = -Vector2.one;
		}
	}

	public void AttackEnemy(FKEnemy SentEnemy)
	{
		if(FKType == "Troop")
		{
			SentEnemy.Damage(1);
		}
		else if(FKType == "Archer")
		{
			// Archers fire one arrow every 25 calls; Attack starts at 20, so the first arrow comes
			// on the fifth call.
			Attack ++;
			if(Attack >= 25)
			{
				Attack = 0;

				GameObject CurrentArrow;
				CurrentArrow = Arc.InstantiateObj(Resources.Load("Prefabs/Particles/Units/Arrow") as GameObject, MovePos + Size / 2);
				CurrentArrow.AddComponent<Arrow>();
				CurrentArrow.GetComponent<Arrow>().FireAtEnemy(SentEnemy);
			}
		}
	}

	public void AttackBuild(FKEnemyBuild SentBuild)
	{
		if(FKType == "Troop")
		{
			SentBuild.Damage(1);
		}
		else if(FKType == "Archer")
		{
			Attack ++;
			if(Attack >= 25)
			{
				Attack = 0;

				GameObject CurrentArrow;
				CurrentArrow = Arc.InstantiateObj(Resources.Load("Prefabs/Particles/Units/Arrow") as GameObject, MovePos + Size / 2);
				CurrentArrow.AddComponent<Arrow>();
				CurrentArrow.GetComponent<Arrow>().FireAtBuild(SentBuild);
			}
		}
	}

	public void Damage(int SentDamage)
	{
		Arc.MiniMap.MapWarning(Pos);
		Arc.AudioCommand.PlayMusic("Battle");

		Health -= SentDamage;

		// The hit effect plays only when health lands exactly on a multiple of 25; with hits of 5
		// from 100, that is at 75, 50, 25 and 0.
		if(Health % 25 == 0)
		{
			Arc.AudioCommand.PlayEffect(Pos, "Unit", "TroopHit");
			Arc.DestroyObj(Arc.InstantiateObj(Resources.Load("Prefabs/Particles/Units/BloodHit") as GameObject, MovePos + Size / 2), 1);
		}
		// Destroyed makes the death effects and removal happen once, even if damage keeps arriving
		// after health reaches zero.
		if(Health <= 0 && !Destroyed)
		{
			Destroyed = true;
			Arc.AudioCommand.PlayEffect(Pos, "Unit", "TroopDeath");
			Arc.DestroyObj(Arc.InstantiateObj(Resources.Load("Prefabs/Particles/Units/UnitDestroy") as GameObject, MovePos + Size / 2), 1);
			Arc.TroopCommand.Remove(TroopIndex);
		}
	}
}
