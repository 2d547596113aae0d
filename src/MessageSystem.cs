/*
 * Keeps a rolling list of at most MessageLimit distinct messages, newest last. Each time one is
 * added, it writes them joined by newlines into a UI text and plays a sound unless the colour is
 * green. Other code reaches it through the static Instance set in Start.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MessageSystem : MonoBehaviour
{
	private static MessageSystem _instance;

	public Text MessageBox;

	private List<string> messages = new List<string>();

	public int MessageLimit = 6;

	private string lastMessageAdded = string.Empty;

	public static MessageSystem Instance
	{
		get
		{
			return _instance;
		}
	}

	// Use this for initialization
	public void Start()
	{
		if (_instance != null)
		{
			Debug.Log("A message system already exists! I am exiting.");
			Destroy(this.gameObject);
			return;
		}

		MessageSystem._instance = this;
	}

	public void AddMessage(string s, string color = "")
	{
		if (s == lastMessageAdded)
		{
			return;
		}

		if (color != string.Empty)
		{
			// The text is wrapped in a rich-text colour tag before the duplicate check, so the
			// same text in two colours counts as two messages.
			s = string.Format("<color=\"{0}\">{1}</color>", color, s);
		}

		foreach (string message in this.messages)
		{
			if (message == s)
			{
				return;
			}
		}

		this.messages.Add(s);

		while (this.messages.Count > this.MessageLimit)
		{
			this.messages.RemoveAt(0);
		}

		if (this.MessageBox != null)
		{
			string outMessage = this.messages[0];
			for (int i = 1; i < this.messages.Count; ++i)
			{
				outMessage += "\n" + this.messages[i];
			}
			this.MessageBox.text = outMessage;
		}

		if (color != "green")
		{
			SoundManager.Instance.PlayClip("Message");
		}
	}
}
