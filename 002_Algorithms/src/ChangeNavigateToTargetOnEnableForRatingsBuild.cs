/*
 * On enable, overwrites a NavigateTo component's next sections with this object's own list, and
 * Reset tries to fill that reference via GetComponentIfNull.
 */
using UnityEngine;

public class ChangeNavigateToTargetOnEnableForRatingsBuild : MonoBehaviour
{
  [SerializeField] private NavigateTo m_NavigateToTarget;
  [SerializeField] public GameObject[] m_NewNextSection;

  private void Reset()
  {
    this.GetComponentIfNull(ref m_NavigateToTarget);
  }

  private bool IsRatingsBuild
  {
    // Fixed to true, so the swap in OnEnable depends only on having a target.
    get { return true; }
  }

  private void OnEnable()
  {
    if (IsRatingsBuild && m_NavigateToTarget != null)
    {
      m_NavigateToTarget.m_NextSection = m_NewNextSection;
    }
  }
}
