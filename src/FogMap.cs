using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Fog-of-war overlay built as one mesh per map chunk. Visibility codes per tile: 3 seen this pass,
/// 1 visible and drawn, 2 stale and awaiting redraw as fog, 0 fog drawn.
/// </summary>
public class FogMap : MonoBehaviour
{
	public void Init()
	{
		this.FogTexture = Resources.Load<Texture2D>("Materials/Textures/UI/Fog");
		// Every tile starts at 2 so the first UpdateFog pass redraws every chunk as fog.
		this.Visibility = new int[Arc.MapGen.mapWidth, Arc.MapGen.mapHeight];
		for (int i = 0; i < Arc.MapGen.mapHeight; i++)
		{
			for (int j = 0; j < Arc.MapGen.mapWidth; j++)
			{
				this.Visibility[j, i] = 2;
			}
		}
		this.mapWidth = Arc.MapGen.mapWidth;
		this.mapHeight = Arc.MapGen.mapHeight;
		this.chunkSize = Arc.MapGen.chunkSize;
		this.CreateMesh();
		this.FogParent = new GameObject("FogParent");
		for (int i = 0; i < this.FogChunks.Length; i++)
		{
			this.FogChunks[i].transform.parent = this.FogParent.transform;
		}
		// Refresh runs every 0.2 seconds, while GetFog marks tiles visible once per frame.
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
		UnityEngine.Object.Destroy(this.FogParent);
	}

	public IEnumerator GetFog()
	{
		while (true)
		{
			// Yielding the returned value (always null) makes this loop run once per frame.
			yield return this.UpdateVisibility();
		}
	}

