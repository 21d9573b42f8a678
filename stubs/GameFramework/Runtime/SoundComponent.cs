// Stand-in for UnityGameFramework's SoundComponent: sound groups with mute, and the sounds playing in them; no audio is produced.
using System.Collections.Generic;
using System.Threading;
using GameFramework.Sound;

namespace UnityGameFramework.Runtime
{
    public sealed class SoundComponent : GameFrameworkComponent
    {
        private sealed class SoundGroup : ISoundGroup
        {
            public SoundGroup(string name)
            {
                Name = name;
            }

            public string Name
            {
                get;
                private set;
            }

            public bool Mute
            {
                get;
                set;
            }
        }

        private sealed class PlayingSound
        {
            public int SerialId;
            public string SoundAssetName;
            public string SoundGroupName;
            public bool Loop;
        }

        private static int s_SerialId = 0;

        private readonly Dictionary<string, SoundGroup> m_SoundGroups = new Dictionary<string, SoundGroup>();
        private readonly List<PlayingSound> m_PlayingSounds = new List<PlayingSound>();

        public bool AddSoundGroup(string soundGroupName)
        {
            if (m_SoundGroups.ContainsKey(soundGroupName))
            {
                return false;
            }

            m_SoundGroups.Add(soundGroupName, new SoundGroup(soundGroupName));
            return true;
        }

        /// <summary>
        /// The group, or null.
        /// </summary>
        public ISoundGroup GetSoundGroup(string soundGroupName)
        {
            SoundGroup soundGroup;
            return m_SoundGroups.TryGetValue(soundGroupName, out soundGroup) ? soundGroup : null;
        }

        /// <summary>
        /// Starts the sound and returns its serial id. A looped sound plays until stopped, a one-shot until the next Update.
        /// </summary>
        public int PlaySound(string soundAssetName, string soundGroupName, int priority, PlaySoundParams playSoundParams, object userData)
        {
            int serialId = Interlocked.Increment(ref s_SerialId);
            if (!m_SoundGroups.ContainsKey(soundGroupName))
            {
                Log.Warning("Play sound '" + soundAssetName + "' failure: sound group '" + soundGroupName + "' does not exist.");
                return serialId;
            }

            PlayingSound sound = new PlayingSound();
            sound.SerialId = serialId;
            sound.SoundAssetName = soundAssetName;
            sound.SoundGroupName = soundGroupName;
            sound.Loop = playSoundParams != null && playSoundParams.Loop;
            m_PlayingSounds.Add(sound);
            return serialId;
        }

        public bool StopSound(int serialId)
        {
            return m_PlayingSounds.RemoveAll(sound => sound.SerialId == serialId) > 0;
        }

        /// <summary>
        /// The asset names of the sounds playing in the group.
        /// </summary>
        public string[] GetPlayingSounds(string soundGroupName)
        {
            List<string> names = new List<string>();
            foreach (PlayingSound sound in m_PlayingSounds)
            {
                if (sound.SoundGroupName == soundGroupName)
                {
                    names.Add(sound.SoundAssetName);
                }
            }

            return names.ToArray();
        }

        private void Update()
        {
            // One-shot sounds are over by the next frame.
            m_PlayingSounds.RemoveAll(sound => !sound.Loop);
        }
    }
}
