/*
 * Summons the boss's two shadow portals and notifies the boss once both have been destroyed.
 */
using System;
using UnityEngine;

[Serializable]
public class ShadowPortalsController : MonoBehaviour
{
	public Boss boss;
	public ShadowPortal portalLeft;
	public ShadowPortal portalRight;
	private int portalsDestroyed;

	public virtual void Awake()
	{
		portalLeft.IsLeft();
	}

	public virtual void Start()
	{
	}

	public virtual void SummonPortals()
	{
		// Only portals not yet summoned are summoned again; if both are already up, both get their
		// health restored.
		portalsDestroyed = 0;
		int summonedCount = 0;
		if (portalLeft.isSummoned)
		{
			summonedCount++;
		}
		if (portalRight.isSummoned)
		{
			summonedCount++;
		}
		if (summonedCount == 0)
		{
			portalLeft.Summon();
			portalRight.Summon();
		}
		else if (summonedCount == 1)
		{
			if (!portalLeft.isSummoned)
			{
				portalLeft.Summon();
			}
			else if (!portalRight.isSummoned)
			{
				portalRight.Summon();
			}
		}
		else if (summonedCount == 2)
		{
			portalLeft.Restore();
			portalRight.Restore();
		}
	}

	public virtual void PortalDestroyed()
	{
		portalsDestroyed++;
		// Counts destructions since the last summon; the second one notifies the boss and resets
		// the count.
		if (portalsDestroyed == 2)
		{
			boss.PortalsDestroyed();
			portalsDestroyed = 0;
		}
	}
}
