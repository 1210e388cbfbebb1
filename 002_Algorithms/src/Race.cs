/*
 * Wraps one RaceType for a player; it is Human unless the constructor sets another.
 */
using UnityEngine;

public class Race {
    public enum RaceType {
        Unknown,
        Human,
        Lizardmen,
        Undead
    }

    public RaceType m_PlayerRace = RaceType.Human;

    public Race(RaceType a_PlayerRace) {
        m_PlayerRace = a_PlayerRace;
    }
}
