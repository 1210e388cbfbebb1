/*
 * Updates a controller help panel to match the control type. For both slingshot variants it hides
 * the L2 and R2 groups and rewords the left-stick label; for every other type it shows them.
 */
using UnityEngine;

public class ControllerHelpDisplay : MonoBehaviour
{
	[SerializeField]
	private GameObject m_L2Group;

    [SerializeField]
    private GameObject m_R2Group;

	[SerializeField]
	private UILabel m_LeftStickLabel;

    private void Start()
    {
        // Applies the current setting first, then listens to the static event so later changes
        // update the panel until OnDestroy unsubscribes.
        OnControlTypeChanged(UserSettings.ControlType);

        UserSettings.OnControlTypeChanged += OnControlTypeChanged;
    }

    private void OnDestroy()
    {
        UserSettings.OnControlTypeChanged -= OnControlTypeChanged;
    }

    private void OnControlTypeChanged(ControlTypes a_ControlType)
    {
        if (a_ControlType == ControlTypes.SLINGSHOT || a_ControlType == ControlTypes.ISLINGSHOT)
        {
            m_L2Group.SetActive(false);
            m_R2Group.SetActive(false);
            m_LeftStickLabel.text = "Move Camera and Shot Power & Aiming";
        }
        else
        {
            m_L2Group.SetActive(true);
            m_R2Group.SetActive(true);
            m_LeftStickLabel.text = "Move Camera and Shot Aiming";
        }
    }

}
