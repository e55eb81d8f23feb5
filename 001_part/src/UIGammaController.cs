/*
 * Brightness calibration screen for a camera filter. Each enable finds the filter, records its
 * brightness as BrightnessIni, sets the slider to match, and places a reference sprite in front of
 * the filter's camera. UpdateBrightgness copies the slider value into the filter. The OK and
 * Cancel buttons raise PulseOk and PulseCancel, and the Cancel handler restores BrightnessIni
 * before raising PulseCancel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGammaController : MonoBehaviour {
	public CameraFilterPack_Color_BrightContrastSaturation CameraFX;
	public delegate void EventHandler();
	public Slider SL;
	public Camera CameraActual;
	public Sprite SpriteGammaTexture;
	private GameObject GO_temp;
	public Button btn_OK;
	public Button btn_Cancel;
	public event EventHandler PulseOk;
	public event EventHandler PulseCancel;
	public bool isAct;
	public float BrightnessIni;

	void Start () {
		isAct = false;

		btn_OK.onClick.AddListener (() => {botonPressOK();});
		btn_Cancel.onClick.AddListener (() => {botonPressCancel();});
	}
	
	public void UpdateBrightgness(){
		CameraFX.ChangeBrightness = SL.value;
	}
	
	private void OnDisable(){
		print ("script was removed");
		// Removes the reference sprite made in OnEnable, so repeated enable and disable cycles do
		// not pile up objects.
		Destroy(GO_temp);
	}
	private void OnEnable(){
		setupCameraFX();
		SL.Select();
		GO_temp = new GameObject(); 
		GO_temp.transform.parent = CameraActual.transform;
		SpriteRenderer tempSP = GO_temp.AddComponent<SpriteRenderer>();
		tempSP.sprite = SpriteGammaTexture;
		tempSP.sortingLayerName = "UI";
		// Places the sprite 10 units along the camera's local z, in front of it.
		GO_temp.transform.localPosition = new Vector3(0,0,10);
		GO_temp.transform.localScale = new Vector3(1,1,1); 
	}
	
	private void setupCameraFX(){
		CameraFX = FindObjectOfType(typeof(CameraFilterPack_Color_BrightContrastSaturation)) as CameraFilterPack_Color_BrightContrastSaturation;
		CameraActual = CameraFX.gameObject.GetComponent<Camera>();
		BrightnessIni = CameraFX.ChangeBrightness;
		SL.value = CameraFX.ChangeBrightness;
	}

	public void botonPressOK()	{
		// If there is a listener, it is invoked.
		if (PulseOk != null)
		{
			PulseOk();
		}
	}
	public void botonPressCancel()	{
		// If there is a listener, it is invoked.
		if (PulseCancel != null)
		{
			CameraFX.ChangeBrightness = BrightnessIni;
			PulseCancel();
		}
	}
	public void PonMsgBox(string tituloMSG, string textoMSG){
	}
}
