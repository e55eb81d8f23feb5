using UnityEngine;

/// <summary>
/// The apartment scene's manager, held by DoorApartmentSound.
/// </summary>
[System.Serializable]
public class ApartmentSceneManager : MonoBehaviour {
}
