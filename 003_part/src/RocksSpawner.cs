/*
 * Spawns a random number of rocks across the width of this object's box collider, each after its
 * own random delay. DoRocks first picks every x position, placing each new one in the widest free
 * gap beside an already placed position. It then starts one SpawnRock coroutine per position.
 * GetLimit finds the nearest neighbour or collider edge on one side of a position.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class RocksSpawner : MonoBehaviour
{
	public GameObject rock;
	public int rocksMin;
	public int rocksMax;
	public float minTime;
	public float maxTime;
	private float limitMin;
	private float limitMax;
	public float minDistance = 2;
	private UnityScript.Lang.Array spawnPositions;

	public virtual void Start()
	{
		BoxCollider2D boxCollider2D = (BoxCollider2D)GetComponent(typeof(BoxCollider2D));
		limitMin = boxCollider2D.bounds.min.x;
		limitMax = boxCollider2D.bounds.max.x;
		// The collider only supplies the spawn range, so it is disabled once its bounds are read.
		boxCollider2D.enabled = false;
	}

	public virtual void DoRocks()
	{
		// Int Range excludes rocksMax, so count runs from rocksMin to rocksMax minus one.
		int count = UnityEngine.Random.Range(rocksMin, rocksMax);
		spawnPositions = new UnityScript.Lang.Array();
		for (int i = 0; i < count; i++)
		{
			if (spawnPositions.Count == 0)
			{
				spawnPositions.Add(UnityEngine.Random.Range(limitMin, limitMax));
				continue;
			}
			float rangeMin = 0;
			float rangeMax = 0;
			float largestGap = 0;
			// For each placed position, take the wider of its two side gaps and keep the widest
			// seen, trimming minDistance from both ends. Example: with limits 0 to 10, one rock at
			// 3 and minDistance 2, the right gap 7 beats the left gap 3, so the next rock falls
			// between 5 and 8.
			for (int j = 0; j < spawnPositions.Count; j++)
			{
				float position = RuntimeServices.UnboxSingle(spawnPositions[j]);
				float leftLimit = GetLimit(false, position);
				float rightLimit = GetLimit(true, position);
				float leftGap = position - leftLimit;
				float rightGap = rightLimit - position;
				float gapEnd = 0;
				float gapStart = 0;
				if (leftGap > rightGap)
				{
					gapStart = leftLimit;
					gapEnd = position;
				}
				else
				{
					gapEnd = rightLimit;
					gapStart = position;
				}
				if (gapEnd - gapStart > largestGap)
				{
					largestGap = gapEnd - gapStart;
					rangeMax = gapEnd - minDistance;
					rangeMin = gapStart + minDistance;
				}
			}
			spawnPositions.Add(UnityEngine.Random.Range(rangeMin, rangeMax));
		}
		for (int k = 0; k < count; k++)
		{
			float positionX = RuntimeServices.UnboxSingle(spawnPositions[k]);
			StartCoroutine(SpawnRock(positionX, UnityEngine.Random.Range(minTime, maxTime)));
		}
	}

	private IEnumerator SpawnRock(float positionX, float time)
	{
		yield return new WaitForSeconds(time);
		Vector3 position = new Vector3(positionX, transform.position.y, rock.transform.position.z);
		UnityEngine.Object.Instantiate(rock, position, Quaternion.identity);
	}

	private float GetLimit(bool right, float position)
	{
		float limit = limitMax;
		float distance = limitMax - position;
		if (!right)
		{
			limit = limitMin;
			distance = position - limitMin;
		}
		for (int i = 0; i < spawnPositions.Count; i++)
		{
			float other = RuntimeServices.UnboxSingle(spawnPositions[i]);
			// Skipping equal values excludes the position itself, so neighbours at exactly the
			// same x are ignored too.
			if (other != position)
			{
				if (right)
				{
					if (other > position && other - position < distance)
					{
						limit = other;
						distance = other - position;
					}
					continue;
				}
				if (other < position && position - other < distance)
				{
					limit = other;
					distance = position - other;
				}
			}
		}
		return limit;
	}
}
