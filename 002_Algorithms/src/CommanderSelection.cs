/*
 * Button handler that passes its configured commander to the CommanderUIManager singleton when
 * clicked.
 */
using UnityEngine;

public class CommanderSelection : MonoBehaviour
{
    public CommanderCharacter m_Character;

    public void OnClick_SelectCommander()
    {
        MonoBehaviourSingleton<CommanderUIManager>.Instance.SelectCommander(m_Character);
    }
}
