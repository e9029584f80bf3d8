/*
 * Event record with a kind, ad type, play and load arguments, error code and message, all held in
 * private fields.
 */
using UnityEngine;

namespace DORLABEX.Advertisement
{	
	public class AdEvent
	{
		public enum EventType
		{
			LoadComplete,
			LoadError,
			PlayTimeout,
			Show,
			Closed,
			Initialized,
		}
		
		private EventType eventType;

		private AdType adType;

		private AdPlayArg playArg;

		private AdLoadArg loadArg;

		private int errorCode;

		private string errorMessage;
	}
}
