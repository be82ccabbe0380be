// Stand-in for Unity (UnityEngine.Audio): AudioMixerGroup, an asset that sources are routed to; nothing is mixed.
namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
}
