/*
 * Decodes typed values from delimited network message strings. getNextAttrib cuts off the text
 * before the first NetworkCodes.MESSAGE_DELIMITER and keeps the remainder in the ref string.
 * decodeAttrib<T> calls it once per primitive and builds Vector3, enum, Lobby_PlayerModel,
 * CommanderData and commander-list values from repeated primitive reads, so the order of
 * decodeAttrib calls must match the order in which the sender wrote the fields. When
 * NetworkInstance.USE_NUMERIC_ENCODING is set, byte, int and float values arrive as base-188 digit
 * strings made by ConvertUintToSegs and read back by ConvertSegToUInt. Otherwise they are decimal
 * text.
 */
using UnityEngine;
using System.Collections.Generic;

public class TranslationBase
{
    /// <summary>
    /// A leading char 21 marks a negative encoded number. It lies below m_BlockOutValues (32), so
    /// it can never equal an encoded digit character.
    /// </summary>
    public static char  m_NegPointer = (char)21;
    public static char m_FloatBreaker = (char)15;

    /// <summary>
    /// Offset added to every digit, so encoded characters start at code 32, above the ASCII control
    /// codes.
    /// </summary>
    private static byte m_BlockOutValues = 32;
    /// <summary>
    /// Radix of the numeric encoding. Each character carries one digit from 0 to 187.
    /// </summary>
    private static byte m_CharacterInclusionRange = 188;
    /// <summary>
    /// Digits whose offset character would be 127 or higher are shifted up by
    /// m_SecondaryBlockLength (34), so codes 127 to 160 are never emitted. For example, digit 100
    /// becomes 132 and is written as 166.
    /// </summary>
    private static byte m_SecondaryBlockStart = 127;
    private static byte m_SecondaryBlockLength = 34;
    //COMMON NETWORK TRAFFIC

    // pulls the next attrib out of a network string
    private static string getNextAttrib(ref string a_Source)
    {
        // An empty source returns null and stays empty. With D as the delimiter, "aDbDc" returns
        // "a" and leaves "bDc". With no delimiter left, the whole remainder is returned and the
        // source becomes empty.
        string tRet = null;
        if (a_Source.Length > 0)
        {
            if (a_Source.Contains(NetworkCodes.MESSAGE_DELIMITER.ToString()))
            {
                tRet = a_Source.Substring(0, a_Source.IndexOf(NetworkCodes.MESSAGE_DELIMITER));
                a_Source = a_Source.Substring(a_Source.IndexOf(NetworkCodes.MESSAGE_DELIMITER) + 1);
            }
            else
            {
                tRet = a_Source;
                a_Source = string.Empty;
            }
        }
        return tRet;
    }

