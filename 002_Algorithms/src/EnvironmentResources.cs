/// <summary>
/// Kind of environment resource held by a pathing-matrix region (PathingManager.m_ResourceReferences).
/// The code names no member.
/// </summary>
public enum EnvironmentResources
{
}
