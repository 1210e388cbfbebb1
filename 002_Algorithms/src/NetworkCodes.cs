/*
 * Builds the text messages passed between client and server. Each NetworkCodePair wraps a message
 * key in control characters from NetworkCodes to form an opening and a closing marker.
 * GenerateNetworkString writes the opening marker, then the fields separated by delimiters, then
 * the closing marker, all into one StringBuilder. Each field is formatted by its type. When
 * NetworkInstance.USE_NUMERIC_ENCODING is set, whole numbers, enums and floats become
 * TranslationBase segment strings, and a TranslationBase.m_NegPointer prefix carries the minus
 * sign. NetworkCodes holds the control characters and one shared static pair per message kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/****
 * Network codes for all known messages to be passed between the client and server
 */
public class NetworkCodePair
{
    /// <summary>
    /// The key goes between two OPEN_ENCAPSULATOR characters for the opening marker and between two
    /// CLOSE_ENCAPSULATOR characters for the closing marker. For example, key "467" opens with
    /// OPEN_ENCAPSULATOR, 467, OPEN_ENCAPSULATOR.
    /// </summary>
    public NetworkCodePair(string a_Key)
    {
        m_Opening = NetworkCodes.OPEN_ENCAPSULATOR + a_Key + NetworkCodes.OPEN_ENCAPSULATOR;
        m_Closing = NetworkCodes.CLOSE_ENCAPSULATOR + a_Key + NetworkCodes.CLOSE_ENCAPSULATOR;
        m_Key = a_Key;
    }

    /// <summary>
    /// The byte becomes the single character with that code, so m_Key is one character and each
    /// marker is three characters long.
    /// </summary>
    public NetworkCodePair(byte a_Key)
    {
        m_Opening = NetworkCodes.OPEN_ENCAPSULATOR + ((char)a_Key).ToString() + NetworkCodes.OPEN_ENCAPSULATOR;
        m_Closing = NetworkCodes.CLOSE_ENCAPSULATOR + ((char)a_Key).ToString() + NetworkCodes.CLOSE_ENCAPSULATOR;
        m_Key = ((char)a_Key).ToString();
    }

    public string m_Key { get; set; }
    public string m_Opening { get; set; }
    public string m_Closing { get; set; }