    /// <summary>
    /// Each branch consumes exactly the attributes its type needs from the ref string and advances
    /// it, so consecutive calls walk through the message fields. Composite types recurse into
    /// decodeAttrib for their parts.
    /// </summary>
    public static T decodeAttrib<T>(ref string originalString_)
    {
        if(typeof(T) == typeof(bool))
        {
            string tValue = getNextAttrib(ref originalString_);
            // Only the exact text "1" is true. Every other value, such as "0" or "true", decodes
            // as false.
            return tValue.Equals("1") == true? (T)System.Convert.ChangeType(true, typeof(T)): (T)System.Convert.ChangeType(false, typeof(T));
        }
        else if (typeof(T) == typeof(Vector3))
        {
            // C# evaluates arguments left to right, so the three floats are read as x, y and z in
            // that order.
            return (T)System.Convert.ChangeType(new Vector3(decodeAttrib<float>(ref originalString_), 
                                                decodeAttrib<float>(ref originalString_), decodeAttrib<float>(ref originalString_)), typeof(T));
        }
        else if(typeof(T) == typeof(string)) 
        {
            // Returns the raw attribute, which is null once the source is exhausted.
            return (T)System.Convert.ChangeType(getNextAttrib(ref originalString_), typeof(T));  
        }
        else if(typeof(T) == typeof(byte))
        {
            if (NetworkInstance.USE_NUMERIC_ENCODING)
            {
                string tString = getNextAttrib(ref originalString_);
                // A value is treated as negative only when it has more than one character and
                // starts with m_NegPointer. The marker is stripped, the rest is decoded as
                // base-188, and a "-" is prefixed before byte.Parse.
                string tIsNeg = tString.Length > 1 && tString[0] == m_NegPointer ? "-" : string.Empty;
                tString = tIsNeg + ConvertSegToUInt(tIsNeg.Length > 0 ? tString.Replace(m_NegPointer.ToString(), string.Empty) : tString).ToString();
                return (T)System.Convert.ChangeType(byte.Parse(tString), typeof(T));
            }
            else
                return (T)System.Convert.ChangeType(byte.Parse(getNextAttrib(ref originalString_)), typeof(T));
        }
        else if (typeof(T) == typeof(int))
        {
            if (NetworkInstance.USE_NUMERIC_ENCODING)
            {
                string tString = getNextAttrib(ref originalString_);
                string tIsNeg = tString.Length > 1 && tString[0] == m_NegPointer ? "-" : string.Empty;
                // Worked example: the chars (21, 37) are seen as negative, char 37 decodes to 5,
                // and the text "-5" parses to -5. The single char 37 alone gives 5.
                tString = tIsNeg + ConvertSegToUInt(tIsNeg.Length > 0 ? tString.Replace(m_NegPointer.ToString(), string.Empty) : tString).ToString();
                return (T)System.Convert.ChangeType(int.Parse(tString), typeof(T));
            }
            else
                return (T)System.Convert.ChangeType(int.Parse(getNextAttrib(ref originalString_)), typeof(T));
        }
        else if (typeof(T) == typeof(long))
        {
            // A long is always read as decimal text, whatever the numeric-encoding flag says.
            return (T)System.Convert.ChangeType(long.Parse(getNextAttrib(ref originalString_)), typeof(T));
        }
        else if (typeof(T) == typeof(float))
        {
            if (NetworkInstance.USE_NUMERIC_ENCODING)
            {
                string tString = getNextAttrib(ref originalString_);
                // Encoded floats carry hundredths. Digits that decode to 1234 give 12.34, and the
                // same digits with a leading m_NegPointer give -12.34. Precision beyond two
                // decimals is not carried.
                string tIsNeg = tString[0] == m_NegPointer ? "-" : string.Empty;
                string tStrParse = (tIsNeg.Length > 0 ? tString.Replace(m_NegPointer.ToString(), string.Empty) : tString);
                float tRet = ((float)ConvertSegToUInt(tStrParse) / 100.0f);
                if (tIsNeg.Length > 0)
                    tRet *= -1;
                return (T)System.Convert.ChangeType(tRet, typeof(T));
            }
            else
                return (T)System.Convert.ChangeType(float.Parse(getNextAttrib(ref originalString_)), typeof(T));
        }
        else if (typeof(T) == typeof(ConsoleType))
        {
            // Each enum in the branches below is read as an int, encoded or decimal depending on
            // the flag, and then cast, so no range check is applied.
            return (T)System.Convert.ChangeType((ConsoleType)decodeAttrib<int>(ref originalString_), typeof(T));
        }
        else if (typeof(T) == typeof(ChatContext))
        {
            return (T)System.Convert.ChangeType((ChatContext)decodeAttrib<int>(ref originalString_), typeof(T));
        }
        else if (typeof(T) == typeof(LoginStates))
        {
            return (T)System.Convert.ChangeType((LoginStates)decodeAttrib<int>(ref originalString_), typeof(T));
        }
        else if (typeof(T) == typeof(Lobby_Player_Type))
        {
            return (T)System.Convert.ChangeType((Lobby_Player_Type)decodeAttrib<int>(ref originalString_), typeof(T));
        }
        else if (typeof(T) == typeof(JoinRequestResponses))
        {            
            return (T)System.Convert.ChangeType((JoinRequestResponses)decodeAttrib<int>(ref originalString_), typeof(T));
        }
        else if (typeof(T) == typeof(GameStates))
        {            
            return (T)System.Convert.ChangeType((GameStates)decodeAttrib<int>(ref originalString_), typeof(T));
        }
        else if (typeof(T) == typeof(MatchMakeStates))
        {            
            return (T)System.Convert.ChangeType((MatchMakeStates)decodeAttrib<int>(ref originalString_), typeof(T));
        }
        else if (typeof(T) == typeof(ServerProtocolType))
        {            
            return (T)System.Convert.ChangeType((ServerProtocolType)decodeAttrib<int>(ref originalString_), typeof(T));
        }
        else if (typeof(T) == typeof(TurnChangeStates))
        {            
            return (T)System.Convert.ChangeType((TurnChangeStates)decodeAttrib<int>(ref originalString_), typeof(T));
        }
        else if (typeof(T) == typeof(TowerType))
        {           
            return (T)System.Convert.ChangeType((TowerType)decodeAttrib<int>(ref originalString_), typeof(T));
        }
        else if (typeof(T) == typeof(Lobby_PlayerModel))
        {
            // The slot and player type come from the outer string. Every other field is read from
            // the PLAYER_DETAILS sub-message. If that sub-message is empty, the branch falls
            // through to the error log and returns default(T).
            int tPlayerSlot = decodeAttrib<int>(ref originalString_);
            Lobby_Player_Type tPlayerType = decodeAttrib<Lobby_Player_Type>(ref originalString_);
            string tPlayerData;
            if ((tPlayerData = NetworkManager.extractMsg(ref originalString_, NetworkCodes.PLAYER_DETAILS)).Length > 0)
            {
                ConsoleType tConsole = decodeAttrib<ConsoleType>(ref tPlayerData);
                string tPlayerName = decodeAttrib<string>(ref tPlayerData);
                string tPlayerID = decodeAttrib<string>(ref tPlayerData);
                int tCommanderRole = decodeAttrib<int>(ref tPlayerData);
                int tRace = decodeAttrib<int>(ref tPlayerData);
                int tPlayerColor = decodeAttrib<int>(ref tPlayerData);
                int tBannerColor = decodeAttrib<int>(ref tPlayerData);
                int tTeam = decodeAttrib<int>(ref tPlayerData);
                CommanderCharacter tCommander = (CommanderCharacter)decodeAttrib<int>(ref tPlayerData);
                CommanderData tCmdData = null;
                List<CommanderData> tCommanderData = decodeAttrib<List<CommanderData>>(ref tPlayerData);
                // The race is replaced by the race of the commander whose ID matches tCommander.
                // If none matches, tCmdData stays null and the decoded race is kept.
                for (int i = 0; i < tCommanderData.Count; i++)
                {
                    if (tCommanderData[i].CommanderID == tCommander)
                    {
                        tCmdData = tCommanderData[i];
                        tRace = (int)CommanderInfoHelper.GetRace(tCmdData.CommanderID);
                        break;
                    }
                }


                return (T)System.Convert.ChangeType(new Lobby_PlayerModel(tPlayerID, tPlayerName, tCommander,
                                                        tCommanderRole, tPlayerType, tConsole, (Race.RaceType)tRace, tPlayerSlot, false, true)
                                                        { m_CurrentCommander = tCmdData, m_Commanders = tCommanderData }, typeof(T));
            }
        }
        else if (typeof(T) == typeof(List<CommanderData>))
        {
            // Reads CHARACTER_DATA blocks one after another until extractMsg yields an empty
            // string. tCommanders is a separate local variable, so this branch does not advance
            // the caller's ref string.
            List<CommanderData> tRetList = new List<CommanderData>();
            string tCommanders = originalString_;
            string tCmdDat = string.Empty;
            while ((tCmdDat = NetworkManager.extractMsg(ref tCommanders, NetworkCodes.CHARACTER_DATA)).Length > 0)
            {
                tRetList.Add(decodeAttrib<CommanderData>(ref tCmdDat));
            }
            return (T)System.Convert.ChangeType(tRetList, typeof(T));
        }
        else if (typeof(T) == typeof(CommanderData))
        {
            // Reads seven integers, then a trait string. The values are passed to the
            // CommanderData constructor in its own argument order, which differs from the read
            // order.
            CommanderCharacter tComm = (CommanderCharacter)decodeAttrib<int>(ref originalString_);
            int cMaxHealth = decodeAttrib<int>(ref originalString_);
            int cHealthRegenPerWave = decodeAttrib<int>(ref originalString_);
            int cArmorPercent = decodeAttrib<int>(ref originalString_);
            int cMoneyIncrease = decodeAttrib<int>(ref originalString_);
            int cMoneyInterest = decodeAttrib<int>(ref originalString_);
            int cUniqueTrait = decodeAttrib<int>(ref originalString_);
            string cTraits = decodeAttrib<string>(ref originalString_);
            // Trait format example: "3,2,5,1!4,2" levels up trait 3 to 2 and trait 5 to 1 in tree
            // 0, and trait 4 to 2 in tree 1. Without '!', only tree 0 is set, and an unpaired
            // trailing number is skipped.
            string[] tTraitBreak = cTraits.Split('!');
            string[] tOffence = tTraitBreak[0].Split(',');
            string[] tDefence = tTraitBreak.Length > 1 ? tTraitBreak[1].Split(',') : new string[0];
            TraitTree tTree = CommanderInfoHelper.GenerateBaseTraitTree(tComm);
            for (int i = 0; i + 1 < tOffence.Length; i+= 2)
            {
                tTree.LevelUpTrait(0, int.Parse(tOffence[i]), int.Parse(tOffence[i + 1]));
            }
            for (int i = 0; i + 1 < tDefence.Length; i += 2)
            {
                tTree.LevelUpTrait(1, int.Parse(tDefence[i]), int.Parse(tDefence[i + 1]));
            }
            CommanderData tRet = new CommanderData(tComm, cMaxHealth, cHealthRegenPerWave, cArmorPercent, cMoneyInterest, cUniqueTrait, cMoneyIncrease, tTree, CommanderInfoHelper.GetRace(tComm));
            return (T)System.Convert.ChangeType(tRet, typeof(T));
        }

        // Reached for any type without a branch, and for a Lobby_PlayerModel with no player
        // details.
        Debug.LogError("Error decoding, no type found for [" + typeof(T) + "]");
        return default(T);
    }

