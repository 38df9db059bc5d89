/*
 * Per-game statistics record whose serialized fields hold plain values: gold mirrors
 * SoftMoneyCount, name holds a medal string from SFSExtensionResponseVariables.MedalsKeys, and
 * gameMode holds mode names. The callbacks convert these to and from the typed properties.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class GameStatisticsItem : ISerializationCallbackReceiver
{
    public int id;
    public int exp;
    public int score;

    [SerializeField]
    protected int gold;

    public float points;

    [SerializeField]
    protected string name;

    [SerializeField]
    protected string[] gameMode;

    public int SoftMoneyCount { get; private set; }

    public EGameMedalsType GameMedalsType { get; private set; }

    public EGameModeType[] GameModes { get; private set; }
    
    public void OnBeforeSerialize()
    {
        gold = SoftMoneyCount;

        name = SFSExtensionResponseVariables.MedalsKeys[GameMedalsType];

        gameMode = new string[GameModes.Length];
        for (int i = 0, l = gameMode.Length; i < l; i++)
        {
            gameMode[i] = GameModes[i].ToString();
        }
    }

    public void OnAfterDeserialize()
    {
        SoftMoneyCount = gold;

        // Reverse lookup by scanning every key; with duplicate strings the last match wins, and
        // with none GameMedalsType keeps its value.
        EGameMedalsType[] keys = SFSExtensionResponseVariables.MedalsKeys.Keys.ToArray();
        for (int i = 0, l = keys.Length; i < l; i++)
        {
            if (SFSExtensionResponseVariables.MedalsKeys[keys[i]] == name)
            {
                GameMedalsType = keys[i];
            }
        }

        GameModes = new EGameModeType[gameMode.Length];
        for (int i = 0, l = GameModes.Length; i < l; i++)
        {
            // Each stored name must be an EGameModeType member or Enum.Parse throws.
            GameModes[i] = (EGameModeType)Enum.Parse(typeof(EGameModeType), gameMode[i]);
        }
    }    

    public override string ToString()
    {
        return string.Format("[GameStatisticsItem ]");
    }
}
