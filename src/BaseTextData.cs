/*
 * Holds one table row's text, empty until Setup stores a message.
 */
using UnityEngine;

public class BaseTextData
{
	public BaseTextData()
	{
		Message = string.Empty;
	}

	public string Message { get; set; }

	public virtual void Setup(string message)
	{
		Message = message;
	}
}
