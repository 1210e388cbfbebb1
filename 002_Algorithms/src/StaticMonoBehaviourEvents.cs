using UnityEngine;

/// <summary>
/// Always-alive component, kept across scene loads, on which static code and short-lived objects
/// start coroutines that must outlive them.
/// </summary>
public class StaticMonoBehaviourEvents : MonoBehaviourSingletonPersistent<StaticMonoBehaviourEvents>
{
}
