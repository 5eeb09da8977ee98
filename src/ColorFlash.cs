using UnityEngine;

/// <summary>
/// Effects for modifying and changing object colors.
/// </summary>
public class ColorFlash : MonoBehaviour
{
	private float _flashTime;
	private float _timer;
	
	private SpriteRenderer _renderer;
	
	private Color _color;
	private Color _baseColor;
	private bool _increasing = true;
	
	/// <summary>
	/// Initialize color & turn off.
	/// </summary>
	private void Start()
	{
		_renderer = GetComponent<SpriteRenderer>();
		_baseColor = _renderer.color;
		// Starts disabled; Flash turns it on and Update runs only while a flash is in progress.
		enabled = false;
	}
	
	private void OnEnable()
	{
		_timer = 0f;
	}
	
	/// <summary>
	/// Internal managing method for color flash.
	/// </summary>
	private void Update()
	{
		_timer += Time.deltaTime;
		
		// Gradually change first
		if ( _increasing )
		{
			// The lerp factor is clamped to 1 when the timer goes past the flash time.
			_renderer.color = Color.Lerp( _baseColor, _color, ( _timer / _flashTime ) );
			if ( _timer > _flashTime )
			{
				_increasing = false;
				_timer = 0f;
			}
		}
		// Then gradually back off
		else
		{
			// Returns to the colour read in Start; colour changes made elsewhere later are
			// overwritten.
			_renderer.color = Color.Lerp( _color, _baseColor, ( _timer / _flashTime ) );
			if ( _timer > _flashTime )
			{
				_increasing = true;
				enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Change an object's color quickly.
	/// </summary>
	/// <param name='color'>
	/// Color to change to.
	/// </param>
	public void QuickFlash( Color color )
	{
		// Example: 0.05 seconds up and 0.05 back, about a tenth of a second in total.
		Flash( color, 0.05f );
	}
	
	/// <summary>
	/// Changes an object's color slowly.
	/// </summary>
	/// <param name='color'>
	/// Color to change to.
	/// </param>
	public void SlowFlash( Color color )
	{
		Flash( color, 1f );
	}
	
	/// <summary>
	/// Changes color in specified amount of time.
	/// </summary>
	/// <param name='color'>
	/// Color to flash to.
	/// </param>
	/// <param name='time'>
	/// Time to flash in.
	/// </param>
	private void Flash( Color color, float time )
	{
		_flashTime = time;
		_color = color;
		// A new flash during a fade back resumes from the current phase, not from the start.
		_timer = 0f;
		enabled = true;
	}
}
