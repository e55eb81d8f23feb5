/*
 * Zooms an orthographic camera to zoomSize and back, stopping any running zoom first so that only
 * one coroutine changes the size.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CameraZoom : MonoBehaviour {
	public float zoomSize;
    public float zoomDuration;
	
    private float initialSize;
	
    public virtual void Start() {
        initialSize = camera.orthographicSize;
    }
	
    public virtual void ZoomIn() {
        StopAllCoroutines();
        // The size at the moment of zooming in becomes the size that ZoomOut returns to.
        initialSize = camera.orthographicSize;
        StartCoroutine(CoZoom(zoomSize));
    }
	
    public virtual void ZoomOut() {
		StopAllCoroutines();
        StartCoroutine(CoZoom(initialSize));
    }
	
    private IEnumerator CoZoom(float size) {
        // A constant rate makes the change take about zoomDuration seconds: going from 5 to 3 over
        // 2 s shrinks the size by 1 per second.
        float delta = Mathf.Abs(size - camera.orthographicSize) / zoomDuration;
        float currentSize = camera.orthographicSize;
        if (size > currentSize) {
            while (camera.orthographicSize < size) {
                camera.orthographicSize += delta * Time.deltaTime;
                yield return 0;
            }
        } else {
            while (camera.orthographicSize > size) {
                camera.orthographicSize -= delta * Time.deltaTime;
                yield return 0;
            }
        }
	}
}
