/*
 * Keeps the player's buildings in an array of up to 1000 FKBuild entries, with any building still
 * being placed held as the last entry, and charges resources for them. Add appends a blueprint and
 * replaces any earlier one. Remove destroys an entry and shifts later ones down, so BuildIndex
 * matches the array slot. A wall drag uses a separate row of StoneWall previews: AddWall rebuilds
 * the row and PlaceWalls turns each affordable preview into a real entry. BuildReferences holds
 * the per-category name, info and cost tables, and the actions run when a building is set up and
 * at each work stage of its citizens. Init must run before Add, and again after Reset, which drops
 * the array.
 */
using UnityEngine;

public class BuildCommand : MonoBehaviour
{
		public GameObject BuildingParent;

		public FKBuild[] Buildings;
		/// <summary>
		/// Capacity of Buildings; Add does nothing once BuildCount reaches it.
		/// </summary>
		private int MaxBuildings = 1000;
		/// <summary>
		/// Number of filled leading slots in Buildings, counting the current blueprint when there
		/// is one.
		/// </summary>
		public int BuildCount;

		public bool KeepPlaced;

		/// <summary>
		/// Preview segments of the wall being dragged, kept out of Buildings until PlaceWalls adds
		/// them.
		/// </summary>
		private FKBuild[] WallBlueprints;

		public bool PlacingWall;
		
		/// <summary>
		/// The building being placed, stored in the last used slot of Buildings; null when nothing
		/// is being placed.
		/// </summary>
		public FKBuild CurrentBlueprint;

		public void Init()
		{
				BuildingParent = new GameObject("BuildingParent");

				Buildings = new FKBuild[MaxBuildings];
		}
		
		/// <summary>
		/// Acts only when Init has created BuildingParent; Buildings is null afterwards.
		/// </summary>
		public void Reset()
		{
				if (BuildingParent) {
						Destroy (BuildingParent);
						CurrentBlueprint = null;
						Buildings = null;
						BuildCount = 0;

						KeepPlaced = false;
						PlacingWall = false;
				}
				
		}

		/// <summary>
		/// Appends a new blueprint and makes it current, removing any existing blueprint first so
		/// only one stays in the array. Example: with BuildCount 5 and a blueprint in slot 4,
		/// Remove(4) lowers the count to 4, the new entry takes slot 4 and BuildCount returns to 5.
		/// </summary>
		public void Add(string SentType, string SentCategory, int[] SentCosts)
		{
				if (BuildCount < MaxBuildings) {
						FKBuild addBuilding = new FKBuild(SentType, SentCategory);
						addBuilding.BuildIndex = BuildCount;
						addBuilding.BuildCosts = SentCosts;

						if (CurrentBlueprint != null) {
								Remove (BuildCount - 1);
						}

						Buildings[BuildCount] = addBuilding;

						// BuildIndex was set before the Remove above lowered BuildCount, so it is
						// set again to the slot actually used.
						Buildings[BuildCount].BuildIndex = BuildCount;
						
						CurrentBlueprint = addBuilding;

						BuildCount++;
				}
		}

		/// <summary>
		/// Rebuilds the wall preview along whichever axis has the larger distance, one segment per
		/// whole unit. Example: start (2,3) and end (7,4) give max(5,1) = 5 segments at x =
		/// 2,3,4,5,6 with y = 3. When both distances are under one unit the array is empty and
		/// nothing is previewed.
		/// </summary>
		public void AddWall(Vector2 SentStartPos, Vector2 SentEndPos, int[] SentCosts)
		{
				// Old preview objects are destroyed first, so each call shows only the latest
				// drag.
				if (WallBlueprints != null) {
						for(int i = 0; i < WallBlueprints.Length; i++)
						{
								Destroy (WallBlueprints[i].GameObj);
								WallBlueprints[i] = null;
						}
				}

				WallBlueprints = new FKBuild[Mathf.Max((int)Mathf.Abs(SentStartPos.x - SentEndPos.x),(int)Mathf.Abs(SentStartPos.y - SentEndPos.y))];
				
				if (Mathf.Abs(SentStartPos.x - SentEndPos.x) > Mathf.Abs(SentStartPos.y - SentEndPos.y))
				{
						for (int i = 0; i < WallBlueprints.Length; i++)
						{		
								FKBuild WallBlueprint = new FKBuild("StoneWall", "Defense");

								WallBlueprint.BuildCosts = SentCosts;

								// The step is a float division by the segment count, multiplied by
								// i and then cast to int, so each segment lands on a whole unit
								// between start and end.
								WallBlueprint.SetBlueprintPos((int)SentStartPos.x + (int)((SentEndPos.x - SentStartPos.x) / WallBlueprints.Length * i), (int)SentStartPos.y);

								WallBlueprints[i] = WallBlueprint;
						}
				}
				else
				{
						for (int i = 0; i < WallBlueprints.Length; i++)
						{		
								FKBuild WallBlueprint = new FKBuild("StoneWall", "Defense");

								WallBlueprint.BuildCosts = SentCosts;

								WallBlueprint.SetBlueprintPos((int)SentStartPos.x, ((int)SentStartPos.y + (int)((SentEndPos.y - SentStartPos.y) / WallBlueprints.Length * i)));

								WallBlueprints[i] = WallBlueprint;

						}

				}

		}

