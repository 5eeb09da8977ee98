/*
 * Runs a brightness, saturation and contrast shader over the camera image, also in edit mode; it
 * copies the image unchanged when no shader is set, and Awake fits this camera and a child
 * BGCamera to GUIState.CameraDisplay.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderImage : MonoBehaviour {

	public Shader curShader;
	private Material curMaterial;
	
	// Called to create the material on the fly
	private Material material 
	{
		get 
		{
			if (curMaterial == null) 
			{
				curMaterial = new Material(curShader);
				// Hidden and not saved, so it lives only in memory; OnDisable destroys it and this
				// getter rebuilds it on next use.
				curMaterial.hideFlags = HideFlags.HideAndDontSave;
			}
			return curMaterial;
		}
	}
	
	private void Awake()
	{
		GetComponent<Camera>().rect = GUIState.CameraDisplay;
		Transform bgCamera = transform.Find( "BGCamera" );
		
		if ( bgCamera != null )
		{
			bgCamera.GetComponent<Camera>().rect = GUIState.CameraDisplay;
		}
	}

	// Initialize
	public float brightnessAmount = 1;
	public float saturationAmount = 1;
	public float contrastAmount = 1;
	
	private void Start()
	{
		if ( !SystemInfo.supportsImageEffects )
		{
			enabled = false;
			return;
		}
        
        // Maps the stored setting to a factor: Brightness 5 gives 1.0, and Update clamps the
        // result to between 0 and 1.5.
        brightnessAmount = ( GameState.Brightness / 10f ) + 0.5f;
	}
	
	void OnRenderImage( RenderTexture sourceTexture, RenderTexture destTexture )
	{
		if ( curShader != null ) 
		{
			material.SetFloat( "_BrightnessAmount", brightnessAmount );
			material.SetFloat( "_SaturationAmount", saturationAmount );
			material.SetFloat( "_ContrastAmount", contrastAmount );
			
			Graphics.Blit( sourceTexture, destTexture, material );
		} 
		else 
		{
			Graphics.Blit( sourceTexture, destTexture );
		}
	}
	
	private void Update () 
	{
		brightnessAmount = Mathf.Clamp( brightnessAmount, 0f, 1.5f );
		saturationAmount = Mathf.Clamp( saturationAmount, 0f, 2f );
		contrastAmount = Mathf.Clamp( contrastAmount, 0f, 3f );
	}
	
	void OnDisable () 
	{
		if ( curMaterial )
			DestroyImmediate( curMaterial );
	}
}
