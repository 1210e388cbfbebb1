/*
 * Slides a shared particle effect so that it sits beside this widget, offset by m_XOffset on x,
 * whenever the widget is hovered or selected. MoveParticle records this component as the effect's
 * latest owner in a static dictionary shared by every instance. It then starts a coroutine that
 * lerps the effect over m_MoveTime seconds and quits early once another instance claims the same
 * effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMoveParticleEffect : MonoBehaviour
{
    public Transform m_ParticleEffectToMove;
    public float m_XOffset = -175;
    public float m_MoveTime = 1;


    private Transform m_Transform;
    private GameObject m_GameObject;
    /// <summary>
    /// Keyed by the moved effect. The value is the instance whose move should win, so overlapping
    /// moves started by several widgets do not fight.
    /// </summary>
    private static Dictionary<Transform, UIMoveParticleEffect> m_CurrentlyMovingTransformDict = new Dictionary<Transform, UIMoveParticleEffect>();

    // Use this for initialization
    void Awake()
    {
        m_Transform = this.transform;
        m_GameObject = this.gameObject;
    }

    void OnHover(bool a_IsOver)
    {
        if (a_IsOver)
        {
            if (UICamera.selectedObject != null)
            {
                // Hovering clears any controller selection and tells the old selection it lost
                // hover, so only one widget appears highlighted.
                UICamera.selectedObject.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
                UICamera.selectedObject = null;
            }

            MoveParticle();
        }
    }

    void OnSelect(bool a_IsSelected)
    {
        if (a_IsSelected)
        {
            MoveParticle();
        }
    }

    private void MoveParticle()
    {
        m_CurrentlyMovingTransformDict[m_ParticleEffectToMove] = this;

        this.StartCoroutine(MoveParticleToSelection());
    }

    private IEnumerator MoveParticleToSelection()
    {
        if (m_ParticleEffectToMove != null)
        {
            Vector3 _StartPosition = m_ParticleEffectToMove.localPosition;
            Vector3 _EndPosition = m_Transform.localPosition;
            _EndPosition.x += m_XOffset;

            float _TimeElapsed = 0;
            float _PercentComplete = 0;

            // The start and end points are taken before this one-frame wait and are not refreshed
            // afterwards.
            yield return null;

            while (_TimeElapsed < m_MoveTime)
            {
                if (m_CurrentlyMovingTransformDict[m_ParticleEffectToMove] != this)
                {
                    yield break;
                }

                // Under the controller scheme, losing the selection cancels the move. Under other
                // schemes the move carries on.
                if (UICamera.selectedObject != this.m_GameObject && UICamera.currentScheme == UICamera.ControlScheme.Controller)
                {
                    // Selected object is not this panel and last control scheme wasn't a mouse, so exit out
                    yield break;
                }

                _TimeElapsed += Time.deltaTime;
                _PercentComplete = Mathf.Clamp01(_TimeElapsed / m_MoveTime);

                m_ParticleEffectToMove.localPosition = Vector3.Lerp(_StartPosition, _EndPosition, _PercentComplete);

                yield return null;
            }

            // Reached only when the loop runs to completion; an early exit leaves the effect
            // wherever it stopped.
            m_ParticleEffectToMove.localPosition = _EndPosition;
        }
    }
}
