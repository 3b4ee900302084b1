/*
 * Holds up to 500 enemy buildings in an array filled from slot 0, with BuildIndex matching the
 * slot. Add fills the next slot and initialises the building at a position. Remove destroys one
 * entry, shifts later entries down, reindexes them and nulls the old last slot. Init must allocate
 * the array first.
 */
using UnityEngine;

public class EnemyBuildCommand : MonoBehaviour
{
		public GameObject BuildingParent;

		public FKEnemyBuild[] Buildings;
		public int BuildCount;
		public int MaxBuildings = 500;

		public void Init()
		{
				BuildCount = 0;

				BuildingParent = new GameObject("EnemyBuildingParent");
				
				Buildings = new FKEnemyBuild[MaxBuildings];
		}
		
		public void Reset()
		{
				if (BuildingParent) {
						Destroy (BuildingParent);
						Buildings = null;
						BuildCount = 0;
				}
				
		}
		
		public void Add(Vector2 SentPos, string SentType, string SentCategory)
		{
				BuildCount++;
				Buildings[BuildCount-1] = new FKEnemyBuild(SentType, SentCategory, BuildCount-1);
				Buildings[BuildCount-1].Init(SentPos);
		}
		
		public void Remove(int SentCount)
		{
				if (Buildings[SentCount].Placed)
				{
						Buildings[SentCount].Remove();
				}
				
				Destroy (Buildings [SentCount].GameObj);
				Buildings [SentCount] = null;
				
				int i = SentCount;
				
				for (; i < BuildCount-1; i++) {
						Buildings [i] = Buildings [i + 1];			
						
						Buildings [i].BuildIndex = i;
				}
				Buildings [i] = null;
				
				BuildCount--;
		}
}
