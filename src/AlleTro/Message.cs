/*
 * Shows a native Android message with a single "Ok" button and relays its closing to the wrapper's
 * OnComplete delegate.
 */
using System;
using UnityEngine;
using UnionAssets.FLE;

namespace AlleTro
{
	public class Message
	{
		public Action OnComplete = delegate{};

		public Message()
		{

		}

		public static Message Create(string title, string content)
		{
			Message wrapper = new Message();
			AndroidMessage message = AndroidMessage.Create(title, content, "Ok");
			message.OnComplete += wrapper.OnMessageComplete;

			return wrapper;
		}

		public void OnMessageComplete()
		{
			OnComplete();
		}
	}
}
