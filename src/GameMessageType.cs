/*
 * Kinds of in-game messages, with Undefined as the zero default.
 */
using UnityEngine;

public enum GameMessageType
{
    Undefined = 0,
    Combo = 1,
    KillStrike = 2,
    OneKill = 3,
    SimpleMessage = 4
}
