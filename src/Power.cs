using UnityEngine;

/// <summary>
/// Collects player power levels.
/// </summary>
public class Power : MonoBehaviour
{
	/// <summary>
	/// Power runs from 0 to 1; with PowerPerHit 0.1 about ten hits fill the bar.
	/// </summary>
	private float _maxPower = 1;
	
	public float CurrentPower { get; private set; }
	public bool IsFull { get { return CurrentPower >= _maxPower; } }
	/// <summary>
	/// Exact zero check; only EmptyBar or Awake set it back to zero.
	/// </summary>
	public bool IsEmpty { get { return CurrentPower == 0; } }
	
	public InGameHUD InGameHUD;
	
	public ParticleSystem Particles;
	
	public ColorFlash FlashComponent;
	
	public AudioClip FullSound;
	
	public float PowerPerHit = 0.1f;
	
	private void Awake()
	{
		CurrentPower = 0;
	}
	
	private void Start()
	{
		// Update UI
		InGameHUD.UpdateUI();
	}
	
	/// <summary>
	/// Hook for successfully hitting an enemy; building power.
	/// </summary>
	public void SuccessfulHit()
	{
		if ( CurrentPower >= _maxPower )
		{
			// At full power further hits are ignored, so FillBar effects do not repeat.
			return;
		}
		
		// Add power
		CurrentPower += PowerPerHit;
		
		// Full
		if ( CurrentPower >= _maxPower)
		{
			FillBar( true );
		}
		else
		{
			InGameHUD.UpdateUI();
		}
	}
	
	/// <summary>
	/// Empty bar, reset things and UI.
	/// </summary>
	public void EmptyBar()
	{
		CurrentPower = 0;
		Particles.Stop();
		InGameHUD.UpdateUI();
	}
	
	/// <summary>
	/// Fill bar, effects, and UI update.
	/// </summary>
	public void FillBar( bool playSound )
	{
		CurrentPower = _maxPower;
		FlashComponent.QuickFlash( new Color( 0f, 1f, 1f ) );
		Particles.Emit( 50 );
		Particles.Play();
		
		if ( playSound )
		{
			GameState.PlaySound( FullSound );
		}

		InGameHUD.UpdateUI();
	}
	
	/// <summary>
	/// Set power to a certain level & update relevant info.
	/// </summary>
	public void SetCurrentPower( float power )
	{
		// Zero is ignored here, so emptying must go through EmptyBar.
		if ( power != 0 )
		{
			CurrentPower = power;
			
			// Full
			if ( CurrentPower >= _maxPower)
			{
				// Restoring saved power skips the full sound but still flashes and emits
				// particles.
				FillBar( false );
			}
			else
			{
				InGameHUD.UpdateUI();
			}
		}
	}
}