    /// <summary>
    /// Fields are written in argument order, and the delimiter goes before every field after the
    /// first, even a null one. A null argument therefore leaves an empty field and later fields
    /// keep their positions. A Vector3, Quaternion or List&lt;string&gt; spreads over several
    /// delimited fields. The closing marker is appended before the builder is returned.
    /// </summary>
    public StringBuilder GenerateNetworkString(params object[] a_Contents)
    {
        StringBuilder l_OutputBuilder = new StringBuilder(m_Opening);
        for (int i = 0; i < a_Contents.Length; i++)
        {
            if (i > 0)
            {
                l_OutputBuilder.Append(NetworkCodes.MESSAGE_DELIMITER);
            }

            if (a_Contents[i] == null)
            {
                continue;
            }

            // Each component goes through SerializeFloat, so a Vector3 becomes three fields.
            if (a_Contents[i] is Vector3)
            {
                Vector3 l_Temp = (Vector3)a_Contents[i];
                l_OutputBuilder.Append(SerializeFloat(l_Temp.x) + NetworkCodes.MESSAGE_DELIMITER + SerializeFloat(l_Temp.y) + NetworkCodes.MESSAGE_DELIMITER + SerializeFloat(l_Temp.z));
            }
            else if (a_Contents[i] is Quaternion)
            {
                // Quaternion components use "N1" rather than SerializeFloat: one decimal place,
                // rounded and formatted by culture, and never segment-encoded. For example, 0.707
                // is sent as 0.7.
                Quaternion l_Temp = (Quaternion)a_Contents[i];
                l_OutputBuilder.Append(l_Temp.x.ToString("N1"));
                l_OutputBuilder.Append(NetworkCodes.MESSAGE_DELIMITER);
                l_OutputBuilder.Append(l_Temp.y.ToString("N1"));
                l_OutputBuilder.Append(NetworkCodes.MESSAGE_DELIMITER);
                l_OutputBuilder.Append(l_Temp.z.ToString("N1"));
                l_OutputBuilder.Append(NetworkCodes.MESSAGE_DELIMITER);
                l_OutputBuilder.Append(l_Temp.w.ToString("N1"));
            }
            else if (a_Contents[i] is float)
            {
                l_OutputBuilder.Append(SerializeFloat((float)a_Contents[i]));
            }
            else if (a_Contents[i] is bool)
            {
                // Booleans are sent as 1 or 0.
                l_OutputBuilder.Append(Convert.ToInt16((bool)a_Contents[i]));
            }
            else if (a_Contents[i] is Enum)
            {
                if (NetworkInstance.USE_NUMERIC_ENCODING)
                {
                    // The sign is read from the first character of the value's text form.
                    string l_Neg = (a_Contents[i].ToString()[0] == '-') ? TranslationBase.m_NegPointer.ToString() : string.Empty;
                    // The value is made positive first because Convert.ChangeType to uint throws
                    // OverflowException on a negative int, so the sign lives only in the
                    // m_NegPointer prefix. This writes back into a_Contents, which changes the
                    // caller's array when one is passed directly as params.
                    if (l_Neg.Length > 0)
                        a_Contents[i] = (int)a_Contents[i] * -1;

                    l_OutputBuilder.Append(l_Neg + TranslationBase.ConvertUintToSegs((uint)Convert.ChangeType((int)a_Contents[i], typeof(uint))));
                }
                else
                {
                    // Unboxing with (int) works only for enums whose underlying type is int; other
                    // enums throw InvalidCastException.
                    l_OutputBuilder.Append((int)a_Contents[i]);
                }
            }
            else if (a_Contents[i] is uint || a_Contents[i] is int || a_Contents[i] is byte)
            {
                if (NetworkInstance.USE_NUMERIC_ENCODING)
                {
                    // Example: -5 gives the m_NegPointer prefix, is turned into 5, and is sent as
                    // the prefix followed by ConvertUintToSegs(5). A uint never has a minus sign
                    // and passes through unchanged.
                    string l_Neg = (a_Contents[i].ToString()[0] == '-') ? TranslationBase.m_NegPointer.ToString() : string.Empty;
                    if (l_Neg.Length > 0)
                    {
                        if (a_Contents[i] is int)
                        {
                            a_Contents[i] = (int)a_Contents[i] * -1;
                        }
                        else if (a_Contents[i] is byte)
                        {
                            a_Contents[i] = (byte)a_Contents[i] * -1;
                        }
                    }

                    l_OutputBuilder.Append(l_Neg + TranslationBase.ConvertUintToSegs((uint)Convert.ChangeType(a_Contents[i], typeof(uint))));
                }
                else
                {
                    // Without numeric encoding the plain decimal text is sent, minus sign
                    // included.
                    l_OutputBuilder.Append(a_Contents[i].ToString());
                }
            }
            else if (a_Contents[i] is List<string>)
            {
                // Items are written as they stand, with the delimiter between them. An empty list
                // writes nothing, which leaves an empty field.
                List<string> l_Source = (List<string>)a_Contents[i];
                for (int j = 0; j < l_Source.Count; j++)
                {
                    l_OutputBuilder.Append(l_Source[j]);
                    if (j < l_Source.Count - 1)
                    {
                        l_OutputBuilder.Append(NetworkCodes.MESSAGE_DELIMITER);
                    }
                }
            }
            else
            {
                // Any other type, strings included, is sent through its ToString text.
                l_OutputBuilder.Append(a_Contents[i].ToString());
            }
        }
        l_OutputBuilder.Append(m_Closing);
        return l_OutputBuilder;
    }