		/// <summary>
		/// A segment is kept only when SetBlueprintPos at Pos + Size returns true and CheckCosts
		/// finds its cost affordable; it is then added, charged and given its position. A failing
		/// segment is skipped and the loop goes on with the rest.
		/// </summary>
		public void PlaceWalls()
		{
				PlacingWall = false;

				if (WallBlueprints != null && WallBlueprints.Length > 0) {
						for (int i = 0; i < WallBlueprints.Length; i++) {
								if (WallBlueprints [i].SetBlueprintPos ((int)WallBlueprints [i].Pos.x + (int)WallBlueprints [i].Size.x, (int)WallBlueprints [i].Pos.y + (int)WallBlueprints [i].Size.y) && Arc.BuildCommand.CheckCosts (WallBlueprints [i].BuildCosts, false)) {
										Arc.BuildCommand.Add (WallBlueprints [i].FKType, WallBlueprints [i].FKCategory, WallBlueprints [i].BuildCosts);
										Arc.BuildCommand.CheckCosts (Arc.BuildCommand.CurrentBlueprint.BuildCosts, true);
										Arc.BuildCommand.CurrentBlueprint.SetInitPos ((int)WallBlueprints [i].Pos.x + (int)WallBlueprints [i].Size.x, (int)WallBlueprints [i].Pos.y + (int)WallBlueprints [i].Size.y);
										// Clearing CurrentBlueprint keeps the next Add from
										// removing this wall as if it were a blueprint.
										Arc.BuildCommand.CurrentBlueprint = null;
								}
						}

						// Leaves a fresh blueprint of the first segment's type and cost as current
						// once the placement loop has finished.
						Arc.BuildCommand.Add (WallBlueprints [0].FKType, WallBlueprints [0].FKCategory, WallBlueprints [0].BuildCosts);
			
			
						for (int i = 0; i < WallBlueprints.Length; i++) {
								Destroy (WallBlueprints [i].GameObj);
								WallBlueprints [i] = null;
						}
			
						WallBlueprints = null;
				}
		}
		
		/// <summary>
		/// Destroys the entry in slot SentCount, calling its own Remove first when it is placed.
		/// Later entries then move down one slot and are reindexed, the old last slot is nulled and
		/// BuildCount drops by one. Example: with BuildCount 3, Remove(0) moves slots 1 and 2 to
		/// slots 0 and 1 and nulls slot 2.
		/// </summary>
		public void Remove(int SentCount)
		{
				if (Buildings.Length > SentCount) {
						if (Buildings[SentCount].Placed)
						{
								Buildings[SentCount].Remove();
						}
						
						Destroy (Buildings [SentCount].GameObj);
						Buildings [SentCount] = null;
						
						int i = SentCount;
						
						for (; i < BuildCount - 1; i++) {
								if (Buildings[i + 1] != null) {
										Buildings [i] = Buildings [i + 1];								
										
										Buildings [i].BuildIndex = i;
								}
						}
						Buildings [i] = null;
						
						BuildCount--;
				}	
		}
		
		public void RemoveBlueprint()
		{
				if (CurrentBlueprint != null) {
						Remove (BuildCount - 1);
						CurrentBlueprint = null;
				}
		}

