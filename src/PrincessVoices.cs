using UnityEngine;

/// <summary>
/// A princess's voice clips, kept as an asset at Resources/UI/Common/Voices/{code}_Voice.
/// </summary>
public class PrincessVoices : ScriptableObject
{
    public AudioClip TestVoice;

    public AudioClip[] OpeningVoices;
}
