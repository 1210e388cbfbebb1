/*
 * Once, at Start, lowers every vertex of the wall mesh by the gap between the wall's origin height
 * and the ground height from EnvironmentManager, and then removes itself from the object.
 */
using UnityEngine;

public class ExperimentalWallDeformer : MonoBehaviour
{
	public int m_TerrainLayer;
	
	public bool m_useDebugRays;

	protected float m_LowestPointY;

	public MeshFilter m_WallMesh;
	public MeshFilter m_WallMeshLOD;

	protected void Start()
	{
		StartTest();
	}

	protected void StartTest()
	{
		// Reading .mesh gives this renderer its own mesh instance, so other walls sharing the
		// asset are not changed.
		Mesh wallmesh = m_WallMesh.mesh;

		Vector3[ ] wallverts = wallmesh.vertices;

		Transform t_WallTransform = m_WallMesh.gameObject.transform;
		Quaternion t_WallRotation = t_WallTransform.rotation;
		Vector3 t_WallLossyScale = t_WallTransform.lossyScale;

		Vector3 t_RayStart = Vector3.zero;

		float t_WallLossyScaleX = t_WallLossyScale.z;
		float t_WallLossyScaleYInverse = 1.0f / t_WallLossyScale.y;

		for ( int i = 0; i < wallverts.Length; i++ )
		{
			// Only the vertex z, scaled by the wall's z scale, is set, so each sample point lies
			// on the wall's local z axis through its origin.
			t_RayStart.z = wallverts[ i ].z * t_WallLossyScaleX;

			Vector3 t_Point = t_WallTransform.position + ( t_WallRotation * t_RayStart ); // Gives the "proper" world space position of the raycast

			// The world-space drop is turned into local units by dividing by the y scale. Example:
			// wall at y 5, ground at 3 and y scale 2 lowers the vertex by (5-3)/2 = 1 local unit.
			wallverts[ i ] = new Vector3( wallverts[ i ].x, wallverts[ i ].y - ( t_WallLossyScaleYInverse * ( t_WallTransform.position.y - MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition( t_Point.x, t_Point.z, false ) ) ), wallverts[ i ].z );
		}

		wallmesh.vertices = wallverts;
		wallmesh.RecalculateBounds();
		wallmesh.RecalculateNormals();

		// Destroys only this component; the deformed mesh stays.
		Destroy( this );
	}
}
