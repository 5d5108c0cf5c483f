// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup: the mixer keeps the values of its
// exposed parameters; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

        /// Sets an exposed parameter.
        public bool SetFloat(string name, float value)
        {
            m_Parameters[name] = value;
            return true;
        }

        /// The value of an exposed parameter; false (and 0) if it was never set.
        public bool GetFloat(string name, out float value) => m_Parameters.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object { }
}
