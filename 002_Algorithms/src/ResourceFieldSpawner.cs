/*
 * Scatters gold or gem props over a field at start. The field's x scale is taken as its size; the
 * scale is reset and the size is moved into the box collider. Random points in a circle are then
 * dropped onto layer 15 by raycast, and each hit gets a random element, a random yaw and a 0.3
 * local scale. The field's own renderer is hidden afterwards.
 */
using UnityEngine;

public class ResourceFieldSpawner : MonoBehaviour
{
    public GameObject[] m_GoldFieldElements;
    public GameObject[] m_GemFieldElements;

    public bool m_isGemField;

    public float m_Density;

    protected Transform m_Transform;

    protected void Start()
    {
        m_Transform = this.transform;

        SpawnField(m_isGemField ? m_GemFieldElements : m_GoldFieldElements);
    }

    protected void SpawnField(GameObject[] a_Elements)
    {
         float fullSize = m_Transform.localScale.x;

         // After the reset, spawned children keep their assigned local scale, and the collider
         // size alone keeps the field's footprint.
         m_Transform.localScale = Vector3.one;

         (GetComponent<Collider>() as BoxCollider).size = Vector3.one * fullSize;

         // Density is squared and rounded up. For example, density 2.5 gives 6.25 and so 7
         // attempts.
         for (int i = 0; i < Mathf.CeilToInt(m_Density * m_Density); ++i)
         {
             // Points lie inside a circle whose radius is half the size, so the square collider's
             // corners receive none.
             Vector2 randomPlacement = UnityEngine.Random.insideUnitCircle * (fullSize * 0.5f);
             Vector3 newItemPos = m_Transform.position + new Vector3(randomPlacement.x, 0.0f, randomPlacement.y);
             RaycastHit hitInfo;
             Physics.Raycast(newItemPos + Vector3.up * 10.0f, Vector3.down, out hitInfo, 20.0f, (1 << 15));
             newItemPos = hitInfo.point;

             // A missed raycast leaves the hit point at zero, so that attempt places nothing and
             // is not retried.
             if (newItemPos != Vector3.zero)
             {
                 int selectedElement = UnityEngine.Random.Range(0, a_Elements.Length);
                 GameObject newGO = GameObject.Instantiate(a_Elements[selectedElement], newItemPos, Quaternion.Euler(0.0f, Random.Range(0.0f, 360.0f), 0.0f)) as GameObject;
                 Transform t = newGO.transform;
                 t.parent = m_Transform;
                 t.localScale = Vector3.one * 0.3f;
             }
         }

        GetComponent<Renderer>().enabled = false;
    }
}
