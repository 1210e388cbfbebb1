/*
 * Maps a 1-based player ID and a race to a team colour from a fixed four-entry palette per race.
 * Any other race, or an ID outside 1 to 4, gets dark grey.
 */
using UnityEngine;
using System.Collections.Generic;



public class TeamColorPicker
{

    private static Color32 TEAM_1_HUMAN = new Color32(26, 73, 145, 255);
    private static Color32 TEAM_2_HUMAN = new Color32(255, 144, 0, 255);
    private static Color32 TEAM_3_HUMAN = new Color32(62, 155, 0, 255);
    private static Color32 TEAM_4_HUMAN = new Color32(153, 41, 92, 255);

    private static List<Color> HUMAN_COLOURS = new List<Color>()
    {
        TEAM_1_HUMAN, TEAM_2_HUMAN, TEAM_3_HUMAN, TEAM_4_HUMAN
    };

    private static Color32 TEAM_1_LIZARD = new Color32(55, 115, 130, 255);
    private static Color32 TEAM_2_LIZARD = new Color32(255, 120, 37, 255);
    private static Color32 TEAM_3_LIZARD = new Color32(73, 187, 118, 255);
    private static Color32 TEAM_4_LIZARD = new Color32(114, 83, 96, 255);

    private static List<Color> LIZARD_COLOURS = new List<Color>()
    {
        TEAM_1_LIZARD, TEAM_2_LIZARD, TEAM_3_LIZARD, TEAM_4_LIZARD
    };


    public static Color32 GetPlayerColor( int a_PlayerID, Race.RaceType a_PlayerRace )
    {
        switch ( a_PlayerRace )
        {
            case Race.RaceType.Human:
                // IDs start at 1, so ID 3 reads index 2, which for Lizardmen is (73, 187, 118). An
                // ID of 0, 5 or below 0 falls through to the grey.
                if ( HUMAN_COLOURS.Count > a_PlayerID-1 && a_PlayerID-1 >= 0 )
                {
                    return HUMAN_COLOURS[ a_PlayerID-1 ];
                }
                break;

            case Race.RaceType.Lizardmen:
                if ( LIZARD_COLOURS.Count > a_PlayerID-1 && a_PlayerID-1 >= 0 )
                {
                    return LIZARD_COLOURS[ a_PlayerID-1 ];
                }
                break;
        }

        return new Color32( 53, 53, 53, 255 );

    }
}
