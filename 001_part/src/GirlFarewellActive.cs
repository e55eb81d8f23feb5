/*
 * Resets the farewell sequence each time this object is enabled: it clears the animator bools and
 * GirlFarewell's flags, moves HeartUI back under FatherObj, and hides it along with GirlUI.
 */
using UnityEngine;

public class GirlFarewellActive : MonoBehaviour 
{
	
	public Animator AnimGirl;
	public Animator AnimHeart;
	
	public GameObject HeartUI;
	public GameObject GirlUI;
	
	public float Dist;
	bool Sad;
	bool Happy;
	Vector3 posH;
	public Transform FatherObj;

	public GirlFarewell GF;
	bool loop = true;

	void OnAwake()
	{
		posH = HeartUI.transform.position;
	}

	void OnEnable()
	{
		Debug.Log("dfasdfasd");
		AnimHeart.gameObject.SetActive(true);
		
		AnimGirl.SetBool("sad",false);
		AnimHeart.SetBool("fall",false);
		GF.Sad = false;
		GF.loopCut = false;
		HeartUI.transform.parent = FatherObj;
		HeartUI.transform.localPosition = new Vector3(0.7609997f,0.1199999f,0);
		
		HeartUI.SetActive(false);
		
		GirlUI.SetActive(false);

		loop = !loop;
	}
}
