/*
 * Generates the tile map and holds the grids that other systems query during play. NewMap tears
 * down the previous map through DestroyMap. It then builds heights from seeded Perlin noise,
 * chunked terrain meshes, atlas UVs chosen by height, and trees and rocks. Outside the main menu
 * it initialises the command systems and, unless a save is loading, places enemy lairs and the
 * keep; the fog and minimap start last because they read this map. Heights drives both the terrain
 * UVs and the starting values of the Tileset and Troopset grids, which the Check methods test and
 * the Update methods write when something is placed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapGen : MonoBehaviour
{
	public void DestroyMap()
	{
		// Guarded by MapParent, so the first NewMap skips teardown; the other systems are reset
		// before the chunks are destroyed.
		if (this.MapParent)
		{
			Arc.BuildCommand.Reset();
			Arc.EnemyBuildCommand.Reset();
			Arc.CitizenCommand.Reset();
			Arc.TroopCommand.Reset();
			Arc.EnemyCommand.Reset();
			Arc.FogMap.Reset();
			Arc.MiniMap.Reset();
			Arc.DataCommand.Reset();
			Arc.GameCommand.Reset();
			// Clearing the lists and counts lets CreateVegetation start counting from zero.
			this.Trees = null;
			this.TreeCount = 0;
			this.Rocks = null;
			this.RockCount = 0;
			// The chunks' own meshes and material copies are not freed with their objects.
			for (int i = 0; i < this.Terra.Length; i++)
			{
				UnityEngine.Object.Destroy(this.Terra[i].GetComponent<MeshFilter>().mesh);
				UnityEngine.Object.Destroy(this.Terra[i].GetComponent<MeshRenderer>().material);
			}
			// Destroying MapParent also destroys the terrain chunks and the vegetation parents
			// under them.
			UnityEngine.Object.Destroy(this.MapParent);
		}
	}

	public void NewMap()
	{
		this.DestroyMap();
		this.MapParent = new GameObject("MapParent");
		// The order matters: CreateMesh allocates Terra, which CreateUVs and CreateVegetation
		// index, and CreateUVs reads the Heights that CreateHeight fills.
		this.CreateHeight();
		this.CreateMesh();
		this.CreateUVs();
		this.CreateVegetation();
		if (Arc.GameCommand.CurrentState != GameState.MainMenu)
		{
			Arc.BuildCommand.Init();
			Arc.EnemyBuildCommand.Init();
			Arc.CitizenCommand.Init();
			Arc.TroopCommand.Init();
			Arc.EnemyCommand.Init();
			if (!Arc.DataCommand.Loading)
			{
				this.CreateEnemy();
				Arc.BuildCommand.Add("Keep", "Keep", new int[4]);
			}
		}
		for (int i = 0; i < this.Terra.Length; i++)
		{
			this.Terra[i].transform.parent = this.MapParent.transform;
		}
		if (Arc.GameCommand.CurrentState != GameState.MainMenu)
		{
			// FogMap.Init copies mapWidth, mapHeight and chunkSize from this object and builds its
			// chunks to match, so it runs after the map exists.
			Arc.FogMap.Init();
			Arc.MiniMap.Init();
		}
	}

	public void CreateHeight()
	{
		// Without a custom or scenario seed, the seed is the tick count's remainder below 100000,
		// because the integer division truncates: a tick count of 1234567 gives 1234567 - 1200000
		// = 34567.
		if (!this.customSeed && Arc.ScenarioStructure.ScenarioSeed == 0)
		{
			this.mapSeed = Environment.TickCount - (int)(Mathf.Round(Environment.TickCount / 100000) * 100000f);
		}
		else if (!this.customSeed)
		{
			this.mapSeed = Arc.ScenarioStructure.ScenarioSeed;
		}
		// The noise offset is drawn right after seeding, so the same seed gives the same offset
		// and therefore the same heights.
		UnityEngine.Random.seed = this.mapSeed;
		Vector2 Offset = new Vector2(UnityEngine.Random.Range(-99999, 99999), UnityEngine.Random.Range(-99999, 99999));
		this.Heights = new int[this.mapWidth, this.mapHeight];
		this.Tileset = new int[this.mapWidth, this.mapHeight];
		this.Troopset = new int[this.mapWidth, this.mapHeight];
		for (int i = 0; i < this.mapHeight; i++)
		{
			for (int j = 0; j < this.mapWidth; j++)
			{
				float Height = 0f;
				// Three octaves from fine to coarse. With noise between about 0 and 1 the sum
				// spans about 0 to 3.1, and LandCoverage - 0.25 = -0.5 shifts it down before it is
				// scaled by the highest terraCoords index.
				Height += Mathf.PerlinNoise((j + Offset.x) * this.Frequencies[0], (i + Offset.y) * this.Frequencies[0]) * this.Amplitudes[0];
				Height += Mathf.PerlinNoise((j + Offset.x) * this.Frequencies[1], (i + Offset.y) * this.Frequencies[1]) * this.Amplitudes[1];
				Height += Mathf.PerlinNoise((j + Offset.x) * this.Frequencies[2], (i + Offset.y) * this.Frequencies[2]) * this.Amplitudes[2];
				Height += this.LandCoverage - 0.25f;
				Height *= Arc.AtlasCommand.terraCoords.Length - 1;
				// Bands after scaling: below 1.1 becomes 0, and 1.1 to 1.8 keeps its value and
				// later rounds to 1 or 2. Above 1.8 up to 3.3 becomes 3. Above 3.3 becomes 4 less
				// up to 0.75 of noise, so 3.6 becomes 4 - 0.4 - 0.05 = 3.55, which rounds to 4.
				if (Height < this.Levels[0])
				{
					Height = 0f;
				}
				else if (Height > this.Levels[1] && Height <= this.Levels[2])
				{
					Height = 3f;
				}
				else if (Height > this.Levels[2])
				{
					Height = 4f;
					Height -= Mathf.PerlinNoise((j + Offset.x) * this.Frequencies[3], (i + Offset.y) * this.Frequencies[3]) * this.Amplitudes[3];
					Height -= Mathf.PerlinNoise((j + Offset.x) * this.Frequencies[0], (i + Offset.y) * this.Frequencies[0]) * this.Amplitudes[0];
				}
				// Clamping keeps the value a valid index into terraCoords for CreateUVs.
				this.Heights[j, i] = (int)Mathf.Round(Mathf.Clamp(Height, 0f, Arc.AtlasCommand.terraCoords.Length - 1));
				// Tiles at height 0 or 1 start blocked (1) in both grids, and all other tiles
				// start free (0).
				if (this.Heights[j, i] <= 1)
				{
					this.Tileset[j, i] = 1;
					this.Troopset[j, i] = 1;
				}
				else
				{
					this.Tileset[j, i] = 0;
					this.Troopset[j, i] = 0;
				}
			}
		}
	}

	public void CreateMesh()
	{
		// Same layout as the fog chunks: row-major, one quad per tile with four vertices and two
		// triangles, so a chunk of 64 by 64 tiles holds 16384 vertices.
		this.Terra = new GameObject[this.mapWidth / this.chunkSize * (this.mapHeight / this.chunkSize)];
		for (int i = 0; i < this.mapHeight / this.chunkSize; i++)
		{
			for (int j = 0; j < this.mapWidth / this.chunkSize; j++)
			{
				int StartX = j * this.chunkSize;
				int StartY = i * this.chunkSize;
				GameObject Chunk = new GameObject("Terra" + (j + 1 + i * (this.mapWidth / this.chunkSize)).ToString());
				Chunk.AddComponent<MeshFilter>();
				Mesh mesh = Chunk.GetComponent<MeshFilter>().mesh;
				MeshRenderer meshRenderer = Chunk.AddComponent<MeshRenderer>();
				meshRenderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
				meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
				meshRenderer.receiveShadows = false;
				meshRenderer.useLightProbes = false;
				// The per-chunk material copies are destroyed in DestroyMap.
				meshRenderer.material = UnityEngine.Object.Instantiate(Resources.Load<Material>("Materials/MapMat"));
				meshRenderer.material.SetTexture("_MainTex", Arc.AtlasCommand.TerraAtlas());
				Vector3[] Vertices = new Vector3[4 * this.chunkSize * this.chunkSize];
				int[] Triangles = new int[6 * this.chunkSize * this.chunkSize];
				int Vertex = 0;
				int Triangle = 0;
				for (int k = StartY; k < StartY + this.chunkSize; k++)
				{
					for (int l = StartX; l < StartX + this.chunkSize; l++)
					{
						Vertices[Vertex] = new Vector3(l, k, 0f);
						Vertices[Vertex + 1] = new Vector3(l + 1, k, 0f);
						Vertices[Vertex + 2] = new Vector3(l, k + 1, 0f);
						Vertices[Vertex + 3] = new Vector3(l + 1, k + 1, 0f);
						Triangles[Triangle] = Vertex;
						Triangles[Triangle + 1] = 2 + Vertex;
						Triangles[Triangle + 2] = 1 + Vertex;
						Triangles[Triangle + 3] = 2 + Vertex;
						Triangles[Triangle + 4] = 3 + Vertex;
						Triangles[Triangle + 5] = 1 + Vertex;
						Vertex += 4;
						Triangle += 6;
					}
				}
				mesh.vertices = Vertices;
				mesh.triangles = Triangles;
				mesh.RecalculateBounds();
				this.Terra[j + i * (this.mapWidth / this.chunkSize)] = Chunk;
			}
		}
	}

	public void CreateUVs()
	{
		for (int i = 0; i < this.mapHeight / this.chunkSize; i++)
		{
			for (int j = 0; j < this.mapWidth / this.chunkSize; j++)
			{
				int StartX = j * this.chunkSize;
				int StartY = i * this.chunkSize;
				Mesh mesh = this.Terra[j + i * (this.mapWidth / this.chunkSize)].GetComponent<MeshFilter>().mesh;
				Vector2[] UVs = new Vector2[4 * this.chunkSize * this.chunkSize];
				int Vertex = 0;
				for (int k = StartY; k < StartY + this.chunkSize; k++)
				{
					for (int l = StartX; l < StartX + this.chunkSize; l++)
					{
						// The tile's height picks its atlas rectangle, and the corners are inset
						// by uvPixelSize in the same vertex order as CreateMesh.
						Vector4 Coords = Arc.AtlasCommand.terraCoords[this.Heights[l, k]];
						UVs[Vertex] = new Vector2(Coords.x + Arc.AtlasCommand.uvPixelSize, Coords.y + Arc.AtlasCommand.uvPixelSize);
						UVs[Vertex + 1] = new Vector2(Coords.z - Arc.AtlasCommand.uvPixelSize, Coords.y + Arc.AtlasCommand.uvPixelSize);
						UVs[Vertex + 2] = new Vector2(Coords.x + Arc.AtlasCommand.uvPixelSize, Coords.w - Arc.AtlasCommand.uvPixelSize);
						UVs[Vertex + 3] = new Vector2(Coords.z - Arc.AtlasCommand.uvPixelSize, Coords.w - Arc.AtlasCommand.uvPixelSize);
						Vertex += 4;
					}
				}
				mesh.uv = UVs;
			}
		}
	}

	public void CreateVegetation()
	{
		this.Trees = new FKObj[this.MaxTrees];
		this.Rocks = new FKObj[this.MaxRocks];
		// Pass 0 places trees and pass 1 places rocks, so each chunk gets a TreeParent child and
		// then a RockParent child, both on layer 9.
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < this.mapHeight / this.chunkSize; j++)
			{
				for (int k = 0; k < this.mapWidth / this.chunkSize; k++)
				{
					int StartX = k * this.chunkSize;
					int StartY = j * this.chunkSize;
					GameObject Chunk = this.Terra[k + j * (this.mapWidth / this.chunkSize)];
					GameObject VegetationParent = new GameObject();
					VegetationParent.transform.parent = Chunk.transform;
					VegetationParent.layer = 9;
					if (i == 0)
					{
						VegetationParent.name = "TreeParent";
					}
					else
					{
						VegetationParent.name = "RockParent";
					}
					for (int l = StartY; l < StartY + this.chunkSize; l++)
					{
						for (int m = StartX; m < StartX + this.chunkSize; m++)
						{
							// Trees need a free height-3 tile and a 1-in-20 roll. The roll is
							// drawn only when the tests before it pass, and the count test keeps
							// placements within the array.
							if (this.TreeCount < this.MaxTrees && i == 0 && this.Heights[m, l] == 3 && this.Tileset[m, l] == 0 && UnityEngine.Random.Range(0, 20) == 0)
							{
								FKObj Tree = new FKObj("Tree");
								Tree.SetInitPos(m, l);
								Tree.SetParent(VegetationParent.transform);
								this.Trees[this.TreeCount++] = Tree;
							}
							// Rocks need a 1-in-50 roll, a row of at least 1, and no Tileset value
							// 2 in the one or two rows below, so row 0 never gets a rock.
							if (this.RockCount < this.MaxRocks && i == 1 && this.Heights[m, l] == 3 && this.Tileset[m, l] == 0 && UnityEngine.Random.Range(0, 50) == 0 && l >= 1 && this.Tileset[m, l - 1] != 2 && (l < 2 || (l >= 2 && this.Tileset[m, l - 2] != 2)))
							{
								FKObj Rock = new FKObj("Rock");
								Rock.SetInitPos(m, l);
								Rock.SetParent(VegetationParent.transform);
								this.Rocks[this.RockCount++] = Rock;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Lair placement on height-4 free tiles. The odds start at 1 in 20000 and grow by one step
	/// with each failed tile, then reset after a placement. It recurses until at least twice the
	/// difficulty exist, and stops after a pass that places none, as on a map with too few free
	/// height-4 tiles or a full building list.
	/// </summary>
	public void CreateEnemy()
	{
		if (Arc.ScenarioStructure.SpawnEnemy)
		{
			int placedBefore = Arc.EnemyBuildCommand.BuildCount;
			int Odds = 20000;
			for (int i = 0; i < this.mapHeight / this.chunkSize; i++)
			{
				for (int j = 0; j < this.mapWidth / this.chunkSize; j++)
				{
					int StartX = j * this.chunkSize;
					int StartY = i * this.chunkSize;
					for (int k = StartY; k < StartY + this.chunkSize; k++)
					{
						for (int l = StartX; l < StartX + this.chunkSize; l++)
						{
							if (this.Heights[l, k] == 4)
							{
								// Range(0, Odds) returns 0 with a chance of 1 in Odds. After 19999
								// misses Odds is 1, and the next height-4 tile always hits.
								if (UnityEngine.Random.Range(0, Odds) == 0)
								{
									// A hit on a blocked tile, or with the list full, neither
									// places a lair nor changes Odds.
									if (this.Tileset[l, k] == 0 && Arc.EnemyBuildCommand.BuildCount < Arc.EnemyBuildCommand.MaxBuildings)
									{
										Arc.EnemyBuildCommand.Add(new Vector2(l, k), "Crypt", "Enemy");
										Odds = 20000;
									}
								}
								else
								{
									Odds--;
								}
							}
						}
					}
				}
			}
			// Each recursive pass rescans the whole map from the first chunk with Odds back at
			// 20000; with Difficulty 3 it continues until six lairs exist.
			if (Arc.EnemyBuildCommand.BuildCount < Arc.GameCommand.Difficulty * 2 && Arc.EnemyBuildCommand.BuildCount > placedBefore)
			{
				this.CreateEnemy();
			}
		}
	}

	public bool ValidPos(Vector2 SentPos)
	{
		bool result = true;
		// Bounds are half-open, so (256, 0) fails on a 256-wide map while a fractional position
		// such as (255.5, 0) passes.
		if (SentPos.x < 0f || SentPos.x >= this.mapWidth)
		{
			result = false;
		}
		if (SentPos.y < 0f || SentPos.y >= this.mapHeight)
		{
			result = false;
		}
		return result;
	}

	public bool CheckPath(int SetType, int xPos, int yPos)
	{
		// Tileset values 0, 13 and 17 count as passable, except that SetType 5 also rejects 17.
		// xPos and yPos must already be on the map, as they index Tileset directly.
		if ((this.Tileset[xPos, yPos] != 0 && this.Tileset[xPos, yPos] != 13 && this.Tileset[xPos, yPos] != 17) || (SetType == 5 && this.Tileset[xPos, yPos] == 17))
		{
			return false;
		}
		return true;
	}

	public bool CheckTileset(Vector2 SentPos, Vector2 SentSize, int SetType)
	{
		// Covers columns from the truncated x up to x + width, exclusive: Pos (3,4) with Size
		// (2,3) tests x 3 to 4 and y 4 to 6.
		for (int i = (int)SentPos.y; i < SentPos.y + SentSize.y; i++)
		{
			for (int j = (int)SentPos.x; j < SentPos.x + SentSize.x; j++)
			{
				if (this.ValidPos(new Vector2(j, i)))
				{
					// A tile passes if it is free (0), or if it holds 6 and SetType is 15 or 16;
					// any tile off the map fails the whole area.
					if (this.Tileset[j, i] != 0 && (this.Tileset[j, i] != 6 || (SetType != 15 && SetType != 16)))
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
		}
		return true;
	}

	public void UpdateTileset(Vector2 SentPos, Vector2 SentSize, int SetType)
	{
		// Indexes the same area that CheckTileset tests, directly, so it expects an area that has
		// already passed that check.
		for (int i = (int)SentPos.y; i < SentPos.y + SentSize.y; i++)
		{
			for (int j = (int)SentPos.x; j < SentPos.x + SentSize.x; j++)
			{
				if (SetType == 15 || SetType == 16)
				{
					// Types 15 and 16 may be placed over 6. A StoneWall whose Pos is this tile is
					// removed, and for type 16 only in the area's second row.
					if (this.Tileset[j, i] == 6)
					{
						for (int k = 0; k < Arc.BuildCommand.BuildCount; k++)
						{
							if (new Vector2(j, i) == Arc.BuildCommand.Buildings[k].Pos && Arc.BuildCommand.Buildings[k].FKType == "StoneWall" && (SetType == 15 || (SetType == 16 && i >= SentPos.y + 1f && i < SentPos.y + 2f)))
							{
								Arc.BuildCommand.Remove(Arc.BuildCommand.Buildings[k].BuildIndex);
							}
						}
					}
				}
				// Type 15 writes 17 in column SentPos.x + 2 and type 16 writes 17 in row SentPos.y
				// + 1, and CheckPath treats 17 as passable; type 15 at (10,5) gives 17 in column
				// 12.
				if (SetType != 15 || j != SentPos.x + 2f)
				{
					if (SetType != 16 || i != SentPos.y + 1f)
					{
						this.Tileset[j, i] = SetType;
						continue;
					}
				}
				this.Tileset[j, i] = 17;
			}
		}
		// Troopset is then updated over the same area.
		this.UpdateTroopset(SentPos, SentSize, SetType);
	}

	public bool CheckTroopset(Vector2 SentPos, Vector2 SentSize, int SetType)
	{
		for (int i = (int)SentPos.y; i < SentPos.y + SentSize.y; i++)
		{
			for (int j = (int)SentPos.x; j < SentPos.x + SentSize.x; j++)
			{
				if (this.ValidPos(new Vector2(j, i)))
				{
					// Only tiles at 0 pass, and any tile off the map fails the whole area.
					if (this.Troopset[j, i] != 0)
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
		}
		return true;
	}

	public void UpdateTroopset(Vector2 SentPos, Vector2 SentSize, int SetType)
	{
		for (int i = (int)SentPos.y; i < SentPos.y + SentSize.y; i++)
		{
			for (int j = (int)SentPos.x; j < SentPos.x + SentSize.x; j++)
			{
				// Only tiles holding 0, 8 or 9 are overwritten, and SetType 13 leaves Troopset
				// unchanged.
				if (this.Troopset[j, i] == 0 || this.Troopset[j, i] == 8 || this.Troopset[j, i] == 9)
				{
					if (SetType != 13)
					{
						int OldType = this.Troopset[j, i];
						this.Troopset[j, i] = SetType;
						// When a tile that held 8 takes a value other than 0, 8 or 9, SetDest is
						// called with that tile for each troop standing on it or heading to it;
						// the next branch does the same for enemies on a tile that held 9.
						if (SetType != 0 && SetType != 8 && SetType != 9 && OldType == 8)
						{
							for (int k = 0; k < Arc.TroopCommand.CurrentArmy; k++)
							{
								if (Arc.TroopCommand.Troops[k].Pos == new Vector2(j, i) || Arc.TroopCommand.Troops[k].Dest == new Vector2(j, i))
								{
									Arc.TroopCommand.Troops[k].SetDest(new Vector2(j, i));
								}
							}
						}
						else if (SetType != 0 && SetType != 8 && SetType != 9 && OldType == 9)
						{
							for (int l = 0; l < Arc.EnemyCommand.CurrentArmy; l++)
							{
								if (Arc.EnemyCommand.Enemies[l].Pos == new Vector2(j, i) || Arc.EnemyCommand.Enemies[l].Dest == new Vector2(j, i))
								{
									Arc.EnemyCommand.Enemies[l].SetDest(new Vector2(j, i));
								}
							}
						}
					}
				}
			}
		}
	}

	public int mapWidth = 256;

	public int mapHeight = 256;

	public int chunkSize = 64;

	public int mapSeed;

	/// <summary>
	/// When set, CreateHeight keeps mapSeed as it is.
	/// </summary>
	public bool customSeed;

	private GameObject[] Terra;

	/// <summary>
	/// Height index per tile, [x, y], from 0 up to the last terraCoords index.
	/// </summary>
	public int[,] Heights;

	/// <summary>
	/// Placement grid: 1 marks tiles blocked at generation and 0 free ones; UpdateTileset writes
	/// the placed types and 17.
	/// </summary>
	public int[,] Tileset;

	public int[,] Troopset;

	public FKObj[] Trees;

	public int TreeCount;

	public FKObj[] Rocks;

	public int RockCount;

	private GameObject MapParent;

	private int MaxTrees = 10000;

	private int MaxRocks = 10000;

	/// <summary>
	/// Scales for the three summed octaves and, at index 3, for the noise subtracted in the highest
	/// band; Amplitudes pairs with it by index.
	/// </summary>
	private float[] Frequencies = new float[]
	{
		1.5f,
		0.1f,
		0.01f,
		0.05f
	};

	private float[] Amplitudes = new float[]
	{
		0.1f,
		0.5f,
		2.5f,
		0.65f
	};

	/// <summary>
	/// Thresholds that CreateHeight compares against the scaled height.
	/// </summary>
	private float[] Levels = new float[]
	{
		1.1f,
		1.8f,
		3.3f
	};

	/// <summary>
	/// Combined with -0.25 in CreateHeight, this shifts every height by -0.5 before scaling.
	/// </summary>
	private float LandCoverage = -0.25f;
}
