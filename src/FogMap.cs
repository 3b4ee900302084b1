/*
 * Keeps a per-tile visibility grid for the generated map and draws it as chunked quad meshes whose
 * UVs pick one of two halves of a fog texture. Init sizes the grid from Arc.MapGen, builds the
 * chunks, then starts two loops. The GetFog coroutine marks every tile near a placed building,
 * troop or citizen each frame. UpdateFog runs every 0.2 seconds to age those marks and rewrite the
 * UVs of chunks that changed. A tile steps from 3 (seen) to 1 (drawn clear), from 1 to 2 (pending)
 * and from 2 to 0 (drawn fogged). Init must follow map generation, and Reset must come before the
 * next Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FogMap : MonoBehaviour
{
	public void Init()
	{
		this.FogTexture = Resources.Load<Texture2D>("Materials/Textures/UI/Fog");
		// Every tile starts at 2, so the first UpdateFog finds pending tiles in each chunk,
		// rebuilds every chunk and turns them to 0, which gives the meshes their first UVs.
		this.Visibility = new int[Arc.MapGen.mapWidth, Arc.MapGen.mapHeight];
		for (int i = 0; i < Arc.MapGen.mapHeight; i++)
		{
			for (int j = 0; j < Arc.MapGen.mapWidth; j++)
			{
				this.Visibility[j, i] = 2;
			}
		}
		// These copies must be set before CreateMesh, which sizes the chunk arrays from them; 256
		// by 256 tiles with chunkSize 64 gives 4 by 4 = 16 chunks.
		this.mapWidth = Arc.MapGen.mapWidth;
		this.mapHeight = Arc.MapGen.mapHeight;
		this.chunkSize = Arc.MapGen.chunkSize;
		this.CreateMesh();
		this.FogParent = new GameObject("FogParent");
		for (int i = 0; i < this.FogChunks.Length; i++)
		{
			this.FogChunks[i].transform.parent = this.FogParent.transform;
		}
		// The first refresh runs at once and then every 0.2 seconds; a clear tile that has not
		// been marked again since the last refresh turns to fog at the next one.
		base.InvokeRepeating("UpdateFog", 0f, 0.2f);
		base.StartCoroutine("GetFog");
	}

	/// <summary>
	/// Stops the repeating refresh and the GetFog coroutine, which the next Init starts again, and
	/// destroys the chunks with their own meshes and material copies.
	/// </summary>
	public void Reset()
	{
		base.CancelInvoke();
		base.StopAllCoroutines();
		if (this.FogParent)
		{
			for (int i = 0; i < this.FogChunks.Length; i++)
			{
				UnityEngine.Object.Destroy(this.FogMeshes[i]);
				UnityEngine.Object.Destroy(this.FogChunks[i].GetComponent<MeshRenderer>().material);
			}
		}
		// Destroying FogParent also destroys the chunk objects parented to it in Init.
		UnityEngine.Object.Destroy(this.FogParent);
	}

	public IEnumerator GetFog()
	{
		while (true)
		{
			// UpdateVisibility does all its work when called and returns null, so each loop yields
			// null and the marking repeats once per frame until StopAllCoroutines.
			yield return this.UpdateVisibility();
		}
	}

	public IEnumerator UpdateVisibility()
	{
		// Only sets tiles to 3 and never clears them; aging is left to UpdateFog.
		if (this.FogParent)
		{
			for (int i = 0; i < Arc.BuildCommand.BuildCount; i++)
			{
				if (Arc.BuildCommand.Buildings[i].Placed)
				{
					// Centre is the middle of the footprint: Pos (10,10) with Size (2,2) gives
					// (11,11), and with BuildingRange 20 the rows run from -9 to 31, where
					// ValidPos drops the rows off the map.
					Vector2 Centre = new Vector2(Arc.BuildCommand.Buildings[i].Pos.x + Arc.BuildCommand.Buildings[i].Size.x / 2f, Arc.BuildCommand.Buildings[i].Pos.y + Arc.BuildCommand.Buildings[i].Size.y / 2f);
					for (int j = (int)(Centre.y - this.BuildingRange); j < Centre.y + this.BuildingRange + 1f; j++)
					{
						for (int k = (int)(Centre.x - this.BuildingRange); k < Centre.x + this.BuildingRange + 1f; k++)
						{
							// The distance must be strictly below the range, so a tile exactly 20
							// away stays unmarked.
							if (new Vector2(k - Centre.x, j - Centre.y).magnitude < this.BuildingRange && Arc.MapGen.ValidPos(new Vector2(k, j)))
							{
								this.Visibility[k, j] = 3;
							}
						}
					}
				}
			}
			for (int i = 0; i < Arc.TroopCommand.CurrentArmy; i++)
			{
				if (Arc.TroopCommand.Troops[i].FKType == "Archer")
				{
					// Archers see three times as far, 30 tiles with UnitRange 10; the shared field
					// is divided back after this troop's loop, so the two steps must stay paired.
					this.UnitRange *= 3;
				}
				for (int j = (int)(Arc.TroopCommand.Troops[i].Pos.y - this.UnitRange); j < Arc.TroopCommand.Troops[i].Pos.y + this.UnitRange + 1f; j++)
				{
					for (int k = (int)(Arc.TroopCommand.Troops[i].Pos.x - this.UnitRange); k < Arc.TroopCommand.Troops[i].Pos.x + this.UnitRange + 1f; k++)
					{
						if (new Vector2(k - Arc.TroopCommand.Troops[i].Pos.x, j - Arc.TroopCommand.Troops[i].Pos.y).magnitude < this.UnitRange && Arc.MapGen.ValidPos(new Vector2(k, j)))
						{
							this.Visibility[k, j] = 3;
						}
					}
				}
				if (Arc.TroopCommand.Troops[i].FKType == "Archer")
				{
					this.UnitRange /= 3;
				}
			}
			for (int i = 0; i < Arc.CitizenCommand.CurrentPopulation; i++)
			{
				for (int j = (int)(Arc.CitizenCommand.Citizens[i].Pos.y - this.UnitRange); j < Arc.CitizenCommand.Citizens[i].Pos.y + this.UnitRange + 1f; j++)
				{
					for (int k = (int)(Arc.CitizenCommand.Citizens[i].Pos.x - this.UnitRange); k < Arc.CitizenCommand.Citizens[i].Pos.x + this.UnitRange + 1f; k++)
					{
						if (new Vector2(k - Arc.CitizenCommand.Citizens[i].Pos.x, j - Arc.CitizenCommand.Citizens[i].Pos.y).magnitude < this.UnitRange && Arc.MapGen.ValidPos(new Vector2(k, j)))
						{
							this.Visibility[k, j] = 3;
						}
					}
				}
			}
		}
		return null;
	}

	public void UpdateFog()
	{
		for (int i = 0; i < this.mapHeight / this.chunkSize; i++)
		{
			for (int j = 0; j < this.mapWidth / this.chunkSize; j++)
			{
				int StartX = j * this.chunkSize;
				int StartY = i * this.chunkSize;
				bool Rebuilt = false;
				// Pass 0 demotes drawn-clear tiles (1) to pending (2) across the whole chunk, and
				// pass 1 then rebuilds it if any tile is 2 or 3, so a chunk whose tiles are all 0
				// keeps its mesh untouched.
				for (int Pass = 0; Pass < 2; Pass++)
				{
					for (int y = StartY; y < StartY + this.chunkSize; y++)
					{
						// Once a chunk is rebuilt, Rebuilt stops both passes for that chunk. Pass 0
						// has always finished by then because Rebuilt is only set in pass 1.
						if (Rebuilt)
						{
							break;
						}
						for (int x = StartX; x < StartX + this.chunkSize; x++)
						{
							if (Rebuilt)
							{
								break;
							}
							if (Pass == 0 && this.Visibility[x, y] != 3 && this.Visibility[x, y] == 1)
							{
								this.Visibility[x, y] = 2;
							}
							if (Pass == 1 && (this.Visibility[x, y] == 2 || this.Visibility[x, y] == 3))
							{
								Rebuilt = true;
								// UpdateFogChunk rewrites the whole chunk, so one rebuild per
								// chunk per refresh is enough.
								this.UpdateFogChunk(j, i);
							}
						}
					}
				}
			}
		}
	}

	public void UpdateFogChunk(int ChunkX, int ChunkY)
	{
		int StartX = ChunkX * this.chunkSize;
		int StartY = ChunkY * this.chunkSize;
		// Four UVs per tile, in the same tile and corner order as the vertices built by
		// CreateMesh.
		Vector2[] UVs = new Vector2[4 * this.chunkSize * this.chunkSize];
		int Vertex = 0;
		for (int i = StartY; i < StartY + this.chunkSize; i++)
		{
			for (int j = StartX; j < StartX + this.chunkSize; j++)
			{
				// Pending tiles become fogged (0) and seen tiles become drawn clear (1), so after
				// this the chunk holds only 0 and 1.
				if (this.Visibility[j, i] == 2)
				{
					this.Visibility[j, i] = 0;
				}
				else if (this.Visibility[j, i] == 3)
				{
					this.Visibility[j, i] = 1;
				}
				// States 1 and 3 take FogUVs[1] and the others FogUVs[0]; after the conversion
				// above only 1 reaches index 1.
				Vector4 Coords = this.FogUVs[(this.Visibility[j, i] == 3 || this.Visibility[j, i] == 1) ? 1 : 0];
				// Each corner is pulled inward by uvPixelSize so sampling stays inside the chosen
				// rectangle; vertex 0 takes (x,y), 1 takes (z,y), 2 takes (x,w) and 3 takes (z,w).
				UVs[Vertex] = new Vector2(Coords.x + Arc.AtlasCommand.uvPixelSize, Coords.y + Arc.AtlasCommand.uvPixelSize);
				UVs[Vertex + 1] = new Vector2(Coords.z - Arc.AtlasCommand.uvPixelSize, Coords.y + Arc.AtlasCommand.uvPixelSize);
				UVs[Vertex + 2] = new Vector2(Coords.x + Arc.AtlasCommand.uvPixelSize, Coords.w - Arc.AtlasCommand.uvPixelSize);
				UVs[Vertex + 3] = new Vector2(Coords.z - Arc.AtlasCommand.uvPixelSize, Coords.w - Arc.AtlasCommand.uvPixelSize);
				Vertex += 4;
			}
		}
		// Chunk index is row-major: ChunkX + ChunkY * chunks per row, matching CreateMesh.
		this.FogMeshes[ChunkX + ChunkY * (this.mapWidth / this.chunkSize)].uv = UVs;
	}

	public void CreateMesh()
	{
		// One slot per whole chunk; integer division leaves any tiles past the last whole chunk
		// without a quad.
		this.FogChunks = new GameObject[this.mapWidth / this.chunkSize * (this.mapHeight / this.chunkSize)];
		this.FogMeshes = new Mesh[this.mapWidth / this.chunkSize * (this.mapHeight / this.chunkSize)];
		for (int i = 0; i < this.mapHeight / this.chunkSize; i++)
		{
			for (int j = 0; j < this.mapWidth / this.chunkSize; j++)
			{
				int StartX = j * this.chunkSize;
				int StartY = i * this.chunkSize;
				// Names are 1-based: chunk (2,1) on a row of 4 chunks is index 6 and is named
				// FogChunk7.
				GameObject Chunk = new GameObject("FogChunk" + (j + 1 + i * (this.mapWidth / this.chunkSize)).ToString());
				Chunk.AddComponent<MeshFilter>();
				this.FogMeshes[j + i * (this.mapWidth / this.chunkSize)] = Chunk.GetComponent<MeshFilter>().mesh;
				MeshRenderer meshRenderer = Chunk.AddComponent<MeshRenderer>();
				meshRenderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
				meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
				meshRenderer.receiveShadows = false;
				meshRenderer.useLightProbes = false;
				// Each chunk gets its own material copy, which Reset destroys.
				meshRenderer.material = UnityEngine.Object.Instantiate(Resources.Load<Material>("Materials/FogMat"));
				meshRenderer.material.SetTexture("_MainTex", this.FogTexture);
				Vector3[] Vertices = new Vector3[4 * this.chunkSize * this.chunkSize];
				int[] Triangles = new int[6 * this.chunkSize * this.chunkSize];
				int Vertex = 0;
				int Triangle = 0;
				for (int k = StartY; k < StartY + this.chunkSize; k++)
				{
					for (int l = StartX; l < StartX + this.chunkSize; l++)
					{
						// Quad corners in tile units: 0 is bottom-left, 1 bottom-right, 2 top-left
						// and 3 top-right, all at z 0.
						Vertices[Vertex] = new Vector3(l, k, 0f);
						Vertices[Vertex + 1] = new Vector3(l + 1, k, 0f);
						Vertices[Vertex + 2] = new Vector3(l, k + 1, 0f);
						Vertices[Vertex + 3] = new Vector3(l + 1, k + 1, 0f);
						// Triangles (0,2,1) and (2,3,1) are clockwise when seen from negative z,
						// the side Unity treats as the front.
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
				this.FogMeshes[j + i * (this.mapWidth / this.chunkSize)].vertices = Vertices;
				this.FogMeshes[j + i * (this.mapWidth / this.chunkSize)].triangles = Triangles;
				this.FogMeshes[j + i * (this.mapWidth / this.chunkSize)].RecalculateBounds();
				this.FogChunks[j + i * (this.mapWidth / this.chunkSize)] = Chunk;
			}
		}
	}

	/// <summary>
	/// Per-tile state indexed [x, y]: 0 drawn fogged, 1 drawn clear, 2 pending fog, 3 seen since
	/// the last refresh.
	/// </summary>
	public int[,] Visibility;

	private int mapWidth;

	private int mapHeight;

	private int chunkSize;

	private GameObject FogParent;

	private GameObject[] FogChunks;

	private Mesh[] FogMeshes;

	private Texture FogTexture;

	private int BuildingRange = 20;

	/// <summary>
	/// Sight radius for troops and citizens; archers triple it only while their own tiles are
	/// marked.
	/// </summary>
	private int UnitRange = 10;

	/// <summary>
	/// UV rectangles given as (minU, minV, maxU, maxV): index 0 is the left half of the texture,
	/// used for fogged tiles, and index 1 is the right half, used for clear ones.
	/// </summary>
	private Vector4[] FogUVs = new Vector4[]
	{
		new Vector4(0f, 0f, 0.5f, 1f),
		new Vector4(0.5f, 0f, 1f, 1f)
	};
}
