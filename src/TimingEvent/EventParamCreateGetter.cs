/*
 * Wraps a single EventParam in the public field created_event_param.
 */
using UnityEngine;

namespace TimingEvent
{
	public struct EventParamCreateGetter
	{
		public EventParam created_event_param;
	}
}
