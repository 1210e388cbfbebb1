/*
 * Holds one piece of a game message: a type tag plus its data, kept as a string and also as an int
 * when built from one. Instances come only from the two Create overloads, which refuse
 * PartType.Unknown. GameMessage keeps them in order and reads Type and DataAsString to render and
 * serialize them.
 */
using UnityEngine;

public class GameMessageContentPart
{
    /// <summary>
    /// Serialized by integer value (Unknown 0, Int 1, Text 2, Icon 3, PlayerName 4), so the member
    /// order must stay fixed.
    /// </summary>
    public enum         PartType    { Unknown,
                                      Int,
                                      Text,
                                      Icon,
                                      PlayerName }
    public readonly     PartType    Type;
    private             int         m_DataInt;

    private             string      m_DataString;

    //
    // Constructor(s)/destructor(s)
    //
    private GameMessageContentPart(PartType a_Type, int a_DataInt)
    {
        Type = a_Type;
        m_DataInt = a_DataInt;
        // Storing the string form lets DataAsString serve both kinds of part. A part built from
        // text leaves the int at 0.
        m_DataString = a_DataInt.ToString();
    }

    // -----------------------------------------------------

    private GameMessageContentPart(PartType a_Type, string a_DataString)
    {
        Type = a_Type;
        m_DataString = a_DataString;
    }





    // BEGIN INSTANCE/LOCAL MEMBERS ==========================
    //
    // Public accessor(s)/mutator(s)
    //
    public int DataAsInt { get { return m_DataInt; } }
    public string DataAsString { get { return m_DataString; } }






    //
    // Public method(s)
    //
    public static GameMessageContentPart Create(PartType a_Type, int a_Data)
    {
        if (a_Type == PartType.Unknown) return null;
        return new GameMessageContentPart(a_Type, a_Data);
    }

    // -----------------------------------------------------

    public static GameMessageContentPart Create(PartType a_Type, string a_Data)
    {
        if (a_Type == PartType.Unknown) return null;
        return new GameMessageContentPart(a_Type, a_Data);
    }
    // END INSTANCE/LOCAL MEMBERS ============================
}
