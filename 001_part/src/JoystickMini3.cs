/*
 * Drives the left and right animator bools from the Horizontal axis: zero clears both, a value
 * above 0.001 sets right, and any other value sets left.
 */
using UnityEngine;

public class JoystickMini3 : MonoBehaviour 
{
	public Animator Anim;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetAxis("Horizontal") == 0)
		{
			Anim.SetBool("left",false);
			Anim.SetBool("right",false);
		}else{


		if(Input.GetAxis("Horizontal") > 0.001f)
		{
				Anim.SetBool("left",false);
			Anim.SetBool("right",true);
		}else if(Input.GetAxis("Horizontal") < 0.001f)
		{
			Anim.SetBool("left",true);
			Anim.SetBool("right",false);
		}
	
	}

	}
}
