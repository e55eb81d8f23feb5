/*
 * Scales every non-directional light between day and night levels. Start records each light and
 * its starting intensity. ChangeLightsToDay and ChangeLightsToNight multiply those stored values
 * by FactorDay or FactorNight, fading active lights through FadeLight and setting inactive ones at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightControlHighLight : MonoBehaviour 
{
	public Light MainLight;
	public float FactorDay;
	public float FactorNight;

	[HideInInspector()]
	public float fac = 1;

	private List<Light> AllLights = new List<Light>();
    /// <summary>
    /// Parallel to AllLights: index i holds the intensity that light i had at Start, so both lists
    /// must be appended together.
    /// </summary>
    private List<float> LightIntensityDefault = new List<float>();

	private List<FadeLight> FadeLightObj = new List<FadeLight>();

	public float FadeVelocity = 0.5f;

    // Use this for initialization
    void Start () {		
		GetAllObjectsInScene();
	}

    void ChangeLight(bool isDay)
    {
		fac = 0;

		if(isDay)
			fac = FactorDay;
		else
			fac = FactorNight;



		for(int i =0; i< AllLights.Count; i++)
		{
			if(AllLights[i])
			{
				if(AllLights[i].type != LightType.Directional)
				{
					if(AllLights[i])
					{

						if(AllLights[i].gameObject.activeSelf)
						{
							FadeLight fade = AllLights[i].gameObject.GetComponent<FadeLight>();
							if(!fade)
							{
								fade = AllLights[i].gameObject.AddComponent<FadeLight>();
							}
							
							// Targets come from the stored defaults, not the current intensity, so
							// repeated switches don't compound: a default of 2 with FactorNight
							// 0.5 gives 1, and a later factor of 1 gives 2 again.
							fade.ActiveFade(LightIntensityDefault[i] * fac,FadeVelocity);
						}
						else
						{
							AllLights[i].intensity = LightIntensityDefault[i] * fac;
						}
					}
				}
			}
		}
    }

	void DestroyFades()
	{
		foreach (GameObject go in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[])
		{			
			if(   go.hideFlags == HideFlags.NotEditable 
			   || go.hideFlags == HideFlags.HideAndDontSave)
				continue;
			
			if(go.GetComponent<Light>())
			{
				
				FadeLight [] fades = go.GetComponents<FadeLight>();
				
				for(int i=0; i<fades.Length;i++)
				{
					DestroyImmediate(fades[i],true);
				}
			}			
		}
	}
	
	void GetAllObjectsInScene()
	{			
		// FindObjectsOfTypeAll also returns inactive objects, so lights that are switched off are
		// recorded too, and any leftover FadeLight components are removed.
		foreach (GameObject go in Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[])
		{			
			if(   go.hideFlags == HideFlags.NotEditable 
			   || go.hideFlags == HideFlags.HideAndDontSave)
				continue;
			
			if(go.GetComponent<Light>())
			{
				
				
				AllLights.Add(go.GetComponent<Light>());
				LightIntensityDefault.Add(go.GetComponent<Light>().intensity);
				
				FadeLight [] fades = go.GetComponents<FadeLight>();
				
				for(int i=0; i<fades.Length;i++)
				{
					DestroyImmediate(fades[i],true);
				}
			}
		}
		
	}
	
	public void ChangeLightsToNight()
	{
		Debug.Log("ChangeLight");
		ChangeLight(false);
	}
	
	public void ChangeLightsToDay()
	{
		Debug.Log("ChangeLight");
		ChangeLight(true);
	}

	void OnApplicationQuit()
	{
		DestroyFades();
	}

}
