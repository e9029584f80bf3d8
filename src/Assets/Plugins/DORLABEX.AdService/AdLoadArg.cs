/*
 * Base load argument whose JSON overwrite hook does nothing unless a subclass overrides it.
 */
using DORLABEX.Config;
using UnityEngine;

namespace DORLABEX.Advertisement
{	
	public class AdLoadArg
	{
		public virtual void FromJsonStringOverwrite(string jsonStr)
		{
		}
	}
}