    /// <summary>
    /// Formats one value into an existing builder, without markers or a leading delimiter. It has
    /// no Vector3 or Quaternion case, so those fall through to Append(object). Booleans are written
    /// as 0 or 1, and enums get no sign prefix here.
    /// </summary>
    public static void ConvertValue(ref StringBuilder _OutputBuilder, object a_Value)
    {
        if (a_Value is bool)
        {
            _OutputBuilder.Append(Convert.ToByte((bool)a_Value));
        }
        else if (a_Value is Enum)
        {
            if (NetworkInstance.USE_NUMERIC_ENCODING)
            {
                _OutputBuilder.Append(TranslationBase.ConvertUintToSegs((uint)Convert.ChangeType((int)a_Value, typeof(uint))));
            }
            else
            {
                _OutputBuilder.Append((int)a_Value);
            }
        }
        else if (a_Value is List<string>)
        {
            List<string> l_Source = (List<string>)a_Value;
            for (int i = 0; i < l_Source.Count; i++)
            {
                _OutputBuilder.Append(l_Source[i]);
                if (i < l_Source.Count - 1)
                {
                    _OutputBuilder.Append(NetworkCodes.MESSAGE_DELIMITER);
                }
            }
        }
        else if (a_Value is uint || a_Value is int || a_Value is byte)
        {
            if (NetworkInstance.USE_NUMERIC_ENCODING)
            {
                // As in GenerateNetworkString, a negative int is made positive and its sign moves
                // into the m_NegPointer prefix before the uint conversion.
                string l_Neg = (a_Value.ToString()[0] == '-') ? TranslationBase.m_NegPointer.ToString() : string.Empty;
                if (l_Neg.Length > 0)
                {
                    if (a_Value is int)
                    {
                        a_Value = (int)a_Value * -1;
                    }
                    else if (a_Value is byte)
                    {
                        a_Value = (byte)a_Value * -1;
                    }
                }
                string l_TestPack = l_Neg + TranslationBase.ConvertUintToSegs((uint)Convert.ChangeType(a_Value, typeof(uint)));
                _OutputBuilder.Append(l_Neg + TranslationBase.ConvertUintToSegs((uint)Convert.ChangeType(a_Value, typeof(uint))));

                int l_ControlPack = TranslationBase.decodeAttrib<int>(ref l_TestPack);
                Debug.LogError("Sending " + l_Neg + a_Value.ToString() + " but now is " + l_ControlPack);
            }
            else
            {
                _OutputBuilder.Append(a_Value.ToString());
            }
        }
        else if (a_Value is float)
        {
            _OutputBuilder.Append(SerializeFloat((float)a_Value));
        }
        else
        {
            _OutputBuilder.Append(a_Value);
        }
    }

    /// <summary>
    /// Keeps two decimal places by scaling by 100 and truncating toward zero, so extra digits are
    /// dropped, not rounded. With numeric encoding, -3.456 becomes -345.6, is truncated to -345,
    /// turned into 345, and sent as the m_NegPointer prefix plus ConvertUintToSegs(345).
    /// </summary>
    public static string SerializeFloat(float a_FloatToChange)
    {
        if (NetworkInstance.USE_NUMERIC_ENCODING)
        {
            string l_Neg = (a_FloatToChange.ToString()[0] == '-') ? TranslationBase.m_NegPointer.ToString() : string.Empty;
            a_FloatToChange *= 100.0f; //preserve two d.p. and encode as big-int
            // The cast to long truncates. The sign is dropped next because l_Neg already carries
            // it.
            long l_BigInt = (long)a_FloatToChange;

            if (l_BigInt < 0)
                l_BigInt *= -1;

            string l_Result = l_Neg + TranslationBase.ConvertUintToSegs((uint)l_BigInt);
            return l_Result;
        }
        else
        {
            //preserve two d.p.
            long l_BigInt = (long)(a_FloatToChange * 100.0f);
            // Example: 3.456 becomes 345.6, then 345, then 3.45, which is returned as that float's
            // ToString text.
            a_FloatToChange = ((float)l_BigInt) / 100.0f;
            return a_FloatToChange.ToString();
        }
    }

    /// <summary>
    /// Only m_Opening is compared, so separate instances built from the same key are equal. A
    /// string key and a byte key that give the same character also match.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is NetworkCodePair && (obj as NetworkCodePair).m_Opening == m_Opening)
            return true;
        else
            return false;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}

/// <summary>
/// Holds the control characters that frame and separate message parts, plus one shared
/// NetworkCodePair per message kind. Keys must stay distinct because Equals tells pairs apart only
/// by their opening marker.
/// </summary>
public class NetworkCodes
{

    /// <summary>
    /// MESSAGE_DELIMITER separates fields inside a pair's markers. OPEN_ENCAPSULATOR and
    /// CLOSE_ENCAPSULATOR build every pair's opening and closing markers.
    /// </summary>
    public static char MESSAGE_DELIMITER = ((char)31);
    public static char HEART_BEAT = ((char)07);
    public static char START_OF_MESSAGE = ((char)01);
    public static char END_OF_MESSAGE = ((char)04);
    public static char OPEN_ENCAPSULATOR = ((char)02);
    public static char CLOSE_ENCAPSULATOR = ((char)03);

    /// <summary>
    /// This is the only pair built from a string, so its key is the three characters 467 rather
    /// than one character.
    /// </summary>
    public static NetworkCodePair BIT_CODE_SIGNAL = new NetworkCodePair(467.ToString());