	/// <summary>
	/// Not a real iterator: the work runs at once when called, and the returned null just tells
	/// GetFog to wait a frame.
	/// </summary>
	public IEnumerator UpdateVisibility()
	{
		if (this.FogParent)
		{
			for (int i = 0; i < Arc.BuildCommand.BuildCount; i++)
			{
				if (Arc.BuildCommand.Buildings[i].Placed)
				{
					// Sight is centred on the building's middle, e.g. Pos (10,10) with Size (3,2)
					// gives centre (11.5, 11).
					Vector2 vector = new Vector2(Arc.BuildCommand.Buildings[i].Pos.x + Arc.BuildCommand.Buildings[i].Size.x / 2f, Arc.BuildCommand.Buildings[i].Pos.y + Arc.BuildCommand.Buildings[i].Size.y / 2f);
					// The square loop bounds are filtered to a circle below; ValidPos keeps
					// out-of-map tiles from indexing Visibility.
					for (int j = (int)(vector.y - (float)this.BuildingRange); j < vector.y + (float)this.BuildingRange + 1f; j++)
					{
						for (int k = (int)(vector.x - (float)this.BuildingRange); k < vector.x + (float)this.BuildingRange + 1f; k++)
						{
							if (new Vector2((float)k - vector.x, (float)j - vector.y).magnitude < (float)this.BuildingRange && Arc.MapGen.ValidPos(new Vector2((float)k, (float)j)))
							{
								this.Visibility[k, j] = 3;
							}
						}
					}
				}
			}
			for (int l = 0; l < Arc.TroopCommand.CurrentArmy; l++)
			{
				// Archers see three times as far. UnitRange is changed in place and must be
				// divided back below, so any early exit between the two steps would leave it
				// enlarged.
				if (Arc.TroopCommand.Troops[l].FKType == "Archer")
				{
					this.UnitRange *= 3;
				}
				for (int m = (int)(Arc.TroopCommand.Troops[l].Pos.y - (float)this.UnitRange); m < Arc.TroopCommand.Troops[l].Pos.y + (float)this.UnitRange + 1f; m++)
				{
					for (int n = (int)(Arc.TroopCommand.Troops[l].Pos.x - (float)this.UnitRange); n < Arc.TroopCommand.Troops[l].Pos.x + (float)this.UnitRange + 1f; n++)
					{
						if (new Vector2((float)n - Arc.TroopCommand.Troops[l].Pos.x, (float)m - Arc.TroopCommand.Troops[l].Pos.y).magnitude < (float)this.UnitRange && Arc.MapGen.ValidPos(new Vector2((float)n, (float)m)))
						{
							this.Visibility[n, m] = 3;
						}
					}
				}
				if (Arc.TroopCommand.Troops[l].FKType == "Archer")
				{
					this.UnitRange /= 3;
				}
			}
			// Citizens use the same UnitRange as ordinary troops.
			for (int i = 0; i < Arc.CitizenCommand.CurrentPopulation; i++)
			{
				for (int j = (int)(Arc.CitizenCommand.Citizens[i].Pos.y - (float)this.UnitRange); j < Arc.CitizenCommand.Citizens[i].Pos.y + (float)this.UnitRange + 1f; j++)
				{
					for (int k = (int)(Arc.CitizenCommand.Citizens[i].Pos.x - (float)this.UnitRange); k < Arc.CitizenCommand.Citizens[i].Pos.x + (float)this.UnitRange + 1f; k++)
					{
						if (new Vector2((float)k - Arc.CitizenCommand.Citizens[i].Pos.x, (float)j - Arc.CitizenCommand.Citizens[i].Pos.y).magnitude < (float)this.UnitRange && Arc.MapGen.ValidPos(new Vector2((float)k, (float)j)))
						{
							this.Visibility[k, j] = 3;
						}
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Pass 0 turns tiles that were visible (1) and not seen again (3) into 2, so they fade back to
	/// fog. Pass 1 rebuilds a chunk only if it holds any 2 or 3, so unchanged chunks cost no mesh
	/// upload.
	/// </summary>
	public void UpdateFog()
	{
		for (int i = 0; i < this.mapHeight / this.chunkSize; i++)
		{
			for (int j = 0; j < this.mapWidth / this.chunkSize; j++)
			{
				int num = j * this.chunkSize;
				int num2 = i * this.chunkSize;
				bool flag = false;
				for (int k = 0; k < 2; k++)
				{
					for (int l = num2; l < num2 + this.chunkSize; l++)
					{
						// Once a chunk is rebuilt, flag stops both passes for that chunk. Pass 0
						// has always finished by then because flag is only set in pass 1.
						if (flag)
						{
							break;
						}
						for (int m = num; m < num + this.chunkSize; m++)
						{
							if (flag)
							{
								break;
							}
							if (k == 0 && this.Visibility[m, l] != 3 && this.Visibility[m, l] == 1)
							{
								this.Visibility[m, l] = 2;
							}
							if (k == 1 && (this.Visibility[m, l] == 2 || this.Visibility[m, l] == 3))
							{
								flag = true;
								this.UpdateFogChunk(j, i);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Settles 2 to 0 and 3 to 1, then picks the clear half of the fog texture for 1 and the fog
	/// half for 0. Tiles seen after this call stay at 3 until the next refresh.
	/// </summary>
	public void UpdateFogChunk(int Sid, int Hid)
	{
		int num = Sid * this.chunkSize;
		int num2 = Hid * this.chunkSize;
		Vector2[] array = new Vector2[4 * this.chunkSize * this.chunkSize];
		int num3 = 0;
		for (int i = num2; i < num2 + this.chunkSize; i++)
		{
			for (int j = num; j < num + this.chunkSize; j++)
			{
				if (this.Visibility[j, i] == 2)
				{
					this.Visibility[j, i] = 0;
				}
				else if (this.Visibility[j, i] == 3)
				{
					this.Visibility[j, i] = 1;
				}
				Vector4 vector = this.FogUVs[(this.Visibility[j, i] == 3 || this.Visibility[j, i] == 1) ? 1 : 0];
				// Inset by one atlas pixel to keep the neighbouring half of the texture from
				// bleeding in at the edges.
				array[num3] = new Vector2(vector.x + Arc.AtlasCommand.uvPixelSize, vector.y + Arc.AtlasCommand.uvPixelSize);
				array[num3 + 1] = new Vector2(vector.z - Arc.AtlasCommand.uvPixelSize, vector.y + Arc.AtlasCommand.uvPixelSize);
				array[num3 + 2] = new Vector2(vector.x + Arc.AtlasCommand.uvPixelSize, vector.w - Arc.AtlasCommand.uvPixelSize);
				array[num3 + 3] = new Vector2(vector.z - Arc.AtlasCommand.uvPixelSize, vector.w - Arc.AtlasCommand.uvPixelSize);
				num3 += 4;
			}
		}
		// Chunk index is row-major: Sid + Hid * chunks per row, matching CreateMesh.
		this.FogMeshes[Sid + Hid * (this.mapWidth / this.chunkSize)].uv = array;
	}

	/// <summary>
	/// Builds one quad per tile per chunk, e.g. a 256 map with chunkSize 64 gives 16 chunks of 4096
	/// quads. Integer division drops any remainder tiles at the map edge.
	/// </summary>
	public void CreateMesh()
	{
		this.FogChunks = new GameObject[this.mapWidth / this.chunkSize * (this.mapHeight / this.chunkSize)];
		this.FogMeshes = new Mesh[this.mapWidth / this.chunkSize * (this.mapHeight / this.chunkSize)];
		for (int i = 0; i < this.mapHeight / this.chunkSize; i++)
		{
			for (int j = 0; j < this.mapWidth / this.chunkSize; j++)
			{
				int num = j * this.chunkSize;
				int num2 = i * this.chunkSize;
				GameObject gameObject = new GameObject("FogChunk" + (j + 1 + i * (this.mapWidth / this.chunkSize)).ToString());
				gameObject.AddComponent<MeshFilter>();
				this.FogMeshes[j + i * (this.mapWidth / this.chunkSize)] = gameObject.GetComponent<MeshFilter>().mesh;
				MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
				meshRenderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
				meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
				meshRenderer.receiveShadows = false;
				meshRenderer.useLightProbes = false;
				meshRenderer.material = UnityEngine.Object.Instantiate<Material>(Resources.Load<Material>("Materials/FogMat"));
				meshRenderer.material.SetTexture("_MainTex", this.FogTexture);
				Vector3[] array = new Vector3[4 * this.chunkSize * this.chunkSize];
				int[] array2 = new int[6 * this.chunkSize * this.chunkSize];
				int num3 = 0;
				int num4 = 0;
				for (int k = num2; k < num2 + this.chunkSize; k++)
				{
					for (int l = num; l < num + this.chunkSize; l++)
					{
						array[num3] = new Vector3((float)l, (float)k, 0f);
						array[num3 + 1] = new Vector3((float)(l + 1), (float)k, 0f);
						array[num3 + 2] = new Vector3((float)l, (float)(k + 1), 0f);
						array[num3 + 3] = new Vector3((float)(l + 1), (float)(k + 1), 0f);
						// Two triangles per quad (0,2,1) and (2,3,1), wound to face the camera;
						// the UV order in UpdateFogChunk relies on this vertex layout.
						array2[num4] = num3;
						array2[num4 + 1] = 2 + num3;
						array2[num4 + 2] = 1 + num3;
						array2[num4 + 3] = 2 + num3;
						array2[num4 + 4] = 3 + num3;
						array2[num4 + 5] = 1 + num3;
						num3 += 4;
						num4 += 6;
					}
				}
				this.FogMeshes[j + i * (this.mapWidth / this.chunkSize)].vertices = array;
				this.FogMeshes[j + i * (this.mapWidth / this.chunkSize)].triangles = array2;
				this.FogMeshes[j + i * (this.mapWidth / this.chunkSize)].RecalculateBounds();
				this.FogChunks[j + i * (this.mapWidth / this.chunkSize)] = gameObject;
			}
		}
	}

	public int[,] Visibility;

	private int mapWidth;

	private int mapHeight;

	private int chunkSize;

	private GameObject FogParent;

	private GameObject[] FogChunks;

	private Mesh[] FogMeshes;

	private Texture FogTexture;

	private int BuildingRange = 20;

	private int UnitRange = 10;

	private Vector4[] FogUVs = new Vector4[]
	{
		new Vector4(0f, 0f, 0.5f, 1f),
		new Vector4(0.5f, 0f, 1f, 1f)
	};
}
