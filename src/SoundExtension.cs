/*
 * Lets callers play audio by a numeric id, turned into the asset Audio/<id>, in a fixed group per
 * kind. One static serial id tracks the music, so each new track stops the one before.
 */
using GameFramework.Sound;
using UnityGameFramework.Runtime;

namespace ValneVio
{
    /// <summary>
    /// Plays the audio ids of AudioEnum in the groups Music, Sound and UISound.
    /// </summary>
    public static class SoundExtension
    {
        /// <summary>
        /// Serial id of the last music started; null until the first PlayMusic, and nothing here
        /// clears it.
        /// </summary>
        private static int? s_MusicSerialId = null;

        /// <summary>
        /// Replaces the music that is playing; music loops.
        /// </summary>
        public static int? PlayMusic(this SoundComponent soundComponent, int musicId)
        {
            if (s_MusicSerialId.HasValue)
            {
                soundComponent.StopSound(s_MusicSerialId.Value);
            }
            PlaySoundParams playSoundParams = new PlaySoundParams();
            playSoundParams.Loop = true;
            // Music plays at priority 64, while effects and UI sounds use 0.
            s_MusicSerialId = soundComponent.PlaySound(GetAssetName(musicId), "Music", 64, playSoundParams, null);
            return s_MusicSerialId;
        }

        public static int? PlaySound(this SoundComponent soundComponent, int soundId)
        {
            return soundComponent.PlaySound(GetAssetName(soundId), "Sound", 0, new PlaySoundParams(), null);
        }

        public static int? PlayUISound(this SoundComponent soundComponent, int uiSoundId)
        {
            return soundComponent.PlaySound(GetAssetName(uiSoundId), "UISound", 0, new PlaySoundParams(), null);
        }

        public static void Mute(this SoundComponent soundComponent, string soundGroupName, bool mute)
        {
            // The group is looked up by name, so it must already have been added, as
            // GameEntry.Start does.
            soundComponent.GetSoundGroup(soundGroupName).Mute = mute;
        }

        private static string GetAssetName(int audioId)
        {
            // For example, id 1001 gives "Audio/1001".
            return "Audio/" + audioId.ToString();
        }
    }
}
