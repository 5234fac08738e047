// Stand-in for the TouchScript plug-in: src only imports its namespaces (Reverse.cs uses none of its
// members), so the Gestures namespace holds just its base type and the namespaces exist.
namespace TouchScript.Gestures
{
	public abstract class Gesture : UnityEngine.MonoBehaviour { }
}
