/*
 * Holds up to 500 enemies in a packed array and drives them with three timers plus Update. Run,
 * every 0.02 seconds, moves each enemy 0.1 units toward its current waypoint. DistanceCheck, every
 * 0.1 seconds, hides or shows enemies from the fog map and picks targets, first troops, then
 * citizens, then buildings. RunBuildings, every 2 seconds, runs each enemy building. When
 * difficulty is not 0, Update sends every enemy to the centre of building slot 0 each time game
 * time passes AttackTimePeriod. Nothing here acts while the game is paused.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EnemyCommand : MonoBehaviour
{
  public GameObject EnemyParent;

  public FKEnemy[] Enemies;

  public int CurrentArmy;

  public int AttackTimePeriod;

  private int MaxArmy = 500;

  //--------------------------------------//

  public void Init()
  {
    // Set Defaults
    CurrentArmy = 0;
    // Integer Random.Range excludes its upper bound, so the first attack threshold falls between
    // 120 and 179.
    AttackTimePeriod = UnityEngine.Random.Range(120, 180);

    // Parent
    EnemyParent = new GameObject("EnemyParent");

    // Enemy Array
    Enemies = new FKEnemy[MaxArmy];

    InvokeRepeating("Run", 0f, 0.02f);
    InvokeRepeating("DistanceCheck", 0f, 0.1f);
    InvokeRepeating("RunBuildings", 0f, 2f);
  }

  //--------------------------------------//

  public void Reset()
  {
    if (EnemyParent)
    {
      // Remove all Enemies
      Destroy(EnemyParent);

      // Clear Var Sets
      Enemies = null;
      CurrentArmy = 0;
    }
    // CancelInvoke runs even when no parent exists, so all three timers stop whenever Reset is
    // called.
    CancelInvoke();
  }

  //--------------------------------------//

  public void Update()
  {
    if (!Arc.GameCommand.Paused)
    {
      if (Arc.GameCommand.Difficulty != 0)
      {
        if (Arc.GameCommand.GameTime > AttackTimePeriod)
        {
          // Moving the threshold forward before attacking makes each threshold fire once. The next
          // one comes 120 to 179 later.
          AttackTimePeriod += UnityEngine.Random.Range(120, 180);
          AttackDecision();
        }
      }
    }
  }

  //--------------------------------------//

  public void Add(FKEnemyBuild SentBuild)
  {
    // If below max pop
    if (CurrentArmy < MaxArmy)
    {
      // Insert Enemies
      Enemies[CurrentArmy] = new FKEnemy(SentBuild, CurrentArmy);

      // Increase current pop count
      CurrentArmy++;
    }
  }

  //--------------------------------------//

  public void Remove(int SentCount)
  {
    // Destroy Object
    Destroy(Enemies[SentCount].GameObj);

    // Move Enemies along the stack.
    int i = SentCount;
    // Later enemies shift down one slot and EnemyIndex is rewritten so it keeps matching the slot.
    while (i < CurrentArmy - 1)
    {
      Enemies[i] = Enemies[i + 1];
      Enemies[i].EnemyIndex = i;
      i++;
    }

    // Decrease current pop
    Enemies[i] = null;
    CurrentArmy--;
  }

  //--------------------------------------//

  public void AttackDecision()
  {
    if (!Arc.GameCommand.Paused)
    {
      for (int Count = 0; Count < CurrentArmy; Count++)
      {
        // If the Castle is there
        if (Arc.BuildCommand.Buildings[0] != null)
        {
          // The destination is the centre of building 0, its position plus half its size.
          Enemies[Count].SetDest(Arc.BuildCommand.Buildings[0].Pos + Arc.BuildCommand.Buildings[0].Size / 2);
        }
      }
    }
  }

  //--------------------------------------//

  public void DistanceCheck()
  {
    if (!Arc.GameCommand.Paused)
    {
      for (int Count = 0; Count < CurrentArmy; Count++)
      {
        // The position is truncated to integers to index the fog map. A cell with visibility 0
        // hides both renderers.
        if (Arc.FogMap.Visibility[(int)Enemies[Count].Pos.x, (int)Enemies[Count].Pos.y] == 0)
        {
          Enemies[Count].FKRenderer.enabled = false;
          Enemies[Count].SRenderer.enabled = false;
        }
        else
        {
          Enemies[Count].FKRenderer.enabled = true;
          Enemies[Count].SRenderer.enabled = true;
        }

        FKTroop ClosestTroop = null;
        // 20 is the search radius, and Distance carries over between searches. If no troop lies
        // within 20, the citizen search starts from the same 20, and so does the building search
        // after it. Targets farther than 20 units are therefore never chosen.
        float Distance = 20;

        // Find the closest troop
        for (int x = 0; x < Arc.TroopCommand.CurrentArmy; x++)
        {
          if (Vector2.Distance(Enemies[Count].MovePos, Arc.TroopCommand.Troops[x].MovePos) < Distance)
          {
            ClosestTroop = Arc.TroopCommand.Troops[x];
            Distance = Vector2.Distance(Enemies[Count].MovePos, Arc.TroopCommand.Troops[x].MovePos);
          }
        }

        if (ClosestTroop != null)
        {
          // Within 2 units the target takes 1 damage per check, which is every 0.1 seconds.
          // Otherwise the enemy heads toward it.
          if (Vector2.Distance(Enemies[Count].MovePos, ClosestTroop.MovePos) < 2)
          {
            ClosestTroop.Damage(1);
          }
          else
          {
            Enemies[Count].SetDest(ClosestTroop.MovePos);
          }
        }
        else
        {
          FKCitizen ClosestCitizen = null;

          // Find the closest citizen
          for (int x = 0; x < Arc.CitizenCommand.CurrentPopulation; x++)
          {
            if (Vector2.Distance(Enemies[Count].MovePos, Arc.CitizenCommand.Citizens[x].MovePos) < Distance)
            {
              ClosestCitizen = Arc.CitizenCommand.Citizens[x];
              Distance = Vector2.Distance(Enemies[Count].MovePos, Arc.CitizenCommand.Citizens[x].MovePos);
            }
          }

          if (ClosestCitizen != null)
          {
            if (Vector2.Distance(Enemies[Count].MovePos, ClosestCitizen.MovePos) < 2)
            {
              ClosestCitizen.Damage(1);
            }
            else
            {
              Enemies[Count].SetDest(ClosestCitizen.MovePos);
            }
          }
          else
          {
            FKBuild ClosestBuild = null;

            // Find the closest building
            for (int x = 0; x < Arc.BuildCommand.BuildCount; x++)
            {
              if (Vector2.Distance(Enemies[Count].MovePos, Arc.BuildCommand.Buildings[x].Pos + Arc.BuildCommand.Buildings[x].Size / 2) < Distance)
              {
                // A StoneWall is only considered when the enemy's Obstruction flag is set.
                if (Enemies[Count].Obstruction || Arc.BuildCommand.Buildings[x].FKType != "StoneWall")
                {
                  ClosestBuild = Arc.BuildCommand.Buildings[x];
                  Distance = Vector2.Distance(Enemies[Count].MovePos, Arc.BuildCommand.Buildings[x].Pos + Arc.BuildCommand.Buildings[x].Size / 2);
                }
              }
            }

            if (ClosestBuild != null)
            {
              // Attack range grows with building size: 1 plus the larger dimension. For example, a
              // 3 by 2 building is hit from within 4 units of its centre.
              if (Vector2.Distance(Enemies[Count].MovePos, ClosestBuild.Pos + ClosestBuild.Size / 2) < (1 + Mathf.Max(ClosestBuild.Size.x, ClosestBuild.Size.y)))
              {
                ClosestBuild.Damage(1);
              }
              else
              {
                Enemies[Count].SetDest(ClosestBuild.Pos + ClosestBuild.Size / 2);
              }
            }
          }
        }
      }
    }
  }

  public void Run()
  {
    if (!Arc.GameCommand.Paused)
    {
      // Enemy Behaviour
      for (int i = 0; i < CurrentArmy; i++)
      {
        if (Enemies.Length < i)
        {
          continue;
        }

        // If enemy not at destination
        if (Enemies[i].Dest != -Vector2.one)
        {
          // If pathing exists
          if (Enemies[i].Pathing.Path != null)
          {
            // If waypoint exists
            if (Enemies[i].Pathing.Path[Enemies[i].Waypoint] != null)
            {
              // Move Enemies
              Enemies[i].SetMove(Enemies[i].MovePos + (Enemies[i].Pathing.Path[Enemies[i].Waypoint].Pos - Enemies[i].MovePos).normalized * 0.1f);
            }
          }
        }
      }
    }
  }

  public void RunBuildings()
  {
    if (!Arc.GameCommand.Paused)
    {
      for (int Count = 0; Count < Arc.EnemyBuildCommand.BuildCount; Count++)
      {
        // Each enemy building's own Run is called every 2 seconds.
        Arc.EnemyBuildCommand.Buildings[Count].Run();
      }
    }
  }

}
