using UnityEngine.EventSystems;

/// <summary>
/// What the menus tell a button through ExecuteEvents: highlight on, highlight off, load its scene.
/// </summary>
public interface IRecieveMessage : IEventSystemHandler {
	void OnEnter();
	void OnExit();
	void OnLoadScene();
}
