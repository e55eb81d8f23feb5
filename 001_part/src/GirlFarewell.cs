/*
 * Plays the sad girl and falling heart animations once the player moves beyond Dist. When the
 * player comes back within Dist, it swaps the girl and heart for their UI objects.
 */
using UnityEngine;

public class GirlFarewell : MonoBehaviour 
{
	public Transform Player;
	public Transform Girl;
	public Animator AnimGirl;
	public Animator AnimHeart;

	public GameObject HeartUI;
	public GameObject GirlUI;

	public float Dist;
	[HideInInspector()]
	public bool Sad;
	bool Happy;
	[HideInInspector()]
	public bool loopCut = true;
	// Update is called once per frame
	void Update () 
	{
		if(Vector3.Distance(Player.position,Girl.position) > Dist)
		{
			if(!Sad)
			{
				AnimGirl.SetBool("sad",true);
				AnimHeart.SetBool("fall",true);
				Sad = true;
				loopCut = true;
			}
		}
		else
		{
			// Sad stays true after the swap, so this runs again only after GirlFarewellActive
			// resets Sad.
			if(loopCut && Sad)
			{					
				if(!HeartUI.activeSelf && Girl.gameObject.activeSelf)
				{
					Debug.Log ("bbb");
					HeartUI.SetActive(true);

					GirlUI.SetActive(true);

					AnimHeart.gameObject.SetActive(false);
					Girl.gameObject.SetActive(false);
					loopCut = false;
				}
			}
		}		
	}	
}
