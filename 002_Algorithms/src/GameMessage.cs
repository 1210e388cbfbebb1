/*
 * Builds a chat message from ordered content parts plus optional sender and subject player fields,
 * converts it to and from JSON text, and renders it as display text. Instances come only from
 * Create or FromJson. Senders set player fields, append parts with AddMessageContentPart and call
 * ToJsonString; receivers call FromJson and read MessageString. The JSON has Version and
 * MessageType at the root and a Data object holding the player fields and a Content array of
 * Type/Data pairs, with every number written as a string. The display-name delegate is static, so
 * one registration serves every message.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using SimpleJSON;

// Represents a textual message which can contain the following content:
// - Zero or one preset texts
// - Zero or many UICONST_SPRITE names representing images in the message
public class GameMessage
{
    /// <summary>
    /// Written as Version by GenerateJsonHeader. FromJson rejects any text whose Version is greater
    /// than this, so raising it makes older readers drop newer messages.
    /// </summary>
    private const int                       MESSAGE_FORMAT_VERSION                          = 1;
    /// <summary>
    /// Names the object that holds the player fields and the content array. It is the same text as
    /// MESSAGE_NODE__MESSAGE_CONTENT_PART_DATA, but the two are used at different depths: this one
    /// at the root, the other inside each content part.
    /// </summary>
    private const string                    MESSAGE_NODE__DATA_ROOT                         = "Data";
    /// <summary>
    /// Must stay equal to MESSAGE_NODE__MESSAGE_CONTENT, because FromJson reads the array with this
    /// name while GenerateJsonMessageContent writes it with the other.
    /// </summary>
    private const string                    MESSAGE_NODE__CONTENT_ROOT                      = "Content";
    private const string                    MESSAGE_NODE__VERSION                           = "Version";
    private const string                    MESSAGE_NODE__MESSAGE_TYPE                      = "MessageType";
    private const string                    MESSAGE_NODE__SENDER_PLAYER_ID                  = "SenderPlayerID";
    private const string                    MESSAGE_NODE__SENDER_PLAYER_SCREEN_NAME         = "SenderPlayerScreenName";
    private const string                    MESSAGE_NODE__SUBJECT_PLAYER_ID                 = "SubjectPlayerID";
    private const string                    MESSAGE_NODE__SUBJECT_PLAYER_SCREEN_NAME        = "SubjectPlayerScreenName";
    private const string                    MESSAGE_NODE__MESSAGE_CONTENT                   = "Content";
    private const string                    MESSAGE_NODE__MESSAGE_CONTENT_PART_TYPE         = "Type";
    private const string                    MESSAGE_NODE__MESSAGE_CONTENT_PART_DATA         = "Data";

    /// <summary>
    /// Serialized as its integer value, so Unknown is 0 and QuickChatMessage is 1 in the JSON;
    /// reordering the members changes what existing text means. Create and FromJson both refuse
    /// Unknown.
    /// </summary>
    public enum                             MessageType                                     { Unknown,
                                                                                              QuickChatMessage }
    public readonly MessageType             m_MessageType;


    /// <summary>
    /// Placeholder inside text parts that GetMessageString swaps for the subject player's name.
    /// </summary>
    public const string                     REPLACE_STRING_PLAYER_NAME                      = "__PLAYER_NAME__";
    
    /// <summary>
    /// Returns false when no name is found for the ID; GetMessageString then leaves the placeholder
    /// in the output.
    /// </summary>
    public delegate bool                    Delegate_GetPlayerDisplayNameFromPlayerID       (int a_PlayerID, out string a_PlayerDisplayName);
    /// <summary>
    /// Static, so it is shared by every message. It must be set before displaying any message that
    /// has a subject ID but no subject screen name.
    /// </summary>
    private static Delegate_GetPlayerDisplayNameFromPlayerID m_GetPlayerNameDelegate;

    /// <summary>
    /// -1 means unset. GenerateJsonMessageContent writes an ID only when it is above -1, and
    /// GetMessageString uses IDs only under that same test.
    /// </summary>
    private int                             m_SenderPlayerID                                = -1;
    private string                          m_SenderPlayerScreenName                        = null;
    private int                             m_SubjectPlayerID                               = -1;
    private string                          m_SubjectPlayerScreenName                       = null;

    // Content
    private List<GameMessageContentPart>    m_GameMessageContent                            = new List<GameMessageContentPart>();
    
    //
    // Constructor(s)/destructor(s)
    //
    private GameMessage(MessageType a_MessageType)
    {
        // The constructor is private so that Create's Unknown check cannot be bypassed.
        m_MessageType = a_MessageType;
    }

    // -----------------------------------------------------

    // BEGIN STATIC MEMBERS ==================================
    //
    // Public static function(s)/method(s)
    //
    public static bool SetGetPlayerNameDelegate(Delegate_GetPlayerDisplayNameFromPlayerID a_Delegate)
    {
        // Replaces any earlier delegate and always reports success.
        m_GetPlayerNameDelegate = a_Delegate;
        return true;
    }

    public static void ClearGetPlayerNameDelegate()
    {
        m_GetPlayerNameDelegate = null;
    }
    // END STATIC MEMBERS ====================================




    // BEGIN INSTANCE/LOCAL MEMBERS ==========================
    //
    // Public accessor(s)/mutator(s)
    //

    // READ-ONLY: Get string message value from this message object
    public string MessageString { get { return GetMessageString(); } }

    public void SetSenderPlayerID(int a_SenderPlayerID) { m_SenderPlayerID = a_SenderPlayerID; }
    public void SetSenderPlayerScreenName(string a_SenderPlayerScreenName) { m_SenderPlayerScreenName = a_SenderPlayerScreenName; }

    public void SetSubjectPlayerID(int a_SubjectPlayerID) { m_SubjectPlayerID = a_SubjectPlayerID; }
    public void SetSubjectPlayerScreenName(string a_SubjectPlayerScreenName) { m_SubjectPlayerScreenName = a_SubjectPlayerScreenName; }

    //
    // Public method(s)
    //

    // Add integer value to list of message content parts
    public bool AddMessageContentPart(GameMessageContentPart.PartType a_PartType, int a_Data)
    {
        // Create returns null only for PartType.Unknown, which is the only failure here. Parts are
        // appended, so they keep the order in which they were added.
        GameMessageContentPart messageContent = GameMessageContentPart.Create(a_PartType, a_Data);
        if (messageContent == null) return false;
        m_GameMessageContent.Add(messageContent);
        return true;
    }

    // -----------------------------------------------------

    // Add string value to list of message content parts
    public bool AddMessageContentPart(GameMessageContentPart.PartType a_PartType, string a_Data)
    {
        GameMessageContentPart messageContent = GameMessageContentPart.Create(a_PartType, a_Data);
        if (messageContent == null) return false;
        m_GameMessageContent.Add(messageContent);
        return true;
    }

    // -----------------------------------------------------
    //
    // Generate message from components
    //
    public string ToJsonString()
    {
        // Header and content are added to the same root in that order. If either step fails the
        // whole text is dropped and null is returned, even though the header was already added.
        JSONNode rootNode = new JSONClass();
        if (!GenerateJsonHeader(rootNode))                      // Header/meta-data
        {
            return null;
        }
        if (!GenerateJsonMessageContent(rootNode))                     // Message content
        {
            return null;
        }
        return rootNode.ToString();
    }

    // -----------------------------------------------------

    private bool GenerateJsonHeader(JSONNode a_RootNode)
    {
        // Safety check(s)
        if (a_RootNode == null) return false;
        a_RootNode.Add(MESSAGE_NODE__VERSION, MESSAGE_FORMAT_VERSION.ToString());
        a_RootNode.Add(MESSAGE_NODE__MESSAGE_TYPE, ((int)m_MessageType).ToString());
        return true;
    }

    // -----------------------------------------------------

    private bool GenerateJsonMessageContent(JSONNode _RootNode)
    {
        // Safety check(s)
        if (_RootNode == null) return false;
        // A message with no parts is not serialized, which makes ToJsonString return null.
        // FromJson likewise refuses an empty Content array, so both sides agree.
        if (m_GameMessageContent.Count < 1) return false;

        JSONNode dataNode = new JSONClass();
        if (dataNode == null) return false;
        _RootNode.Add(MESSAGE_NODE__DATA_ROOT, dataNode);

        // Each player field is written only when set, so FromJson treats every one as optional.
        // IDs are written as strings, e.g. sender 7 becomes "7".
        if (m_SenderPlayerID > -1)                                                              dataNode.Add(MESSAGE_NODE__SENDER_PLAYER_ID, m_SenderPlayerID.ToString());
        if (!string.IsNullOrEmpty(m_SenderPlayerScreenName))                                    dataNode.Add(MESSAGE_NODE__SENDER_PLAYER_SCREEN_NAME, m_SenderPlayerScreenName);
        if (m_SubjectPlayerID > -1)                                                             dataNode.Add(MESSAGE_NODE__SUBJECT_PLAYER_ID, m_SubjectPlayerID.ToString());
        if (!string.IsNullOrEmpty(m_SubjectPlayerScreenName))                                   dataNode.Add(MESSAGE_NODE__SUBJECT_PLAYER_SCREEN_NAME, m_SubjectPlayerScreenName);

        JSONArray contentArray = new JSONArray();
        if (contentArray == null) return false;
        dataNode.Add(MESSAGE_NODE__MESSAGE_CONTENT, contentArray);
        for (int i = 0; i < m_GameMessageContent.Count; ++i)
        {
            JSONNode partNode = new JSONClass();
            // Type is the PartType's integer and Data is always the string form; an Int part
            // holding 42 writes Type "1" and Data "42".
            partNode.Add(MESSAGE_NODE__MESSAGE_CONTENT_PART_TYPE, ((int)m_GameMessageContent[i].Type).ToString());
            partNode.Add(MESSAGE_NODE__MESSAGE_CONTENT_PART_DATA, m_GameMessageContent[i].DataAsString);
            contentArray.Add(partNode);
        }

        return true;
    }

    // -----------------------------------------------------

    public string GetMessageString()
    {
        // Safety check(s)
        if (m_GameMessageContent.Count < 1) return null;

        // Parts are joined with no separator, so any spacing must be inside the part text; Text
        // parts "Nice " and "shot" give "Nice shot".
        string msgString = string.Empty;

        // Concatenate strings from all parts together
        for (int i = 0; i < m_GameMessageContent.Count; ++i)
        {
            msgString += m_GameMessageContent[i].DataAsString;
        }

        // Placeholder substitution runs only when a subject ID is set, and a screen name carried
        // in the message wins over the delegate. Example: text "Well played __PLAYER_NAME__" with
        // subject ID 5, no screen name and no delegate gives "Well played Player 5" and logs an
        // error.
        if (m_SubjectPlayerID > -1)
        {
            string playerDisplayName = null;
            if (!string.IsNullOrEmpty(m_SubjectPlayerScreenName))
            {
                msgString = msgString.Replace(REPLACE_STRING_PLAYER_NAME, m_SubjectPlayerScreenName);
            }
            else if (m_GetPlayerNameDelegate == null)
            {
                Debug.LogError("[GameMessage] No get player display name delegate has been set!");

                msgString = msgString.Replace(REPLACE_STRING_PLAYER_NAME, "Player " + m_SubjectPlayerID.ToString());
            }
            else if (!m_GetPlayerNameDelegate(m_SubjectPlayerID, out playerDisplayName))
            {
                // On this path the placeholder text is left in the output unchanged.
                Debug.LogError("[GameMessage] Get player display name delegate returned failure!");
            }
            else
            {
                msgString = msgString.Replace(REPLACE_STRING_PLAYER_NAME, playerDisplayName);
            }
        }

        // The sender prefix needs both the ID and a non-empty screen name; sender 3 named Ann with
        // body "Hi" renders as "Ann: Hi".
        if (m_SenderPlayerID > -1 && !string.IsNullOrEmpty(m_SenderPlayerScreenName))
        {
            msgString = m_SenderPlayerScreenName + ": " + msgString;
        }

        return msgString;
    }

    // -----------------------------------------------------
    //
    // Convert message from string to an actual message object
    //
    public static GameMessage FromJson(string a_JsonString)
    {
        // Any structural problem returns null rather than a partial message: a missing Version or
        // MessageType, a missing Data object, or a missing or empty Content array.
        if (string.IsNullOrEmpty(a_JsonString)) return null;
        JSONNode rootNode = JSON.Parse(a_JsonString);
        if (rootNode == null) return null;

        if (string.IsNullOrEmpty(rootNode[MESSAGE_NODE__VERSION])) return null;
        if (string.IsNullOrEmpty(rootNode[MESSAGE_NODE__MESSAGE_TYPE])) return null;
        if (rootNode[MESSAGE_NODE__DATA_ROOT] == null) return null;
        JSONNode dataNode = rootNode[MESSAGE_NODE__DATA_ROOT];
        if (dataNode == null) return null;
        JSONArray contentArray = dataNode[MESSAGE_NODE__CONTENT_ROOT] as JSONArray;
        if (contentArray == null) return null;
        if (contentArray.Count < 1) return null;

        int messageFormatVersion = -1;
        // Versions up to MESSAGE_FORMAT_VERSION are accepted, including 0 or negative values; only
        // newer versions are refused.
        if (!int.TryParse(rootNode[MESSAGE_NODE__VERSION], out messageFormatVersion)) return null;
        if (messageFormatVersion > MESSAGE_FORMAT_VERSION) return null;

        int messageTypeAsInt = -1;
        MessageType messageType = MessageType.Unknown;
        // The cast does not check the value against the enum, so only 0 is refused here, and
        // Create repeats that check.
        if (!int.TryParse(rootNode[MESSAGE_NODE__MESSAGE_TYPE], out messageTypeAsInt)) return null;
        messageType = (MessageType)messageTypeAsInt;
        if (messageType == MessageType.Unknown) return null;
        GameMessage gameMessage = GameMessage.Create(messageType);
        if (gameMessage == null) return null;

        // Player fields are optional. An ID that is not an integer is skipped and the field keeps
        // its -1 default, while screen names are taken whenever present.
        int tempInt = -1;
        if (dataNode[MESSAGE_NODE__SENDER_PLAYER_ID] != null && int.TryParse(dataNode[MESSAGE_NODE__SENDER_PLAYER_ID].Value, out tempInt))
        {
            gameMessage.SetSenderPlayerID(tempInt);
        }
        if (dataNode[MESSAGE_NODE__SENDER_PLAYER_SCREEN_NAME] != null)                              gameMessage.SetSenderPlayerScreenName(dataNode[MESSAGE_NODE__SENDER_PLAYER_SCREEN_NAME].Value);
        tempInt = -1;
        if (dataNode[MESSAGE_NODE__SUBJECT_PLAYER_ID] != null && int.TryParse(dataNode[MESSAGE_NODE__SUBJECT_PLAYER_ID].Value, out tempInt))
        {
            gameMessage.SetSubjectPlayerID(tempInt);
        }
        if (dataNode[MESSAGE_NODE__SUBJECT_PLAYER_SCREEN_NAME] != null)                             gameMessage.SetSubjectPlayerScreenName(dataNode[MESSAGE_NODE__SUBJECT_PLAYER_SCREEN_NAME].Value);

        // Bad parts are skipped one at a time instead of failing the message, so the result can
        // hold fewer parts than the array. It can even end with none, in which case MessageString
        // returns null.
        for (int i = 0; i < contentArray.Count; ++i)
        {
            JSONNode partNode = contentArray[i];
            if (partNode == null) continue;
            
            int partTypeAsInt = -1;
            GameMessageContentPart.PartType partType = GameMessageContentPart.PartType.Unknown;
            // A part needs both Type and Data as non-empty text, and Type must parse to a non-zero
            // integer.
            if (string.IsNullOrEmpty(partNode[MESSAGE_NODE__MESSAGE_CONTENT_PART_TYPE]))    continue;
            if (string.IsNullOrEmpty(partNode[MESSAGE_NODE__MESSAGE_CONTENT_PART_DATA]))    continue;
            if (!int.TryParse(partNode[MESSAGE_NODE__MESSAGE_CONTENT_PART_TYPE], out partTypeAsInt))    continue;
            partType = (GameMessageContentPart.PartType)partTypeAsInt;
            if (partType == GameMessageContentPart.PartType.Unknown)    continue;

            // Only Int and Text parts are rebuilt. An Int part whose Data does not parse is
            // dropped without a log, and Icon, PlayerName or any other value is logged and
            // skipped.
            if (partType == GameMessageContentPart.PartType.Int)
            {
                int partDataAsInt = 0;
                if (int.TryParse(partNode[MESSAGE_NODE__MESSAGE_CONTENT_PART_DATA].Value, out partDataAsInt))
                {
                    gameMessage.AddMessageContentPart(partType, partDataAsInt);
                }
            }
            else if (partType == GameMessageContentPart.PartType.Text)
            {
                gameMessage.AddMessageContentPart(partType, partNode[MESSAGE_NODE__MESSAGE_CONTENT_PART_DATA].Value);
            }
            else
            {
                Debug.LogError("[GameMessage] Skipping unhandled message content type [" + partType.ToString() + "]");
            }
        }

        return gameMessage;
    }

    // -----------------------------------------------------

    public static GameMessage Create(MessageType a_MessageType)
    {
        // Check for valid message type
        if (a_MessageType == MessageType.Unknown) return null;

        // Instantiate new message object
        return new GameMessage(a_MessageType);
    }
    // END INSTANCE/LOCAL MEMBERS ============================
}
