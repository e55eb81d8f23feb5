/*
 * Switches on every non-null EnableGO object when a collider tagged Player enters this object's 2D
 * trigger; nothing here switches them off.
 */
using UnityEngine;

public class activeArrayObj : MonoBehaviour
{
	public GameObject[] EnableGO;
	bool CheckExitKey;
	float timePress;
	public float TimePressExitGame = 2.0f;
	public Component Componente;


	void Start ()
	{
		CheckExitKey = true;
		timePress = Time.time;
	}

	void OnTriggerEnter2D (Collider2D other)
	{		
		 if(other.gameObject.tag == "Player"){
			activateA();
		}
	}

	void activateA ()
	{	
		for(int i=0; i<EnableGO.Length;i++)
		{
			if(EnableGO[i])
			{
				EnableGO[i].SetActive(true);
			}
		}
	}

}
