/*
 * Holds one ad's lifecycle: state, load start and finish times, load and show arguments and a
 * session id; Destroy is an empty hook for subclasses.
 */
using System;
using DORLABEX.Config;
using UnityEngine;

namespace DORLABEX.Advertisement
{	
	public class AdContainer<TL, TP>
		where TL : ArgLoadAd
		where TP : ArgShowAd
	{
		public virtual void Destroy() { }

		public AdState state { get; set; } 
		public DateTime loadStartTime { get; set; } 
		public DateTime loadDoneTime;

		public TL loadArg { get; set; }
		public TP playArg { get; set; }
		public int sessionID { get; set; }
	}
}
