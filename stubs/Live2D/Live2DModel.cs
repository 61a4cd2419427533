// Stands in for the Live2D Cubism renderer: a model is loaded by character name and shows
// motions. Nothing is drawn; each model records the motions it was asked to show, and a motion
// lasts a fixed time unless it loops (wait motions).
using System.Collections.Generic;

namespace Live2D
{
    /// <summary>A loaded character model.</summary>
    public class Live2DModel
    {
        /// <summary>Seconds a motion plays before it ends (looping motions never end).</summary>
        public const float MotionLength = 1.5f;

        static readonly List<Live2DModel> s_models = new List<Live2DModel>();

        /// <summary>Every model loaded and not yet released.</summary>
        public static IReadOnlyList<Live2DModel> Models { get { return s_models; } }

        /// <summary>Character name of the model.</summary>
        public string Name { get; private set; }

        /// <summary>Motion now showing ("" before the first).</summary>
        public string CurrentMotion { get; private set; } = "";

        /// <summary>Every motion shown, in order.</summary>
        public List<string> MotionHistory { get; } = new List<string>();

        float m_motionStart;
        bool m_loop;

        Live2DModel(string name)
        {
            Name = name;
        }

        /// <summary>Loads the model of a character.</summary>
        public static Live2DModel Load(string name)
        {
            var model = new Live2DModel(name);
            s_models.Add(model);
            return model;
        }

        /// <summary>Finds a loaded model by character name.</summary>
        public static Live2DModel Find(string name)
        {
            return s_models.Find(m => m.Name == name);
        }

        /// <summary>
        /// True when the motion name is one the models carry: F (face) 2 digits, then M (motion)
        /// or W (wait, looping), 2 digits, e.g. F01W01, F06M09.
        /// </summary>
        public static bool HasMotion(string motion)
        {
            return motion != null && motion.Length == 6 && motion[0] == 'F'
                && char.IsDigit(motion[1]) && char.IsDigit(motion[2])
                && (motion[3] == 'M' || motion[3] == 'W')
                && char.IsDigit(motion[4]) && char.IsDigit(motion[5]);
        }

        /// <summary>Starts a motion at time now (seconds).</summary>
        public bool StartMotion(string motion, float now)
        {
            if (!HasMotion(motion))
            {
                return false;
            }
            CurrentMotion = motion;
            MotionHistory.Add(motion);
            m_motionStart = now;
            m_loop = motion[3] == 'W';
            return true;
        }

        /// <summary>
        /// True when the current motion has ended at time now. A looping (wait) motion counts as
        /// ended: the character is idle.
        /// </summary>
        public bool IsMotionFinished(float now)
        {
            return m_loop || now - m_motionStart >= MotionLength;
        }

        /// <summary>Releases the model.</summary>
        public void Release()
        {
            s_models.Remove(this);
        }

        /// <summary>Releases every model.</summary>
        public static void ReleaseAll()
        {
            s_models.Clear();
        }
    }
}
