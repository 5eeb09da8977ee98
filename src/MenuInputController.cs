using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Menu input controller.
/// </summary>
/// This component is used by an Object to process input in the form of
/// calling methods on the object. See more information in Input_[name] methods
/// 
public class MenuInputController : MonoBehaviour 
{
	#region Editor Properties
	
	public float DelayBeforeInput;
	
	public float TimeBetweenInputs = 0.5f;

	public bool PlaySounds = true;
	
	#endregion
	
	#region Private Data Members
	
	float _inputTimer;

	bool _canProcessInput = true;

	bool _delayDone = true;
	
	#endregion

	public MenuInputController()
	{
		
	}
	
	void Start()
	{
		_inputTimer = 0;

		// A positive start delay blocks all input until it elapses, using unscaled time so it
		// works while the game is paused.
		if (DelayBeforeInput > 0) 
		{
			_canProcessInput = false;
			_delayDone = false;
		}
	}
	
	void Update()
	{
		if (_canProcessInput) 
		{
			ProcessInput();
		} 
		else if (_delayDone) 
		{
			// After each handled input, more input is only taken once everything is released or
			// TimeBetweenInputs of holding passes, which paces held keys.
			if (!IsAnyInputPressed()) 
			{
				_canProcessInput = true;
				_inputTimer = 0;
			} 
			else 
			{
				_inputTimer += Time.unscaledDeltaTime;
				if (_inputTimer >= TimeBetweenInputs) 
				{
					_canProcessInput = true;
					_inputTimer = 0;
				}
			}
		} 
		else
		{
			// passed in DelayBeforeInput - so is waiting for the delay time
			_inputTimer += Time.unscaledDeltaTime;
			if (_inputTimer >= DelayBeforeInput) 
			{
				_canProcessInput = true;
				_delayDone = true;
				_inputTimer = 0;
			}
		}
		
	}

	void ProcessInput()
	{
		// Each check is separate, so one frame can send several inputs such as a diagonal.
		if (CrossPlatformInputManager.GetAxisRaw("Horizontal") < -0.1f) 
		{
			Process("Left");
			PlayMenuMove();
		}
		
		if (CrossPlatformInputManager.GetAxisRaw("Horizontal") > 0.1f) 
		{
			Process("Right");
			PlayMenuMove();
		}
		
		if (CrossPlatformInputManager.GetAxisRaw("Vertical") > 0.1f) 
		{
			Process("Up");
			PlayMenuMove();
		}
		
		if (CrossPlatformInputManager.GetAxisRaw("Vertical") < -0.1f) 
		{
			Process("Down");
			PlayMenuMove();
		}
		
		if (CrossPlatformInputManager.GetButtonDown("Jump") || CrossPlatformInputManager.GetButtonDown("Attack")) 
		{
			Process("Activate");
			
			if (PlaySounds)
			{
				GameState.PlayMenuSelect();
			}
		}
		
		if (CrossPlatformInputManager.GetButtonDown("Escape")) 
		{
			Process("Back");
			
			if (PlaySounds)
			{
				GameState.PlayMenuExit();
			}
		}
	}

	void PlayMenuMove()
	{
		if (PlaySounds)
		{
			GameState.PlayMenuMove();
		}
	}
	
	void Process(string input)
	{
		// Input_ methods are called by name on every component of this object; receivers are
		// optional.
		SendMessage("Input_" + input, SendMessageOptions.DontRequireReceiver);
		
		_canProcessInput = false;
	}
	
	bool IsAnyInputPressed()
	{
		return CrossPlatformInputManager.GetAxisRaw("Horizontal") != 0
		|| CrossPlatformInputManager.GetAxisRaw("Vertical") != 0
		|| CrossPlatformInputManager.GetButton("Jump")
		|| CrossPlatformInputManager.GetButton("Attack")
		|| CrossPlatformInputManager.GetButton("Escape");
	}


	/// <summary>
	/// Restarts the start delay, or without one the post-input wait, which forces a release or a
	/// TimeBetweenInputs hold before input is read again.
	/// </summary>
	public void ResetInputDelay()
	{
		_delayDone = DelayBeforeInput <= 0;
		_canProcessInput = false;
		_inputTimer = 0;
	}
}
