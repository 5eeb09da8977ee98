using UnityEngine;

/// <summary>
/// Script for moving obstacles in a specified direction.
/// </summary>
public class ConstantMove : MonoBehaviour 
{
	public Vector3 Direction;
	
	private void Update()
	{
		// Moves by Direction every frame, so speed depends on frame rate.
		transform.position += Direction;
	}
}
