// Stand-in for UnityEngine's legacy Animation, AnimationState, AnimationClip and WrapMode: the clip's
// state advances in game time (Time.time) by its speed; a blank clip lasts 1 s; nothing is drawn.
namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2 }

    public class AnimationClip : Object
    {
        /// Seconds; clips here are blank and last a fixed second.
        public float length => 1f;
    }

    public class AnimationState
    {
        internal readonly Animation owner;
        internal readonly AnimationClip clip;
        private float m_Time, m_Speed = 1f, m_Stamp;
        private bool m_Playing;

        internal AnimationState(Animation owner, AnimationClip clip) { this.owner = owner; this.clip = clip; }

        public float speed { get => m_Speed; set { Sync(); m_Speed = value; } }
        public float time { get { Sync(); return m_Time; } set { Sync(); m_Time = value; } }
        internal float length => clip.length;
        internal bool playing { get { Sync(); return m_Playing; } set { Sync(); m_Playing = value; } }

        /// Brings the time up to now; a clip that does not loop stops at its end and rewinds.
        private void Sync()
        {
            var now = Time.time;
            if (m_Playing)
            {
                m_Time += (now - m_Stamp) * m_Speed;
                if (owner.wrapMode != WrapMode.Loop && m_Time >= length) { m_Playing = false; m_Time = 0f; }
            }
            m_Stamp = now;
        }
    }

    public class Animation : Behaviour
    {
        [SerializeField] private AnimationClip m_Animation;
        [SerializeField] private WrapMode m_WrapMode;
        private AnimationState m_State;

        /// The default clip (a blank one when the scene set none).
        public AnimationClip clip
        {
            get { if (ReferenceEquals(m_Animation, null)) m_Animation = new AnimationClip { name = "Animation" }; return m_Animation; }
            set => m_Animation = value;
        }
        public WrapMode wrapMode { get => m_WrapMode; set => m_WrapMode = value; }

        /// The state of the clip with this name, or null.
        public AnimationState this[string clipName] => clip != null && clip.name == clipName ? State() : null;

        /// Plays the default clip from where its state stands.
        public bool Play()
        {
            if (clip == null) return false;
            State().playing = true;
            return true;
        }

        private AnimationState State()
        {
            if (m_State == null || m_State.clip != clip) m_State = new AnimationState(this, clip);
            return m_State;
        }
    }
}