		/// <summary>
		/// Checks every resource before subtracting anything, so a failed check charges nothing;
		/// with SetCosts true a passing check subtracts each cost. While DataCommand.Loading is
		/// set, the comparison is skipped and the method returns true. SentCosts needs at least one
		/// entry per game resource.
		/// </summary>
		public bool CheckCosts(int[] SentCosts, bool SetCosts)
		{
				for(int i = 0; i < Arc.DataCommand.GameResources.Length; i++)
				{
						if (SentCosts[i] > Arc.DataCommand.GameResources[i] && !Arc.DataCommand.Loading) {
								return false;
						}
				}

				for(int i = 0; i < Arc.DataCommand.GameResources.Length; i++)
				{
						if (SetCosts)
						{
								Arc.DataCommand.AddResource(i, -SentCosts[i]);
						}
				}
		
				return true;
		}

}

// for running references to building
public static class BuildReferences
{
		/// <summary>
		/// Name, info and cost arrays are parallel within a category: one index describes one
		/// building in all three, so they must be edited together.
		/// </summary>
		public static string[] Labour = {"Woodcutter","Stonecutter","House"};
		public static string[] LabourInfo = {"Produces Wood","Produces Stone","Produces Citizens"};
		public static int[][] LabourCosts = {
				new int[] {10,0,0,1},//Woodcutter
				new int[] {20,0,0,2},//Stonecutter
				new int[] {20,30,0,0},//House
		};

		public static string[] Farming = {"Farm"};
		public static string[] FarmingInfo = {"Produces food"};
		public static int[][] FarmingCosts = {
				new int[] {25,0,0,2},//Farm
		};

		public static string[] Defense = {"Baracks","StoneWall","Gate"};
		public static string[] DefenseInfo = {"Produces Troops","Click & Drag","Press R to Rotate"};
		public static int[][] DefenseCosts = {
				new int[] {50,0,20,0},//Baracks
				new int[] {0,0,1,0},//StoneWall
				new int[] {10,0,20,0},//Gate
		};

		/// <summary>
		/// Keep and House each add three citizens unless loading. Any building whose fourth cost
		/// entry is positive is registered through AddJob, whether loading or not.
		/// </summary>
		public static void InitialActions(FKBuild SentBuild)
		{
				//run initial actions for each building here
				switch(SentBuild.FKType)
				{
						case "Keep":
								if (!Arc.DataCommand.Loading) {
										Arc.CitizenCommand.Add (SentBuild);
										Arc.CitizenCommand.Add (SentBuild);
										Arc.CitizenCommand.Add (SentBuild);
								}
								break;
						case "House":
								if (!Arc.DataCommand.Loading) {
										Arc.CitizenCommand.Add(SentBuild);
										Arc.CitizenCommand.Add(SentBuild);
										Arc.CitizenCommand.Add(SentBuild);
								}
								break;
				}

				if (SentBuild.BuildCosts[3] > 0)
				{
						Arc.CitizenCommand.AddJob (SentBuild);
				}
		}

