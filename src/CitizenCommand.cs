/*
 * Keeps up to 500 citizens and up to 500 job buildings in packed arrays, and updates both on a
 * timer. Init builds the parent object and both arrays, then schedules Run every 0.02 seconds.
 * Each Run first gives every job that still has open worker slots to the nearest idle citizen. It
 * then moves each citizen along its path or steps it through its work cycle. Citizens fill slots 0
 * to CurrentPopulation-1, and each one's CitizenIndex must equal its slot. Jobs fill the first
 * CurrentJobs slots.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CitizenCommand : MonoBehaviour
{
  public GameObject CitizenParent;
  public FKCitizen[] Citizens;
  FKBuild[] Jobs;
  public int CurrentPopulation;
  int CurrentJobs;
  private int MaxCitizens = 500;

  //--------------------------------------//

  public void Init()
  {
    // Reset comes first so that a second Init destroys the old parent and cancels the earlier
    // repeating Run before scheduling a new one. On the first call CitizenParent is null and Reset
    // does nothing.
    Reset();
    // Set Defaults
    CurrentPopulation = 0;
    CurrentJobs = 0;

    // Parent
    CitizenParent = new GameObject("CitizenParent");

    // Citizen and Job Arrays
    Citizens = new FKCitizen[MaxCitizens];
    // Jobs uses the citizen cap as its size, so at most 500 job buildings can be registered.
    Jobs = new FKBuild[MaxCitizens];

    InvokeRepeating("Run", 0f, 0.02f);
  }
  //--------------------------------------//

  public void Reset()
  {
    if (CitizenParent)
    {
      CancelInvoke();

      // Remove all Citizens
      Destroy(CitizenParent);

      // Clear Var Sets
      Citizens = null;
      Jobs = null;
      CurrentPopulation = 0;
      CurrentJobs = 0;
    }
  }

  //--------------------------------------//

  public void Add(FKBuild SentHome)
  {
    // If below max pop
    if (CurrentPopulation < MaxCitizens)
    {
      // Insert Citizens
      Citizens[CurrentPopulation] = new FKCitizen(SentHome, CurrentPopulation);

      // Increase current pop count
      CurrentPopulation++;
    }
  }

  //--------------------------------------//

  public void Remove(int SentCount)
  {
    if (Citizens[SentCount].Home != null)
    {
      Citizens[SentCount].Home = null;
    }
    if (Citizens[SentCount].Work != null)
    {
      // Lowering Workers frees that slot on the building, so Run can later assign another idle
      // citizen to it.
      Citizens[SentCount].Work.Workers--;
      Citizens[SentCount].Work = null;
    }

    // Destroy Object
    Destroy(Citizens[SentCount].GameObj);

    // Move Citizens along the stack.
    int i = SentCount;
    // Each later citizen moves down one slot and is reindexed. For example, removing slot 2 of 5
    // moves slots 3 and 4 into 2 and 3, then clears slot 4.
    while (i < CurrentPopulation - 1)
    {
      Citizens[i] = Citizens[i + 1];
      Citizens[i].CitizenIndex = i;
      i++;
    }

    // Decrease current pop
    Citizens[i] = null;
    CurrentPopulation--;
  }

  //--------------------------------------//

  public void AddJob(FKBuild SentWork)
  {
    // Insert new Job; a full list takes no more, as BuildCommand.Add does.
    if (CurrentJobs < Jobs.Length) Jobs[CurrentJobs++] = SentWork;
  }

  //--------------------------------------//

  public void RemoveJob(FKBuild SentBuild)
  {
    // Tripped marks that the target was found. From that slot on, each entry takes the next one's
    // value. For example, removing B from [A,B,C] puts C in slot 1, clears slot 2 and drops
    // CurrentJobs to 2. A building not in the list moves nothing and leaves the count unchanged.
    bool Tripped = false;
    for (int Count = 0; Count < CurrentJobs; Count++)
    {
      if (SentBuild == Jobs[Count])
      {
        Tripped = true;
      }
      if (Tripped && Count + 1 < Jobs.Length && Jobs[Count + 1] != null)
      {
        Jobs[Count] = Jobs[Count + 1];
      }
      else if (Tripped)
      {
        Jobs[Count] = null;
      }

    }
    if (Tripped)
    {
      CurrentJobs--;
    }
  }

  //--------------------------------------//

  public void Run()
  {
    if (!Arc.GameCommand.Paused)
    {
      for (int Count = 0; Count < CurrentJobs; Count++)
      {
        if (Jobs[Count] != null)
        {
          if (Jobs[Count].GameObj != null)
          {
            // The fourth BuildCosts entry acts as the worker capacity: a citizen is assigned only
            // while it is larger than Workers.
            if (Jobs[Count].BuildCosts[3] - Jobs[Count].Workers > 0)
            {
              FKCitizen ClosestCitizen = null;
              // -1 means no candidate yet, so the first idle citizen found always becomes the
              // closest.
              float Distance = -1;

              for (int c = 0; c < CurrentPopulation; c++)
              {
                if (Citizens[c].Work == null)
                {
                  if (Vector2.Distance(Jobs[Count].Pos, Citizens[c].Pos) < Distance || Distance == -1)
                  {
                    Distance = Vector2.Distance(Jobs[Count].Pos, Citizens[c].Pos);
                    ClosestCitizen = Citizens[c];
                  }
                }
              }

              // At most one citizen joins each job per tick, so a building with several open slots
              // fills over successive Run calls.
              if (ClosestCitizen != null)
              {
                // Give Work
                ClosestCitizen.AddWork(Jobs[Count]);
                ClosestCitizen.Work = Jobs[Count];
                // A Dest of (-1,-1) sends the citizen to the else branch below on its next update,
                // where GetDest chooses a new destination.
                ClosestCitizen.Dest = -Vector2.one;
                ClosestCitizen.Pathing.Path = null;
                Jobs[Count].Workers++;
              }
            }
          }
        }
      }

      // Citizen Behaviour
      for (int i = 0; i < CurrentPopulation; i++)
      {
        // A citizen whose home object is gone is removed instead of updated.
        if (Citizens[i].Home.GameObj)
        {
          // If citizen not at destination and a waypoint exists
          if (Citizens[i].Dest != -Vector2.one && Citizens[i].Pathing.Path != null && Citizens[i].Pathing.Path[Citizens[i].Waypoint] != null)
          {
            // Move Citizen
            Citizens[i].SetMove(Citizens[i].MovePos + (Citizens[i].Pathing.Path[Citizens[i].Waypoint].Pos - Citizens[i].MovePos).normalized * 0.1f);
          }
          else
          {
            // Run WorkTimer
            if (Citizens[i].WorkTimer > 0)
            {
              // WorkTimer counts down once per tick, and WorkStage advances only on the tick it
              // reaches exactly zero.
              Citizens[i].WorkTimer--;
              if (Citizens[i].WorkTimer == 0)
              {
                Citizens[i].WorkStage++;
              }
            }
            // Work Cycle
            if (Citizens[i].Work != null)
            {
              // Once WorkStage equals WorkTarget no action runs. Otherwise the building's action
              // runs, or the job is dropped if the building object no longer exists.
              if (Citizens[i].WorkStage != Citizens[i].WorkTarget)
              {
                if (Citizens[i].Work.GameObj)
                {
                  BuildReferences.RunningActions(Citizens[i].Work, Citizens[i]);
                }
                else
                {
                  Citizens[i].RemoveWork();
                }
              }
            }

            // GetDest runs on every tick in which the citizen is not walking a path.
            Citizens[i].GetDest();
          }
        }
        else
        {
          Remove(i);
        }
      }

    }
  }

}
