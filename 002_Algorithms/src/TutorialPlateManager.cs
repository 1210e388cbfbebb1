/*
 * Only holds an inspector-assigned tutorial plate prefab; it has no behaviour.
 */
using UnityEngine;

public class TutorialPlateManager : MonoBehaviour 
{
	public GameObject m_TutorialPlatePrefab;

}
