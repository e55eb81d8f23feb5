/*
 * Drives the knight's plain and focused block states by pairing KnightAnimation calls with flags
 * on Knight and energy recovery on KnightEnergy. Entering marks the knight busy and blocking at
 * once, then a coroutine waits on the animation before it turns on damage blocking, stops energy
 * recovery and frees the knight. Exiting turns damage blocking off, waits one animation length,
 * returns to idle and calls Reset. Awake must run first, since every other method uses the three
 * cached components.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class KnightBlock : KnightBase
{
    private Knight knight;
    private KnightAnimation anim;
    private KnightEnergy energy;
    /// <summary>
    /// Frame threshold compared against anim.GetCurrentFrame() in WaitForBlockEnter.
    /// </summary>
    public float blockIsReadyOnFrame;

    public virtual void Awake()
    {
        anim = (KnightAnimation) GetComponent(typeof (KnightAnimation));
        if (anim == null) DebugError("Animation not found!");
        knight = (Knight) GetComponentInChildren(typeof (Knight));
        if (knight == null) DebugError("Knight not found!");
        energy = (KnightEnergy) GetComponentInChildren(typeof (KnightEnergy));
        if (energy == null) DebugError("Energy not found!");
    }

    public virtual void EnterBlock()
    {
        DebugMessage("Enter Block");
        knight.SetIsBusy(true);
        knight.SetIsBlocking(true);
        anim.Block(true);
        StartCoroutine(WaitForBlockEnter());
    }

    public virtual IEnumerator WaitForBlockEnter()
    {
        // Exits only once the frame is both at least blockIsReadyOnFrame and no more than 1; with
        // a threshold of 0.5, frame 0.3 keeps waiting and 0.6 passes.
        while (anim.GetCurrentFrame() < blockIsReadyOnFrame || anim.GetCurrentFrame() > 1)
            yield return 0;
        energy.SetRecovering(false);
        knight.SetIsBlockingDamage(true);
        knight.SetIsBusy(false);
    }

    public virtual void ExitBlock()
    {
        DebugMessage("Exit Block");
        // Cancels a pending WaitForBlockEnter so it cannot turn damage blocking back on after exit
        // has begun.
        StopAllCoroutines();
        anim.Block(false);
        knight.SetIsBusy(true);
        knight.SetIsBlockingDamage(false);
        StartCoroutine(WaitForBlockExit());
    }

    public virtual IEnumerator WaitForBlockExit()
    {
        // Reads the animation length a frame end after the state change, not in the same step.
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(anim.GetAnimationLength());
        knight.SetIsBlocking(false);
        anim.Idle();
        Reset();
    }

    public virtual void EnterBlockFocus()
    {
        DebugMessage("Enter Block Focus");
        StopAllCoroutines();
        StartCoroutine(PlayEnterAnimation());
    }

    public virtual IEnumerator PlayEnterAnimation()
    {
        knight.SetIsBusy(true);
        knight.SetIsBlocking(true);
        anim.BlockFocus(true);
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(anim.GetAnimationLength());
        anim.BlockFocusIdle();
        energy.SetRecovering(false);
        knight.SetIsBlockingDamage(true);
        knight.SetIsBusy(false);
    }

    public virtual void ExitBlockFocus()
    {
        DebugMessage("Exit Block Focus");
        StopAllCoroutines();
        StartCoroutine(PlayExitAnimation());
    }

    public virtual IEnumerator PlayExitAnimation()
    {
        knight.SetIsBusy(true);
        knight.SetIsBlockingDamage(false);
        anim.BlockFocus(false);
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(anim.GetAnimationLength());
        knight.SetIsBlocking(false);
        anim.IdleFocus();
        Reset();
    }

    /// <summary>
    /// Shared end of both exit paths, restoring energy recovery and clearing all three knight
    /// flags.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        energy.SetRecovering(true);
        knight.SetIsBusy(false);
        knight.SetIsBlocking(false);
        knight.SetIsBlockingDamage(false);
    }
}
