/*
 * Hosts a mini game under RootGame: StartGame replaces any old instance with a fresh GAMEprefab
 * copy and hides DisableGO, and EndGame undoes both. Exit keys are watched only between those
 * calls, since CheckExitKey is set in one and cleared in the other.
 */
using UnityEngine;

public class Active_miniGame : MonoBehaviour
{

	public GameObject[] DisableGO;
	bool CheckExitKey;
	float timePress;
	public float TimePressExitGame = 2.0f;
	public GameObject GAME;
	public GameObject GAMEprefab;

	public GameObject GC_obj;
	public GameObject RootGame;


    public void ActiveMiniGame()
    {
		Debug.Log("ActiveMiniGame");
		StartGame();
    }

	public void DisableMiniGame()
	{
		Debug.Log ("DisableMiniGame");
		EndGame ();
	}

	public void EndGame()
	{
		Debug.Log ("EndGame");

		CheckExitKey = false;
		
		for(int i=0; i<DisableGO.Length;i++)
		{
			if(DisableGO[i])
			{
				DisableGO[i].SetActive(true);
			}
		}

		DestroyImmediate (GAME);
		RootGame.SetActive(false);
	}

	public void StartGame()
	{
		Debug.Log ("StartGame");


		if(GAME)
		{
			DestroyImmediate(GAME );
		}

		RootGame.SetActive(true);
		GAME = null;
		GAME = (GameObject)Instantiate(GAMEprefab , Vector3.zero, Quaternion.identity);
		GAME.transform.parent = RootGame.transform;
		GAME.transform.localPosition = Vector3.zero;
		GAME.SetActive(true);
		// Scripts in the new copy that have an act_load method receive this controller; no
		// receiver is required.
		GAME.BroadcastMessage("act_load",this, SendMessageOptions.DontRequireReceiver);

		CheckExitKey = true;
		timePress = Time.time;

		for(int i=0; i<DisableGO.Length;i++)
		{
			if(DisableGO[i])
			{
				DisableGO[i].SetActive(false);
			}
		}
	}

	void Update()
	{
		if(CheckExitKey)
		{
			if(Input.GetKey(KeyCode.X) 
			   || Input.GetKey(KeyCode.JoystickButton19)
			   || Input.GetKey(KeyCode.Joystick4Button3)  )
			{
				// The delay counts from StartGame, not from when the key went down: with 2.0,
				// pressing X at 1.5 s does nothing, and pressing it at 2.1 s exits at once.
				if(Time.time - timePress > TimePressExitGame)
				{
					DisableMiniGame();
				}		
			}			
		}
	}

}
