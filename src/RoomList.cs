/*
 * Holds one room's master, mode, player count, timeout and password flag.
 */
using UnityEngine;

public class CardKillRoomInfo
{
    public uint masterId;
    public string masterName;
    public byte mode;
    public byte playerCount;
    public int operationTimeoutSeconds;
    public bool pwd;
}