    /// <summary>
    /// Each byte key becomes a one-character key.
    /// </summary>
    public static NetworkCodePair LOGIN = new NetworkCodePair(((byte)(32)));
    public static NetworkCodePair JOIN_ROOM = new NetworkCodePair((byte)(33));
    public static NetworkCodePair CREATE_ROOM = new NetworkCodePair((byte)(34));
    public static NetworkCodePair LEAVE_ROOM = new NetworkCodePair((byte)(35));
    public static NetworkCodePair LOGOUT = new NetworkCodePair((byte)(36));

    public static NetworkCodePair SEND_MESSAGE = new NetworkCodePair((byte)(37));
    public static NetworkCodePair ADD_PLAYER = new NetworkCodePair((byte)(38));
    public static NetworkCodePair REMOVE_PLAYER = new NetworkCodePair((byte)(39));
    public static NetworkCodePair REQUEST_ROOM_INFO = new NetworkCodePair((byte)(40));
    public static NetworkCodePair UPDATE_PLAYER_STATE = new NetworkCodePair((byte)(41));
    public static NetworkCodePair UPDATE_ROOM_STATE = new NetworkCodePair((byte)(42));
    public static NetworkCodePair CHANGE_HOST = new NetworkCodePair((byte)(43));
    public static NetworkCodePair SET_READY = new NetworkCodePair((byte)(44));
    public static NetworkCodePair PLAYER_DETAILS = new NetworkCodePair((byte)(45));
    public static NetworkCodePair TIME_SYNC = new NetworkCodePair((byte)(47));
    public static NetworkCodePair FIRE_SHOT_REQUEST = new NetworkCodePair((byte)(48));
    public static NetworkCodePair CHANGE_COLOUR = new NetworkCodePair((byte)(49));
    public static NetworkCodePair CHANGE_RACE = new NetworkCodePair((byte)(50));
    public static NetworkCodePair TOGGLE_PLAYER_SLOT = new NetworkCodePair((byte)(51));
    public static NetworkCodePair FIND_RANDOM_GAME = new NetworkCodePair((byte)(52));
    public static NetworkCodePair DAMAGE_ENTITY = new NetworkCodePair((byte)(53));
    public static NetworkCodePair SPAWN_UNIT = new NetworkCodePair((byte)(54));
    public static NetworkCodePair CREATE_TOWER = new NetworkCodePair((byte)(55));
    public static NetworkCodePair CHANGE_TURN_STATE = new NetworkCodePair((byte)(56));
    public static NetworkCodePair TRIGGER_CLUSTER_SPLIT = new NetworkCodePair((byte)(57));
    public static NetworkCodePair TRIGGER_GAME_START = new NetworkCodePair((byte)(58));
    public static NetworkCodePair LAUNCH_GAME = new NetworkCodePair((byte)(59));
    public static NetworkCodePair FIRE_AT_TARGET = new NetworkCodePair((byte)(61));

    public static NetworkCodePair CHARACTER_LIST = new NetworkCodePair(((byte)(96)));
    public static NetworkCodePair CHARACTER_DATA = new NetworkCodePair(((byte)(97)));
    public static NetworkCodePair CHANGE_TRAIT_POINTS = new NetworkCodePair(((byte)(98)));
    public static NetworkCodePair END_GAME = new NetworkCodePair(((byte)(100)));
    public static NetworkCodePair COMMANDER_STATISTICS = new NetworkCodePair(((byte)(101)));
    public static NetworkCodePair SHOT_ACTION_RESULT = new NetworkCodePair(((byte)(102)));
    public static NetworkCodePair ANTI_AIR_SHOT = new NetworkCodePair(((byte)(103)));
    public static NetworkCodePair DAMAGE_ROCK = new NetworkCodePair(((byte)(104)));
    public static NetworkCodePair HEAL_ENTITY = new NetworkCodePair(((byte)(105)));
    public static NetworkCodePair REMOTE_LIGHTNING = new NetworkCodePair(((byte)(106)));
    public static NetworkCodePair DESTROY_TOWER = new NetworkCodePair(((byte)(107)));
    public static NetworkCodePair SYNC_UNIT = new NetworkCodePair(((byte)(108)));
    public static NetworkCodePair REPATH_UNIT = new NetworkCodePair(((byte)(109)));
    public static NetworkCodePair SYNC_COWS = new NetworkCodePair(((byte)(111)));
}
