/*
 * Keeps a stamina pool that refills over time and is spent by blocking, attacking, charged attacks
 * and rolls. Callers are expected to ask the matching EnoughEnergyTo method before an action and
 * call its Done method afterwards, since the subtractions do no checking of their own. A
 * subtraction can push the level below zero until the next Update clamps it back into the range 0
 * to energyMax.
 */
using UnityEngine;

[System.Serializable]
public class KnightEnergy : KnightBase {

    public float energyMax;
    public float energyIncrement;
    public float energyBlockImpact;
    public float energyAttack;
    public float energyAttackCharged;
    public float energyRoll;

    private bool isRecovering = true;
    private float energyLevel;
    
    public virtual void Start () {
    	// Begins full; energyMax must already hold its configured value when Start runs.
    	energyLevel = energyMax;
	}
	
    public virtual void Update () {
        // Refills at energyIncrement per second only while SetRecovering has left isRecovering
        // true.
        if(isRecovering && energyLevel < energyMax)
	    	energyLevel += energyIncrement * Time.deltaTime;
        // The clamp runs even when not recovering, so a level driven negative by a cost is raised
        // to 0 on the next frame.
        energyLevel = Mathf.Clamp(energyLevel, 0, energyMax);
	}

	public virtual bool EnoughEnergyToBlock() {
		return EnoughEnergy(energyBlockImpact);
	}

	public virtual void BlockedDamage() {
		energyLevel -= energyBlockImpact;
	}

	public virtual bool EnoughEnergyToAttack(int comboNumber) {
		// The cost grows with the combo step: comboNumber 0 costs energyAttack, and comboNumber 2
		// costs three times that.
		return EnoughEnergy(energyAttack * (comboNumber + 1));
	}

	public virtual void AttackDone(int comboNumber) {
		float subtractEnergy = (comboNumber + 1) * energyAttack;
		energyLevel -= subtractEnergy;
	}

	public virtual bool EnoughEnergyToCharge() {
		return EnoughEnergy(energyAttackCharged);
	}

	public virtual void ChargedAttackDone() {
		energyLevel -= energyAttackCharged;
	}
	
	public virtual bool EnoughEnergyToRoll() {
		return EnoughEnergy(energyRoll);
	}

	public virtual void RollDone() {
		energyLevel -= energyRoll;
	}

	private bool EnoughEnergy(float energy) {
		bool enough = false;
		// The comparison is strict, so a level of exactly 10 against a cost of 10 counts as not
		// enough.
		if(energyLevel > energy)
			enough = true;
		return enough;
	}

	public virtual void SetRecovering (bool recover) {
		isRecovering = recover;
	}

	public virtual float GetEnergyLevel () {
		return energyLevel;
	}
}
