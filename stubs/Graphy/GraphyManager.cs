// Stand-in for Graphy (Tayx.Graphy.GraphyManager): the module position and state enums the Graphy UI interfaces in src use.
using UnityEngine;

namespace Tayx.Graphy
{
	public class GraphyManager : MonoBehaviour
	{
		public enum ModuleState { FULL, TEXT, BASIC, BACKGROUND, OFF }
		public enum ModulePosition { TOP_RIGHT, TOP_LEFT, BOTTOM_RIGHT, BOTTOM_LEFT, FREE }
	}
}