    /// <summary>
    /// Writes the value least significant digit first, one character per base-188 digit.
    /// ConvertSegToUInt reverses it.
    /// </summary>
    public static string ConvertUintToSegs(uint a_ByteValue)
    {
        int tSegsNeeded = 1;
        // Uses the smallest n with 188^n at or above the value. For example, 5 needs 1 char, 200
        // needs 2 because 188 < 200 <= 35344, and 188 itself needs 1.
        for (; System.Math.Pow(m_CharacterInclusionRange, tSegsNeeded) < a_ByteValue; tSegsNeeded++) ;
        System.Text.StringBuilder tRetVal = new System.Text.StringBuilder();
        for (int i = tSegsNeeded; i > 0; i--)
        {
            // Trace for 200: the first digit is 200 % 188 = 12, written as char 44. The value then
            // becomes 1, written as char 33.
            byte tAddBack = (byte)((a_ByteValue % m_CharacterInclusionRange) + m_BlockOutValues);
            // A last digit of exactly 188 (the value 188^n) is written as one char.
            if (a_ByteValue == m_CharacterInclusionRange && i == 1)
                tAddBack += (byte)(m_CharacterInclusionRange + m_SecondaryBlockLength);
            else if (tAddBack >= m_SecondaryBlockStart)
                tAddBack += m_SecondaryBlockLength;
            tRetVal.Append((char)tAddBack);
            a_ByteValue /= m_CharacterInclusionRange;
        }
        return tRetVal.ToString();
    }

    /// <summary>
    /// Character i weighs 188^i. Characters above 127 are first lowered by 34 to undo the skipped
    /// block. For example, (44, 33) gives 12 + 1*188 = 200, and the single char 254 gives 254-34-32
    /// = 188.
    /// </summary>
    public static uint ConvertSegToUInt(string a_SegString)
    {
        uint tRetVal = 0;
        for (int i = 0; i < a_SegString.Length; i++)
        {
            int tSegment = a_SegString[i];
            if (tSegment > m_SecondaryBlockStart)
                tSegment -= m_SecondaryBlockLength;
            tRetVal += (uint)((tSegment - m_BlockOutValues) * System.Math.Pow(m_CharacterInclusionRange, i));
        }
        return tRetVal;
    }
}