		/// <summary>
		/// Runs the step given by the citizen's WorkStage and records that stage in WorkTarget.
		/// Woodcutter and Stonecutter go through stages 1 to 5: pick the nearest free resource and
		/// reserve it, work it over three stages, release it and head back to the workplace, then
		/// add the yield and reset to stage 0. Farm uses stages 1 to 3.
		/// </summary>
		public static void RunningActions(FKBuild SentBuild, FKCitizen SentCitizen)
		{
				//run running actions for each building here
				SentCitizen.WorkTarget = SentCitizen.WorkStage;

				switch(SentBuild.FKType)
				{
						case "Woodcutter":
								switch(SentCitizen.WorkStage)
								{
										case 1://find tree

												// -1 marks that no tree has been found yet, so the
												// first free tree is taken as the starting best.
												float ClosestDist = -1f;
												
												FKObj Closest = null;

												for (int i = 0; i < Arc.MapGen.TreeCount; i++) {
														if (Arc.MapGen.Trees[i].GameObj)
														{
																if (!Arc.MapGen.Trees[i].Worker)
																{
																		if (Vector2.Distance (Arc.MapGen.Trees[i].Pos,SentBuild.Pos) < ClosestDist || ClosestDist == -1)
																		{
																				Closest = Arc.MapGen.Trees[i];
				
																				ClosestDist = Vector2.Distance(Arc.MapGen.Trees[i].Pos, SentBuild.Pos);
																		}
																}
														}
												}
												
												SentCitizen.ActionObj = Closest;
												// With no free tree the citizen starts over from its
												// work and looks again.
												if (Closest == null) { SentCitizen.WorkTarget = 0; SentCitizen.WorkStage = 0; break; }
			
												// Reserves the tree so other woodcutters skip it.
												SentCitizen.ActionObj.Worker = true;
			
												SentCitizen.Dest = SentCitizen.GetClosest(Closest.Pos);
												
												// Path is cleared each time Dest changes.
												SentCitizen.Pathing.Path = null;	
												break;
										case 2:
												SentCitizen.WorkTimer = 100f;
					
												SentCitizen.ActionObj.RunningActions ();
												break;
										case 3:
												SentCitizen.WorkTimer = 100f;
					
												SentCitizen.ActionObj.RunningActions ();
												break;
										case 4:
												SentCitizen.WorkTimer = 100f;

												SentCitizen.ActionObj.RunningActions ();
												// The tree is released at the last working stage so
												// another woodcutter may take it.
												SentCitizen.ActionObj.Worker = false;

												SentCitizen.Dest = SentCitizen.GetClosest (SentCitizen.Work.Pos);
				
												SentCitizen.Pathing.Path = null;
												break;
										case 5:
												// Yield of one trip: 6 of resource 0, after which
												// the resource bar text is refreshed.
												Arc.DataCommand.AddResource(0, 6);//number of logs

												Arc.UICommand.ResourceBar.SetText();

												SentCitizen.WorkTarget = 0;
												SentCitizen.WorkStage = 0;
												break;
								}
								break;
						case "Stonecutter":
								switch(SentCitizen.WorkStage)
								{
										case 1://find rock
							
												float ClosestDist = -1f;
						
												FKObj Closest = null;
						
												for (int i = 0; i < Arc.MapGen.RockCount; i++) {
														if (Arc.MapGen.Rocks[i].GameObj)
														{
																if (!Arc.MapGen.Rocks[i].Worker)
																{
																		if (Vector2.Distance (Arc.MapGen.Rocks[i].Pos,SentBuild.Pos) < ClosestDist || ClosestDist == -1)
																		{
																				Closest = Arc.MapGen.Rocks[i];
						
																				ClosestDist = Vector2.Distance(Arc.MapGen.Rocks[i].Pos, SentBuild.Pos);
																		}
																}
														}
												}
						
												SentCitizen.ActionObj = Closest;
												if (Closest == null) { SentCitizen.WorkTarget = 0; SentCitizen.WorkStage = 0; break; }
					
												SentCitizen.ActionObj.Worker = true;
					
												SentCitizen.Dest = SentCitizen.GetClosest(Closest.Pos);
						
												SentCitizen.Pathing.Path = null;	
												break;
										case 2:
												// Each rock stage uses a timer of 200, twice the
												// woodcutter's.
												SentCitizen.WorkTimer = 200f;
							
												SentCitizen.ActionObj.RunningActions ();
												break;
										case 3:
												SentCitizen.WorkTimer = 200f;
							
												SentCitizen.ActionObj.RunningActions ();
												break;
										case 4:
												SentCitizen.WorkTimer = 200f;

												SentCitizen.ActionObj.RunningActions ();
												SentCitizen.ActionObj.Worker = false;

												SentCitizen.Dest = SentCitizen.GetClosest (SentCitizen.Work.Pos);
						
												SentCitizen.Pathing.Path = null;
												break;
										case 5:
												Arc.DataCommand.AddResource(2, 5);//number of stone

												Arc.UICommand.ResourceBar.SetText();

												SentCitizen.WorkTarget = 0;
												SentCitizen.WorkStage = 0;
												break;
								}
								break;
						case "Farm":
								switch(SentCitizen.WorkStage)
								{
										case 1:
												// Picks a random whole-unit point within the farm's
												// area. Example: Pos (10,4) and Size (3,3) give a
												// Dest between (10,4) and (13,7).
												SentCitizen.Dest = SentBuild.Pos + new Vector2 (Mathf.Round (Random.Range (0, SentBuild.Size.x)), Mathf.Round (Random.Range (0, SentBuild.Size.y)));
												SentCitizen.Pathing.Path = null;							
												break;
										case 2:
												SentCitizen.WorkTimer = 500f;
												break;
										case 3:
												Arc.DataCommand.AddResource(1, 5);//number of food

												Arc.UICommand.ResourceBar.SetText();

												SentCitizen.WorkTarget = 0;
												SentCitizen.WorkStage = 0;
												break;
								}
								break;
				}
		}
}
