/*
 * Tags a menu model object with the commander it depicts, so CommanderUIManager can match it.
 */
using UnityEngine;

public class CommanderMenuModel : MonoBehaviour
{
    public CommanderCharacter m_CommanderIdentity;
}
