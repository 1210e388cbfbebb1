using UnityEngine;


/// <summary>
/// Allows a child object with all the desired components to be created, then use this
/// script to set the child's parent on awake.
/// </summary>
public class SetParentOnAwake : MonoBehaviour
{
    #region Variables (SerializeField)
    /// <summary>
    /// The target parent.
    /// </summary>
    [SerializeField] private Transform m_TargetParent;
    #endregion

    #region Monobehaviour Functions
    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        if (m_TargetParent != null)
        {
            transform.SetParent(m_TargetParent, true);
        }
    }
    #endregion
}
