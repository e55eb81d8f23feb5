/*
 * Hover handlers for a menu button. Entering shows the On sprite, the highlight and any secondary
 * menu, and exiting reverses all three. OnLoadScene passes LoadSceneNum to UIMenus.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBtActions : MonoBehaviour, IEventSystemHandler, IRecieveMessage {
	public Sprite On;
	public Sprite Off;
	public Image Highlight;
	public GameObject SecondaryMenu;
	public Button SecondaryBtn;
	public int LoadSceneNum;
	private Image ImageSource;
	private int num;
	private UIMenus UIM;
	public void Awake(){
		ImageSource = gameObject.GetComponent<Image>();
		// Cached once, so the UIMenus instance must already exist when this Awake runs.
		UIM = UIMenus.Instance;
	}
	public void OnEnter(){
		ImageSource.sprite = On;
		Highlight.enabled = true;
		if (SecondaryMenu != null){
			SecondaryMenu.SetActive (true);
		}
	}
	
	public void OnExit(){
		ImageSource.sprite = Off;
		Highlight.enabled = false;
		if (SecondaryMenu != null){
			SecondaryMenu.SetActive (false);
		}
	}


	public void OnLoadScene(){
		UIM.PressLoadScene(LoadSceneNum);
	}
	private void OnMoveLeft(){

	}
}
