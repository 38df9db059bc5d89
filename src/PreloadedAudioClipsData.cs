/*
 * Editor-assignable array of audio clips, created as an asset from the Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PreloadedAudioClipsDataSO", menuName = "Project17/PreloadedAudioClipsData")]
public class PreloadedAudioClipsData : ScriptableObject
{
    public AudioClip[] PreloadedClips;
}
