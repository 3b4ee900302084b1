/*
 * Flies a projectile from where it spawns to an enemy or enemy building, following a straight
 * interpolated path lifted by a sine-shaped height, and applies damage when it gets close.
 * FireAtEnemy or FireAtBuild must run first to set the target and starting values. Update then
 * moves the arrow on each unpaused frame and destroys it on a hit or once the target's object is
 * gone.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {
	float ArrowTime;
	float ArrowHeight = 0.25f;

	FKEnemy EnemyT;
	FKEnemyBuild BuildT;
	Vector3 prevPos;
	Vector3 newPos;
	Vector3 initPos;
	float newHeight;
	float InitialY;
	float InitialXDist;
	float InitialDist;

	public void FireAtEnemy(FKEnemy SentEnemy)
	{
		EnemyT = SentEnemy;
		InitialDist = Vector3.Distance(transform.position, EnemyT.MovePos);
		InitialXDist = Mathf.Abs(transform.position.x - EnemyT.MovePos.x);
		// The peak height grows with the horizontal distance, at 0.25 per unit, so a target 8
		// units away across x gives an arc peak of 2.
		ArrowHeight *= InitialXDist;

		initPos = transform.position;
		newPos = initPos;
		prevPos = initPos;
		InitialY = newPos.y;
	}

	public void FireAtBuild(FKEnemyBuild SentBuild)
	{
		BuildT = SentBuild;
		InitialDist = Vector3.Distance(transform.position, SentBuild.Pos);
		InitialXDist = Mathf.Abs(transform.position.x - BuildT.Pos.x);
		ArrowHeight *= InitialXDist;

		initPos = transform.position;
		newPos = initPos;
		prevPos = initPos;
		InitialY = newPos.y;
	}

	/// <summary>
	/// ArrowTime counts only while the game runs, so a paused arrow resumes where it stopped.
	/// </summary>
	public void Update()
	{
		if(!Arc.GameCommand.Paused)
		{
			ArrowTime += Time.deltaTime;

			if(EnemyT != null && EnemyT.GameObj != null)
			{
				// The lerp fraction reaches 1 after InitialDist / 20 seconds, so the arrow travels
				// at about 20 units per second; a target 10 units away is reached in 0.5 s, even
				// if it moves meanwhile.
				newPos = Vector3.Lerp(initPos, EnemyT.MovePos, ArrowTime / (InitialDist / 20.0f));
				// The ratio of remaining to initial x-distance runs from 1 down to 0, so sin(PI *
				// ratio) is 0 at launch, peaks halfway and returns to 0 at the target.
				newHeight = Mathf.Sin(Mathf.PI * (Mathf.Clamp(Mathf.Abs(transform.position.x - EnemyT.MovePos.x), 0, InitialXDist) / InitialXDist)) * ArrowHeight;

				if(Vector2.Distance(transform.position, EnemyT.MovePos) < 0.5f && EnemyT.GameObj)
				{
					EnemyT.Damage(15);
					Destroy(gameObject);
				}
			}
			else if(BuildT != null && BuildT.GameObj != null)
			{
				newPos = Vector3.Lerp(initPos, BuildT.Pos, ArrowTime / (InitialDist / 20.0f));
				newHeight = Mathf.Sin(Mathf.PI * (Mathf.Clamp(Mathf.Abs(transform.position.x - BuildT.Pos.x), 0, InitialXDist) / InitialXDist)) * ArrowHeight;

				// The hit radius is widened by the building's larger size dimension, so big
				// buildings are struck at their edge rather than their position.
				if(Vector2.Distance(transform.position, BuildT.Pos) < 0.5f + Mathf.Max(BuildT.Size.x, BuildT.Size.y))
				{
					if(BuildT.GameObj)
					{
						BuildT.Damage(5);
					}
					Destroy(gameObject);
				}
			}
			else
			{
				Destroy(gameObject);
			}

			transform.position = newPos;
			transform.position += new Vector3(0, newHeight, 0);

			// The arrow points along its movement since the previous frame, which makes it tilt
			// up, then down, over the arc.
			transform.right = (transform.position - prevPos).normalized;

			// The sorting order comes from y with the arc height removed and offset by the launch
			// y, so the raised sprite does not change its layering.
			gameObject.GetComponent<SpriteRenderer>().sortingOrder = -(int)(transform.position.y - newHeight + InitialY);

			prevPos = transform.position;
		}
	}
}
