using UnityEngine;

/// <summary>
/// Audio functionality for global scripts & songs.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioHandler : MonoBehaviour 
{
    public AudioClip MenuMove;
    public AudioClip MenuSelect;
    public AudioClip MenuExit;
    
    public bool FirstLoaded { get; set; }
    
	private AudioSource _audio;
	
	private void Awake () 
	{
        // A fresh handler looks for older copies with the same name that survived a scene load.
        if ( !FirstLoaded )
        {
            GameObject[] other = GameObject.FindGameObjectsWithTag( "Singleton" );
            
            foreach ( GameObject obj in other )
            {
                if ( obj.name.Equals( name ) )
                {
                    AudioHandler handler = obj.GetComponent<AudioHandler>();
                    
                    if ( handler.FirstLoaded )
                    {
                        // Destroy is deferred to frame end, so the rest of Awake still runs and
                        // registers this copy.
                        Destroy( gameObject );
                    }
                }
            }
            
            FirstLoaded = true;
        }
        
		// Kept across scene loads so music keeps playing.
		DontDestroyOnLoad( gameObject );
		_audio = GetComponent<AudioSource>();
        
		GameState.RegisterAudioHandler( this );
	}
	
    /// <summary>
    /// Play a specified sound effect.
    /// </summary>
    /// <param name='clip'>
    /// Audio clip.
    /// </param>
	public void PlaySound( AudioClip clip )
	{
        // A null clip is ignored, so callers may pass unassigned clips.
        if ( clip != null )
        {
            _audio.PlayOneShot( clip );
        }
	}
	
    /// <summary>
    /// Play a specified song; if null, stops all current audio, and if loop, continue looping unil song change.
    /// </summary>
    /// <param name='clip'>
    /// Audio clip - song.
    /// </param>
    /// <param name='loop'>
    /// Boolean value whether to loop continuously.
    /// </param>
	public void PlaySong( AudioClip clip, bool loop = true )
	{
        // Stop current audio clips
        if ( clip == null )
        {
            _audio.Stop();
        }
        else if ( _audio.clip != clip || !_audio.isPlaying )
        {
            _audio.clip = clip;
            _audio.loop = loop;
            _audio.Play();
        }
	}
    
    /// <summary>
    /// Play default menu move sound.
    /// </summary>
    public void PlayMenuMove()
    {
        PlaySound( MenuMove );
    }
    
    /// <summary>
    /// Play default menu select sound.
    /// </summary>
    public void PlayMenuSelect()
    {
        PlaySound( MenuSelect );
    }
    
    /// <summary>
    /// Play default menu pause / exit sound.
    /// </summary>
    public void PlayMenuExit()
    {
        PlaySound( MenuExit );
    }
    
}
