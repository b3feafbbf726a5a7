/*
 * Holds one message string, empty until Setup stores a row's text.
 */
using UnityEngine;

public class MessageData
{
	public MessageData()
	{
		Message = string.Empty;
	}

	public string Message { get; set; }

	public void Setup(string message)
	{
		Message = message;
	}
}
