using UnityEngine;

public class Zooms : MonoBehaviour {

	public float zoomFactor;
	public float timeZoom;
	float zoomInit;
	bool init;
	public Camera cam;
	float zoomRate;
	float preTime;

	void Start () {
		init = false;
	}

	void Update () {
		if(init){
			if(Time.time < preTime){
				cam.orthographicSize += zoomRate * Time.deltaTime;
			}else{
				init = false;
				}
			}
		}

	public void ActiveZoom(){
		zoomInit = cam.orthographicSize;
		init = true;
		preTime = Time.time + timeZoom;
		// Rate of size change per second. Going from size 5 to a zoomFactor of 3 over 2 seconds
		// gives zoomRate = -1.
		zoomRate = (zoomFactor - cam.orthographicSize)/timeZoom;
	}

	void OnTriggerEnter2D(Collider2D other){
		Debug.Log(string.Empty);

		// While a zoom is running, further triggers are ignored.
		if(!init && other.collider2D.gameObject.tag == "Player"){
			ActiveZoom();
			}
		}
	}
