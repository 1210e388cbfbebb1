/*
 * Builds a homing path for a projectile. FindTarget reuses a cached m_Target if there is one.
 * Otherwise, when tower seeking is on, it picks the nearest living tower that is not the owner,
 * within m_SeekRadius on the horizontal plane. It can also skip towers of the owner's player, and
 * it caches the choice for later calls. CalculateCurvePath then walks up to 25 unit-length steps
 * from the origin, turning toward the target by at most m_MaxAngleCurve degrees per step. It stops
 * once the step lands within 1.5 units on both x and z.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class SeekerEffect : MonoBehaviour {
    public bool XInvert;
    public bool m_SeekTowers = true;
    public bool m_SeekUnits = true;
    public bool m_IgnoreFriendly = true;
    public float m_MinHeightForSeeking = 4f;
    public float m_SeekRadius = 15f;
    public float m_MaxAngleCurve = 35;
    public bool ZInvert;

    public Transform m_Target;

    /// <summary>
    /// Returns null when no tower qualifies. A cached m_Target is returned for without any further
    /// checks.
    /// </summary>
    public List<Vector3> FindTarget(Vector3 a_Position, TowerNode_Building a_Owner, 
                                    float a_CurrentRotation) {
        List<Vector3> _Path = null;
        if (m_Target != null) {
            return CalculateCurvePath(m_Target, a_Position, a_CurrentRotation);
        }

        // The radius is squared here, as it is compared with squared distances.
        float _XZDistanceSqr = m_SeekRadius * m_SeekRadius;
        Transform _Target = null;
        
        #region Seek Towers
        if (m_SeekTowers) {
            foreach (TowerNode_Building _Tower in GameManager.Instance.m_TowerList) {
                if (_Tower != null && _Tower.m_HitPoints != null && _Tower.m_HitPoints.m_CurrentHP > 0 && 
                _Tower != a_Owner) {
                    if (m_IgnoreFriendly && _Tower.m_HitPoints.PlayerID == a_Owner.m_HitPoints.PlayerID) {
                        continue;
                    }
                    // determine the closest one to the owner
                    float _SqrMagnitude = (new Vector3(a_Position.x, 
                                                       _Tower.transform.position.y, 
                                                       a_Position.z) - 
                                           _Tower.transform.position).sqrMagnitude;
                    // if this tower is even closer to the owner, seek this one
                    if (_SqrMagnitude < _XZDistanceSqr) {
                        // The limit shrinks to the best distance found, and the strict comparison
                        // keeps the first of equally close towers.
                        _XZDistanceSqr = _SqrMagnitude;
                        _Target = _Tower.transform;
                    }
                }
            }
        }
        #endregion Seek Towers
        if (_Target != null) {
            m_Target = _Target;
            return CalculateCurvePath(m_Target, a_Position, a_CurrentRotation);
        }
        return _Path;
    }

    public List<Vector3> CalculateCurvePath(Transform a_Target, Vector3 a_Origin, float a_CurrentRotation) {
        List<Vector3> _PathposePoints = new List<Vector3>();
        Vector3 _Pos = a_Origin;

        for (int i = 0; i < 25; i++) {
            // calculate the angle we would need to move on
            float _TargetingBearing = 180 / Mathf.PI *
                                          Mathf.Atan2(a_Target.position.z - _Pos.z, a_Target.position.x - _Pos.x);
            if (_TargetingBearing < 0) {
                _TargetingBearing += 360;
            }
            float _AngleToNeedToMove = _TargetingBearing - a_CurrentRotation;
            
			// Takes the shorter turn. For example, a bearing of 10 with rotation 350 gives -340,
			// which becomes +20.
			if(Mathf.Abs(_AngleToNeedToMove) > 180)
			{
				_AngleToNeedToMove -= 360 * Mathf.Sign(_AngleToNeedToMove);
			}
			
            // Caps the turn at m_MaxAngleCurve, keeping its sign. A zero difference gives NaN
            // here, but the next check replaces it with 0 whenever the cap is nonzero.
            float _Modified = m_MaxAngleCurve * (_AngleToNeedToMove / Mathf.Abs(_AngleToNeedToMove));

            if (Mathf.Abs(_AngleToNeedToMove) < Mathf.Abs(m_MaxAngleCurve)) {
                _Modified = _AngleToNeedToMove;
            }

            a_CurrentRotation += _Modified;
            // Keeps the rotation in the range (0, 360].
            if (a_CurrentRotation <= 0) {
                a_CurrentRotation = 360 + a_CurrentRotation;
            }
			
			if (a_CurrentRotation > 360)
			{
				a_CurrentRotation -= 360;
			}

            // Each step has length 1 along the current rotation, and the invert flags mirror the x
            // or z axis.
            float _EH = Mathf.Cos(a_CurrentRotation * Mathf.PI / 180 ) * (XInvert ? -1 : 1);
            float _EV = Mathf.Sin(a_CurrentRotation * Mathf.PI / 180 ) * (ZInvert ? -1 : 1);
            _Pos.x += 1 * _EH;
            _Pos.z += 1 * _EV;

            // To create the effect of a curved projectil, each projectile is corrected slightly
            _PathposePoints.Add(new Vector3(_Pos.x, _Pos.z, Quaternion.Euler(0, a_CurrentRotation, 0).y));
            if (Mathf.Abs(a_Target.position.x - _Pos.x) <= 1.5f) {
                if (Mathf.Abs(a_Target.position.z - _Pos.z) <= 1.5f) {
                    break;
                }
            }
        }
        return _PathposePoints;
    }
}
