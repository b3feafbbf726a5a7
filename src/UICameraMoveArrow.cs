/*
 * Moves one or more transforms at a steady rate along a fixed direction while a flag is on.
 * MoveCamera and StopCamera only switch that flag, so they suit press and release events, and
 * Update applies the movement each frame. With no targets assigned, the main camera is used.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICameraMoveArrow : MonoBehaviour
{

	[SerializeField]
	private List<Transform>	m_moveTarget;

	[SerializeField]
	private float	m_moveSpeed;

	private bool	m_isMoving = false;

	[SerializeField]
	private Vector3	m_moveDirection = Vector3.zero;


	
	private void Start()
	{
		// An empty list falls back to the main camera, so the component works without any
		// inspector setup.
		if(m_moveTarget.Count <= 0)
		{
			m_moveTarget.Add(Camera.main.transform);
		}

	}

	public void MoveCamera()
	{
		m_isMoving = true;
	}

	public void StopCamera()
	{
		m_isMoving = false;
	}


	private void Update()
	{
		if(m_isMoving)
		{
			int count = m_moveTarget.Count;
			for(int i = 0; i < count; ++i)
			{
				UpdateMove(m_moveTarget[i]);
			}
		}
	}

	private void UpdateMove(Transform target)
	{
		// Scaling by Time.deltaTime makes the speed per second, not per frame: direction (1,0,0)
		// and speed 5 move 5 units a second, about 0.083 per frame at 60 fps.
		target.position	= target.position + m_moveDirection * (m_moveSpeed * Time.deltaTime);
	}



}
