// Stands in for the Julius speech recognizer (a native plug-in) and the device microphone.
// The microphone hears text that the host "says"; the recognizer matches it against the
// sentences of the enabled grammars (dictionaries) and reports the result the way the
// plug-in's callbacks do: words, phonemes and confidences for pass 1 and pass 2, and the
// recorded samples (16 kHz, mono, 16-bit).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Julius
{
    /// <summary>
    /// The microphone: what the host says is queued until a listening recognizer hears it.
    /// </summary>
    public static class JuliusEngine
    {
        /// <summary>Sample rate of the recording.</summary>
        public const int SampleRate = 16000;

        /// <summary>Seconds of speech per character of the text said.</summary>
        public const float SecondsPerCharacter = 0.08f;

        static readonly Queue<string> s_spoken = new Queue<string>();
        static readonly object s_lock = new object();

        /// <summary>True while a recognizer has the microphone open.</summary>
        public static bool IsListening { get; set; }

        /// <summary>Says text into the microphone.</summary>
        public static void Say(string text)
        {
            lock (s_lock)
            {
                s_spoken.Enqueue(text ?? "");
            }
        }

        /// <summary>Takes the next thing said, if any.</summary>
        public static bool TryHear(out string text)
        {
            lock (s_lock)
            {
                if (s_spoken.Count > 0)
                {
                    text = s_spoken.Dequeue();
                    return true;
                }
            }
            text = null;
            return false;
        }

        /// <summary>Forgets everything said and not yet heard.</summary>
        public static void Clear()
        {
            lock (s_lock)
            {
                s_spoken.Clear();
            }
        }

        /// <summary>Length in seconds of the speech for a text.</summary>
        public static float SpeechLength(string text)
        {
            return Math.Max(0.5f, (text ?? "").Length * SecondsPerCharacter);
        }

        /// <summary>
        /// The samples the microphone records for a text: a voiced tone for the length of the
        /// speech (mean amplitude about 570).
        /// </summary>
        public static short[] Record(string text)
        {
            int count = (int)(SpeechLength(text) * SampleRate);
            var samples = new short[count];
            for (int i = 0; i < count; i++)
            {
                samples[i] = (short)(900 * Math.Sin(2 * Math.PI * 220 * i / SampleRate));
            }
            return samples;
        }
    }

    /// <summary>One hypothesis of a recognition pass.</summary>
    public class Hypothesis
    {
        /// <summary>Words; the first and last are the empty sentence start and end.</summary>
        public string[] Words;
        /// <summary>Phonemes of each word, separated by spaces (English phonemes in capitals).</summary>
        public string[] Phonemes;
        /// <summary>Confidence of each word.</summary>
        public float[] Confidences;
    }

    /// <summary>
    /// The recognizer: grammars by name, each enabled or not, and the matching of what was said.
    /// </summary>
    public class Recognizer
    {
        class Grammar
        {
            public List<string> Sentences;
            public bool Enabled = true;
        }

        readonly Dictionary<string, Grammar> m_grammars = new Dictionary<string, Grammar>();

        /// <summary>Trailing silence (ms) that ends an utterance.</summary>
        public int TailMargin = 400;

        /// <summary>Utterances longer than this (ms) are rejected; 0 = no limit.</summary>
        public int RejectLong;

        /// <summary>Adds a grammar (enabled) from its sentences.</summary>
        public void AddGrammar(string name, IEnumerable<string> sentences)
        {
            m_grammars[name] = new Grammar { Sentences = sentences.Where(s => !string.IsNullOrWhiteSpace(s)).ToList() };
        }

        public bool HasGrammar(string name)
        {
            return m_grammars.ContainsKey(name);
        }

        public bool SetEnabled(string name, bool enabled)
        {
            if (!m_grammars.TryGetValue(name, out Grammar grammar))
            {
                return false;
            }
            grammar.Enabled = enabled;
            return true;
        }

        public bool IsEnabled(string name)
        {
            return m_grammars.TryGetValue(name, out Grammar grammar) && grammar.Enabled;
        }

        /// <summary>Removes every grammar.</summary>
        public void Clear()
        {
            m_grammars.Clear();
        }

        /// <summary>
        /// Recognizes what was said. Returns null when it matches no sentence of an enabled grammar
        /// or is longer than RejectLong.
        /// </summary>
        public Hypothesis Recognize(string spoken)
        {
            if (RejectLong > 0 && JuliusEngine.SpeechLength(spoken) * 1000 > RejectLong)
            {
                return null;
            }
            string said = Normalize(spoken);
            if (said.Length == 0)
            {
                return null;
            }
            foreach (Grammar grammar in m_grammars.Values)
            {
                if (!grammar.Enabled) continue;
                foreach (string sentence in grammar.Sentences)
                {
                    if (Normalize(sentence) == said)
                    {
                        return MakeHypothesis(said);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The form the grammar's words take: no ? ! . , or ", an apostrophe written as _,
        /// capitals, single spaces.
        /// </summary>
        public static string Normalize(string text)
        {
            var sb = new StringBuilder();
            foreach (char c in (text ?? "").ToUpperInvariant())
            {
                if (c == '?' || c == '!' || c == '.' || c == ',' || c == '"') continue;
                sb.Append(c == '\'' ? '_' : (char.IsWhiteSpace(c) ? ' ' : c));
            }
            return string.Join(" ", sb.ToString().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }

        static Hypothesis MakeHypothesis(string sentence)
        {
            string[] words = sentence.Split(' ');
            var hyp = new Hypothesis
            {
                Words = new string[words.Length + 2],
                Phonemes = new string[words.Length + 2],
                Confidences = new float[words.Length + 2],
            };
            hyp.Words[0] = ""; hyp.Phonemes[0] = ""; hyp.Confidences[0] = 1f;
            for (int i = 0; i < words.Length; i++)
            {
                hyp.Words[i + 1] = words[i];
                hyp.Phonemes[i + 1] = ToPhonemes(words[i]);
                hyp.Confidences[i + 1] = 1f;
            }
            int last = words.Length + 1;
            hyp.Words[last] = ""; hyp.Phonemes[last] = ""; hyp.Confidences[last] = 1f;
            return hyp;
        }

        static readonly Dictionary<char, string> s_letterPhonemes = new Dictionary<char, string>
        {
            {'A',"AE"},{'B',"B"},{'C',"K"},{'D',"D"},{'E',"EH"},{'F',"F"},{'G',"G"},{'H',"HH"},
            {'I',"IH"},{'J',"JH"},{'K',"K"},{'L',"L"},{'M',"M"},{'N',"N"},{'O',"AA"},{'P',"P"},
            {'Q',"K"},{'R',"R"},{'S',"S"},{'T',"T"},{'U',"AH"},{'V',"V"},{'W',"W"},{'X',"K S"},
            {'Y',"Y"},{'Z',"Z"},
        };

        /// <summary>Phonemes of a word, letter by letter, repeated phonemes merged.</summary>
        static string ToPhonemes(string word)
        {
            var list = new List<string>();
            foreach (char c in word)
            {
                if (!s_letterPhonemes.TryGetValue(c, out string ph))
                {
                    if (char.IsDigit(c)) ph = "N"; else continue;
                }
                foreach (string p in ph.Split(' '))
                {
                    if (list.Count == 0 || list[list.Count - 1] != p) list.Add(p);
                }
            }
            if (list.Count == 0) list.Add("SIL");
            return string.Join(" ", list);
        }
    }
}
