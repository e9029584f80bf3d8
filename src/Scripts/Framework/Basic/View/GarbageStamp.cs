/*
 * Empty marker component, at most one per GameObject, with no behaviour of its own.
 */
using UnityEngine;

namespace DORLABEX.View {

	[DisallowMultipleComponent]
	public class GarbageStamp : MonoBehaviour {
	}
}
