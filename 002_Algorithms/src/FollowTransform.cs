/*
 * Each frame copies a target's position onto this object, and also its forward direction if
 * faceForward is set; with no target nothing moves.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour
{
  [SerializeField] private Transform targetTransform;
  [SerializeField] private bool faceForward;

  private void Update()
  {
    if (targetTransform != null)
    {
      transform.position = targetTransform.position;
      if (faceForward)
      {
        transform.forward = targetTransform.forward;
      }
    }
  }
}
