/*
 * Wanted person appearance identifiers; NONE is 0 and PERSON_n has numeric value n, from PERSON_1
 * as 1 to PERSON_20 as 20.
 */
namespace Mafia.App.Wanted
{
    public enum WantedPersonViewType
    {
        NONE,

        PERSON_1,
        PERSON_2,
        PERSON_3,
        PERSON_4,
        PERSON_5,
        PERSON_6,
        PERSON_7,
        PERSON_8,
        PERSON_9,
        PERSON_10,
        PERSON_11,
        PERSON_12,
        PERSON_13,
        PERSON_14,
        PERSON_15,
        PERSON_16,
        PERSON_17,
        PERSON_18,
        PERSON_19,
        PERSON_20
    }
}
