using UnityEngine;

public class RoomConnector : MonoBehaviour 
{
	private Transform m_transform;

	/// <summary>
	/// Whether this instance is connected to other room.
	/// </summary>
	/// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
	public bool IsConnected { get; set; }


	// Use this for initialization
	void Start () 
	{
		m_transform = transform;
		IsConnected = false;
	}


	/// <summary>
	/// Gets the direction vector from room. Whether return value has negative Z coordinate or positive Z coordinate.
	/// </summary>
	/// <returns>Direction vector.</returns>
	public Vector3 GetDirectionVectorFromRoom()
	{
		if (m_transform == null)
			m_transform = transform;

		// The direction is taken from the parent, so a connector must be a direct child of the
		// connector root at the room's center.
		Vector3 directionVector = m_transform.position - m_transform.parent.position;
		directionVector = directionVector.normalized;
		// Z is flipped so a positive value matches a rising grid row.
		directionVector.z = -directionVector.z;
		
		return directionVector;
	}

	/// <summary>
	/// Converts GetDirectionVectorFromRoom return value to GameDefine.Direction enum for easy handling.
	/// </summary>
	/// <returns>The direction.</returns>
	public GameDefine.Direction GetDirectionFromRoom()
	{
		return Utility.VectorToDirection(GetDirectionVectorFromRoom());
	}
}
