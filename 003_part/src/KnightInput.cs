/*
 * Each frame, reads the Unity input axes and buttons named by the public strings and forwards them
 * to Knight as walk, stairs, run, attack, focus, focus-change and block commands. Focus is held
 * with a joystick but toggled otherwise, depending on KnightControls.fromJoystick. The focusChange
 * axis is edge-triggered: a deflection sends one ChangeFocus, and the next only comes after the
 * axis returns to zero.
 */
using UnityEngine;

[System.Serializable]
public class KnightInput : KnightBase {
	public string walkHorz;
	public string walkVert;
	public string run;
	public string attack;
	public string block;
	public string focus;
	public string focusChange;
	
	private bool focusState = false;
	private bool fromJoystick = false;
	
	private Knight knight;
	
	private bool focusIsPressed;

	private bool focusHasChanged;

	private bool blockIsPressed;
	
	public virtual void Awake () {
		knight = GetComponent(typeof(Knight)) as Knight;
		focusState = false;
		fromJoystick = false;
		if(knight == null)
			DebugError("Knight not found!");
	}
	
    public virtual void Update () {
		// The KnightControls component is looked up again every frame, so switching between
		// joystick and other input takes effect at once.
		fromJoystick = (GetComponent(typeof(KnightControls)) as KnightControls).fromJoystick;
        knight.Walk(Input.GetAxis(walkHorz));
		knight.WalkStairs(Input.GetAxis(walkVert));
		
		if(Input.GetButton(run)) {
			DebugMessage("Running");
			knight.Run(true);
		}
		else {
			DebugMessage("Walking");
			knight.Run(false);
		}
		
		if(Input.GetButton(attack)) {
			DebugMessage("Attack Pressed");
			knight.Attack(true);
		}
		else if(Input.GetButtonUp(attack)) {
			DebugMessage("Attack Released");
			knight.Attack(false);
		}
		
		if(Input.GetButton(focus)) {
			DebugMessage("Focus Pressed");
			// Joystick focus is held; otherwise it toggles, flipping once for each press.
			if(fromJoystick)
				knight.Focus(true); 
			else if(Input.GetButtonDown(focus)) {
				focusState = !focusState;
			    knight.Focus(focusState);
			}
		}
		else if (fromJoystick)
			knight.Focus(false);
		
		if(Input.GetAxis(focusChange) > 0) {
            if(!focusHasChanged) {
                focusHasChanged = true;
                DebugMessage("Focus Changed to Right");
                // Mathf.Sign turns any positive deflection into 1, so ChangeFocus gets a direction
                // and not a magnitude.
                knight.ChangeFocus(Mathf.Sign(Input.GetAxis(focusChange)));
            }
		}
		else if(Input.GetAxis(focusChange) < 0) {
            if(!focusHasChanged) {
                focusHasChanged = true;
                DebugMessage("Focus Changed to Left");
                knight.ChangeFocus(Mathf.Sign(Input.GetAxis(focusChange)));
            }
		}
		else
		    focusHasChanged = false;

		if(Input.GetButton(block)) {
			DebugMessage("Block Pressed");
			// Block is sent every frame, true while held and false otherwise.
			knight.Block(true); 
		}
		else
			knight.Block(false);

	}
}
