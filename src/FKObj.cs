/*
 * A harvestable map object, a tree or a rock. The constructor sets health, 1x1 size and TS by type
 * and gives the sprite a random darker tint. SetInitPos marks its tile, and RunningActions takes 5
 * health per call with a hit effect. At zero health it plays a destroy effect, and RemoveObj
 * clears the tile and destroys the GameObject.
 */
using UnityEngine;

public class FKObj
{	
	//Object Variables
	public GameObject GameObj;
	public string FKType;    
	public SpriteRenderer FKRenderer;
	
	//Behavior Variables
	public int TS;
	public Vector2 Pos;
	public Vector2 Size;

	private int Health;
	public bool Worker;
	
	//Object Constructor
	public FKObj(string SentType)
	{
		FKType = SentType;
		
		//Variable Adjust
		switch(FKType)
		{
			case "Tree":
				Health = 100;
				Size = new Vector2(1, 1);
				TS = 2;
			break;
				
			case "Rock":
				Health = 500;
				Size = new Vector2(1, 1);
				TS = 3;
			break;
		}
		
		GameObj = new GameObject(FKType);
		GameObj.layer = 9;
		
		FKRenderer = GameObj.AddComponent<SpriteRenderer>();
		FKRenderer.sprite = Resources.Load<Sprite>("Materials/Textures/Enviroment/"+FKType);
		// Multiplying the color also scales alpha, so the next line restores full opacity.
		FKRenderer.color *= Random.Range(0.75f, 1.0f);
		FKRenderer.color = new Color(FKRenderer.color.r, FKRenderer.color.g, FKRenderer.color.b, 1);
	}

	public void SetParent(Transform SentParent)
	{
		GameObj.transform.parent = SentParent;
	}

	public void SetInitPos(int xPos, int yPos)
	{	
		//Pos Adjust
		Pos = new Vector2(xPos, yPos);
		GameObj.transform.position = Pos;
		FKRenderer.sortingOrder = -yPos;
		
		Arc.MapGen.UpdateTileset(Pos, Size, TS);
	}

	public void Animate()
	{	
		switch(FKType)
		{
			case "Tree":
				Arc.AudioCommand.PlayEffect(Pos, "Enviroment", "TreeHit");
				Arc.DestroyObj(Arc.InstantiateObj(Resources.Load("Prefabs/Particles/World/TreeHit") as GameObject, Pos+Size/2), 2);
			break;
				
			case "Rock":
				Arc.AudioCommand.PlayEffect(Pos, "Enviroment", "RockHit");
				Arc.DestroyObj(Arc.InstantiateObj(Resources.Load("Prefabs/Particles/World/RockHit") as GameObject, Pos+Size/2), 2);
			break;
		}
	}

	public void RunningActions()
	{		
		switch(FKType)
		{
			case "Tree":
				Animate();
				// At 5 per call, a tree falls after 20 calls and a rock after 100.
				Health-=5;
				if(Health <= 0)
				{
					Arc.DestroyObj(Arc.InstantiateObj(Resources.Load("Prefabs/Particles/World/TreeDestroy") as GameObject, Pos+Size/2), 1);
					RemoveObj();
				}
			break;
				
			case "Rock":
				Animate();
				Health-=5;
				if(Health <= 0)
				{
					Arc.DestroyObj(Arc.InstantiateObj(Resources.Load("Prefabs/Particles/World/RockDestroy") as GameObject, Pos+Size/2), 1);
					RemoveObj();
				}
			break;
		}
	}
		
	//Remove Object
	public void RemoveObj()
	{		
		Arc.MapGen.UpdateTileset(Pos, Size, 0);
		
		Arc.DestroyObj(GameObj, 0);
	}
}
