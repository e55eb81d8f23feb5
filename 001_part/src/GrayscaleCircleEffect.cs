using UnityEngine;

/// <summary>
/// Runs in edit mode as well, so OnEnable creates the material and OnDisable releases it, keeping
/// one material per enabled component.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Grayscale Circle Effect")]
public class GrayscaleCircleEffect : MonoBehaviour {
	#region inspector properties
	[Tooltip("The strength of the effect applied (0: Not applied; 1: Fully applied)")]
	[Range(0,1)]
	public float effectStrength;
	
	[Tooltip("Transform to follow with the effect")]
	public Transform transformFollow;
	
	[Tooltip ("Radius size in relation to the screen height (1 means full height circle)")]
	public float radius = 0.5f;
	
	[Tooltip ("Percentage of the radius where the degrade starts")]
	[Range(0,0.99f)]
	public float innerRadius = 0.8f;
	
	[Tooltip ("Worldspace offset. If transformFollow is null this is the world position to focus with the effect.")]
	public Vector3 offsetPositionWin = new Vector3(0,6.8f,0);
	
	[Tooltip ("Worldspace offset. If transformFollow is null this is the world position to focus with the effect.")]
	public Vector3 offsetPositionMac = new Vector3(0,1.6f,0);
	
	[Tooltip ("Time for blendIns ad blendOuts when no time is specified.")]
	public float defaultBlendTime = 1;
	#endregion
	
	#region individual effect's variables
	
	/// <summary>
	/// World offset added to the followed position, or the world focus point when nothing is
	/// followed; set per platform in OnEnable and replaced by the BlendIn overloads.
	/// </summary>
	Vector3 offsetPosition;
	Shader shaderGrayscaleCircle;
	Material materialGrayscaleCircle;
	
	bool isBlending;
	System.Action finishBlendingAction;
	/// <summary>
	/// Strength change per second: +1/time for a blend in, -1/time for a blend out. A 2 second
	/// blend gives 0.5 per second.
	/// </summary>
	float blendStep;
	#endregion
	
	
	
	void ReleaseMaterial() {
		if (materialGrayscaleCircle != null) {
			DestroyImmediate(materialGrayscaleCircle);
			materialGrayscaleCircle = null;
		}
	}
	
	/// <summary>
	/// Tries to load the shader and create a material. 
	/// If it is not possible a null materia will be returned.
	/// </summary>
	/// <returns>True if the process success. False if it cannot initialize the material/shader.</returns>
	bool CreateMaterial() {
		// A shader that cannot be found or is unsupported disables the effect here rather than
		// failing later in OnRenderImage.
		shaderGrayscaleCircle = Shader.Find("Hidden/Grayscale Circle Effect");
		if (shaderGrayscaleCircle == null)
		{
			Debug.LogError("[Grayscale Circle Effect] GrayscaleCircle.shader couldn't be loaded. Effect disabled.");
			return false;
		}
		if (shaderGrayscaleCircle.isSupported == false)
		{
			Debug.LogError("[Grayscale Circle Effect] This effect is not supported on this platform. Effect disabled.");
			return false;
		}
		
		// Any earlier material is released first so repeated OnEnable calls do not leave one
		// behind each time.
		ReleaseMaterial();
		
		materialGrayscaleCircle = new Material(shaderGrayscaleCircle);
		if (materialGrayscaleCircle == null) {
			Debug.LogError("[Grayscale Circle Effect] Error creating material. Effect disabled.");
			return false;
		}
		
		// HideAndDontSave keeps the runtime material out of the hierarchy and the saved scene;
		// ReleaseMaterial destroys it explicitly.
		materialGrayscaleCircle.hideFlags = HideFlags.HideAndDontSave;
		return true;
	}
	
	void OnEnable() {
		if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures) {
			Debug.LogError("[Grayscale Circle Effect] Post effects are not supported on this platform.");
			enabled = false;
			return;
		}
		if (CreateMaterial() == false)
		{
			enabled = false;
			return;
		}
		
