/*
 * Option kinds numbered 0 to 6, BGM first and LOW_QUALITY last.
 */
using UnityEngine;

public enum OptionType
{
    BGM,
    SE,
    VOICE,
    FARM_NOTICE,
    QUEST_NOTICE,
    REMOTE_NOTICE,
    LOW_QUALITY
}
