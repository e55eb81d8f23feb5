// Stand-in for the third-party image effect CameraFilterPack_Color_BrightContrastSaturation:
// nothing is drawn, the component holds the brightness it would apply.
using UnityEngine;

public class CameraFilterPack_Color_BrightContrastSaturation : MonoBehaviour
{
	public float ChangeBrightness = 1f;
}