		// On platforms that are neither Windows nor OS X, offsetPosition keeps whatever value it
		// already had.
		if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor 
		   ||  Application.platform == RuntimePlatform.WindowsWebPlayer)
		offsetPosition = offsetPositionWin;
		
		if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor 
		   ||  Application.platform == RuntimePlatform.OSXWebPlayer)
		offsetPosition = offsetPositionMac;
	
	}
	
	void OnDisable() {
		ReleaseMaterial();
	}
	
	/// <summary>
	/// Begins a BlendIn transition over the time specified and calls the onFinish function when the transition ends.
	/// </summary>
	/// <param name="focus">Transform object to be focused in the world</param>
	/// <param name="offset">World position offset</param>
	/// <param name="timeSeconds">Ease time</param>
	/// <param name="onFinish">Callback method</param>
	public void BlendIn(Transform focus, Vector3 offset, float timeSeconds, System.Action onFinish) {
		transformFollow = focus;
		offsetPosition = offset;
		
		BlendIn(timeSeconds, onFinish);
	}
	
	/// <summary>
	/// Begins a BlendIn transition over the time specified and calls the onFinish function when the transition ends.
	/// </summary>
	/// <param name="focus">World position to be focused</param>
	/// <param name="timeSeconds">Ease time</param>
	/// <param name="onFinish">Callback method</param>
	public void BlendIn(Vector3 focus, float timeSeconds, System.Action onFinish) {
		// With no transform to follow, the focus itself becomes the offset, since OnRenderImage
		// adds offsetPosition to a zero vector.
		this.transformFollow = null;
		this.offsetPosition = focus;
		
		BlendIn(timeSeconds, onFinish);
	}
	
	/// <summary>
	/// Begins a BlendIn transition with the default time.
	/// This method can be invoked via SendMessage.
	/// </summary>
	public void BlendInMessage() {
		BlendIn(defaultBlendTime, null);
	}
	
	/// <summary>
	/// Begins a BlendIn transition with no callback
	/// </summary>
	/// <param name="timeSeconds">Ease time</param>
	public void BlendIn(float timeSeconds) {
		BlendIn(timeSeconds, null);
	}
	
	/// <summary>
	/// Begins a BlendIn transition over the time specified and calls the onFinish function when the transition ends.
	/// </summary>
	/// <param name="timeSeconds">Ease time</param>
	/// <param name="onFinish">Callback method</param>
	public void BlendIn(float timeSeconds, System.Action onFinish) {
		// Times under 0.01 s jump straight to full strength and call onFinish at once, avoiding a
		// huge or infinite blendStep.
		if (timeSeconds < 0.01f) {
			isBlending = false;
			effectStrength = 1;
			if (onFinish!= null) {
				onFinish();
			}
		} else {
			isBlending = true;
			blendStep = 1.0f / timeSeconds;
			// A new blend replaces any pending callback; the replaced callback is never invoked.
			finishBlendingAction = onFinish;
		}
	}
	
	/// <summary>
	/// Begins a BlendOut transition with the default time.
	/// This method can be invoked via SendMessage.
	/// </summary>
	public void BlendOutMessage() {
		BlendOut(defaultBlendTime, null);
	}
	
	/// <summary>
	/// Begins a BlendOut transition with no callback
	/// </summary>
	/// <param name="timeSeconds">Ease time</param>
	public void BlendOut(float timeSeconds)
	{
		BlendOut(timeSeconds, null);
	}
	
	/// <summary>
	/// Begins a BlendOut transition over the time specified and calls the onFinish function when the transition ends.
	/// </summary>
	/// <param name="timeSeconds">Ease time</param>
	/// <param name="onFinish">Callback method</param>
	public void BlendOut(float timeSeconds, System.Action onFinish)
	{
		// Times under 0.01 s switch the effect off at once and call onFinish immediately.
		if (timeSeconds < 0.01f) {
			isBlending = false;
			effectStrength = 0;
			if (onFinish!= null) {
				onFinish();
			}
		} else {
			isBlending = true;
			blendStep = -1.0f / timeSeconds;
			finishBlendingAction = onFinish;
		}
	}
	
	/// <summary>
	/// Checks the state of the effect
	/// </summary>
	void Update()
	{
		if (isBlending) {
			// Strength changes linearly and the blend ends on the first frame it reaches 0 or 1;
			// clamping removes overshoot from a long frame before the callback runs.
			effectStrength += blendStep * Time.deltaTime;
			if (effectStrength <= 0 || effectStrength >= 1) {
				isBlending = false;
				effectStrength = Mathf.Clamp01(effectStrength);
				if (finishBlendingAction!= null) {
					finishBlendingAction();
				}
			}
		}
	}
	
	/// <summary>
	/// Called by camera to apply image effect
	/// </summary>
	/// <param name="source">The origin texture.</param>
	/// <param name="destination">The destination for the post processed image.</param>
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// Clamped here too because effectStrength is public and can be set directly from the
		// inspector or other scripts.
		effectStrength = Mathf.Clamp01(effectStrength);
		// Below 0.001 the image is copied unchanged and the shader pass is skipped.
		if (effectStrength < 0.001f)
		{
			Graphics.Blit(source, destination);
			return;
		}
		
		materialGrayscaleCircle.SetFloat("_effectStrength", effectStrength);
		
		// Negative values are mirrored and the result is capped at 0.99, so the gradient always
		// starts inside the radius.
		innerRadius = Mathf.Min(Mathf.Abs(innerRadius), 0.99f);
		materialGrayscaleCircle.SetFloat("_innerRadius", innerRadius);
		
		// The radius is kept at no less than 0.01 of the screen height.
		radius = Mathf.Max(radius, 0.01f);
		materialGrayscaleCircle.SetFloat("_radius", radius);
		
		Vector3 screenPosition = Vector3.zero;
		if (transformFollow != null) {
			screenPosition = transformFollow.position;
		}
		screenPosition += offsetPosition;
		
		// On Windows platforms the vertical coordinate is flipped before it reaches the shader;
		// other platforms pass it unchanged.
		bool upSideDown = Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor 
		||  Application.platform == RuntimePlatform.WindowsWebPlayer;
		
		Vector3 viewportPoint = camera.WorldToViewportPoint(screenPosition);
		// Viewport 0..1 maps to -1..1. A viewport y of 0.25 gives -0.5, or 0.5 when flipped (1 -
		// 0.25 = 0.75, times 2 minus 1). z passes through unchanged.
		materialGrayscaleCircle.SetVector("_screenOffset", new Vector4(viewportPoint.x * 2 - 1, upSideDown ? (1f - viewportPoint.y) * 2 - 1 : (viewportPoint.y * 2 - 1), viewportPoint.z, 0));
			
		Graphics.Blit (source, destination, materialGrayscaleCircle);
	}
}
