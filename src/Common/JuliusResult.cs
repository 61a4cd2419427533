/*
 * Holds one shared record of a single recording attempt and scores it: raw 16-bit samples,
 * first-seen timestamps of speech and recording events, and Julius first- and second-pass
 * recognition results (words, phoneme strings, confidences). Callers reset it with Initialize,
 * feed it through AddEventTime, AddSamples, AddPass1 and AddPass2 while recognition runs, then
 * call the scorers. GetImpression multiplies a volume band by a reaction-time score.
 * GetPronunciation scores the English-phoneme share of the top result, and GetFluency multiplies a
 * speed band by the same timing score. The samples are also written to a WAV file in the temporary
 * cache, then read back as base64 or as an AudioClip to measure its length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace Project.Common
{
    /// <summary>
    /// Julius解析結果
    /// </summary>
    public class JuliusResult
    {
        #region フィールド
        /// <summary>
        /// Lazily created by GetInstance, so every caller shares the same lists and timestamps.
        /// </summary>
        private static JuliusResult instance;

        /// <summary>
        /// 発話リストすべて格納用
        /// </summary>
        private List<string> m_compareList = new List<string>();

        /// <summary>
        /// イベント発生時間
        /// </summary>
        private Dictionary<EventTime, DateTime> isEventTimes = new Dictionary<EventTime, DateTime>();

        /// <summary>
        /// 録音したデータを格納
        /// </summary>
        public List<Int16> isSamples = new List<Int16>();

        /// <summary>
        /// 認識結果_Pass1
        /// </summary>
        public List<PassData> isPass1 = new List<PassData>();

        /// <summary>
        /// 認識結果_Pass2
        /// </summary>
        public List<PassData> isPass2 = new List<PassData>();

        /// <summary>
        /// wavを保存、確認する際のファイル名
        /// </summary>
        private const string JULIUS_PHONEME_PATH = @"/JuliusPhoneme";

        /// <summary>
        /// 分析するファイル名
        /// </summary>
        private const string JULIUS_PHONEME_FILE = "phoneme.wav";

        /// <summary>
        /// 認識結果データ格納用クラス
        /// </summary>
        public class PassData
        {
            /// <summary>
            /// Parallel arrays: entry i of each belongs to word i, and GetPronunciation indexes all
            /// three with the same i.
            /// </summary>
            public string[] isStrResult;
            public string[] isPhonomeResult;
            public float[] isConfidenceResult;
            public string GetStrResult()
            {
                return string.Join(" ", isStrResult);
            }
            public string GetPhonomeResult()
            {
                return string.Join(" ", isPhonomeResult);
            }
            /// <summary>
            /// Each value is followed by a space, so the result carries a trailing space, and an
            /// empty array gives an empty string.
            /// </summary>
            public string GetConfidenceResult()
            {
                string str = "";
                for (int i = 0; i < isConfidenceResult.Length; i++)
                {
                    str += isConfidenceResult[i].ToString() + " ";
                }
                return str;
            }
        }

        /// <summary>
        /// イベント発生時間キー
        /// </summary>
        public enum EventTime
        {
            /// <summary>
            /// Keys for isEventTimes; the scorers subtract SpeechReady from SpeechStart, and
            /// SpeechStart from SpeechStop.
            /// </summary>
            SpeechReady,
            SpeechStart,
            SpeechStop,
            RecStart,
            RecEnd,
        }

        /// <summary>
        /// 発話開始位置
        /// </summary>
        public int isSpeechStartIndex = 0;

        /// <summary>
        /// 録音データの再生時間
        /// </summary>
        public float waveFilePlayTime;

        #endregion

        #region 技術的フィールド

        /// <summary>
        /// マッチした選択肢の比較文字列を返す
        /// </summary>
        /// <returns></returns>
        public List<string> GetCompareList()
        {
            // Returns the live list, not a copy, so its contents change on the next CheckAnser
            // call.
            return m_compareList;
        }

        /// <summary>
        /// インスタンス取得
        /// </summary>
        /// <returns></returns>
        public static JuliusResult GetInstance()
        {
            // Created on first use; there is no way to replace or reset the instance other than
            // calling Initialize on it.
            if (instance == null)
            {
                instance = new JuliusResult();
            }
            return instance;
        }

        /// <summary>
        /// 保持している値すべて初期化
        /// </summary>
        public void Initialize()
        {
            // Clears the event times, samples and both pass lists; m_compareList,
            // isSpeechStartIndex and waveFilePlayTime keep their values.
            isEventTimes.Clear();
            isSamples.Clear();
            isPass1.Clear();
            isPass2.Clear();
        }

        /// <summary>
        /// 回答取得
        /// </summary>
        /// <returns></returns>
        public string GetAnswer()
        {
            return "";
        }

        /// <summary>
        /// イベント発生時間登録（一回しか登録されない）
        /// </summary>
        /// <param name="eventTime"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public bool AddEventTime(EventTime eventTime, DateTime time)
        {
            // First registration wins: a second call for the same key returns false and leaves the
            // earlier time in place.
            if (isEventTimes.ContainsKey(eventTime)) return false;

            isEventTimes.Add(eventTime, time);

            return true;
        }

        /// <summary>
        /// イベント発生時間取得
        /// </summary>
        /// <param name="eventTime"></param>
        /// <returns></returns>
        public DateTime GetEventTime(EventTime eventTime)
        {
            // Missing keys yield DateTime.MinValue instead of throwing, unlike the direct indexer
            // used by the scorers.
            DateTime time;

            if (isEventTimes.ContainsKey(eventTime))
            {
                time = isEventTimes[eventTime];
            }
            else
            {
                time = DateTime.MinValue;
            }

            return time;
        }

        /// <summary>
        /// 音声データ登録
        /// </summary>
        /// <param name="inSamples"></param>
        public void AddSamples(List<Int16> inSamples)
        {
            // Null input is ignored; otherwise the samples are appended after any already stored.
            if (inSamples != null)
            {
                isSamples.AddRange(inSamples);
            }
        }

        /// <summary>
        /// 録音した隙間時間部分を削除して保存
        /// </summary>
        public void MakeWaveFile(string fileName, string path)
        {
            // 保存先フォルダ取得
            string fullPath = Path.Combine(path, fileName);
            Debug.Log("wavファイル出力先:" + fullPath);
            if (!Directory.Exists(Path.GetDirectoryName(fullPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            }

            // Starts up to 24000 samples before the detected speech start (1.5 s at the 16000 Hz
            // rate the WAV header declares), clamped to 0. For example, a start index of 10000
            // gives 0, so the whole buffer is saved, and 40000 gives 16000.
            int index = isSpeechStartIndex - 24000;
            if(index < 0) { index = 0; }
            Debug.Log("isSamplesの件数:"+isSamples.Count.ToString() + "範囲は" + index + "～" + (isSamples.Count-index).ToString());

            try
            {
                // WaveFileAsync.Save hands the write to a background task and returns at once, so
                // the file may not exist yet when this line completes. The catch only sees errors
                // raised while starting the task, such as a bad GetRange span.
                WaveFileAsync.Save(fullPath, isSamples.GetRange(index, isSamples.Count - index), null);
                Debug.Log("wav作成完了");
            }catch(Exception ex)
            {
                Debug.Log("音声データ保存失敗：" +ex.ToString());
            }
        }

        /// <summary>
        /// 録音ファイルパスを取得
        /// </summary>
        /// <returns></returns>
        public string GetRecordingFilePath()
        {
            // 保存先フォルダ取得
            Debug.Log("録音ファイルパス: " + Application.temporaryCachePath + JULIUS_PHONEME_PATH + "/" + JULIUS_PHONEME_FILE);
            // Same folder and file name that GetPhoneme writes and CheckPhonemePlayTime reads.
            return Application.temporaryCachePath + JULIUS_PHONEME_PATH + "/" + JULIUS_PHONEME_FILE;
        }

        /// <summary>
        /// wavファイルクリア
        /// </summary>
        public void ClearWaveFile()
        {
            try
            {
                // 保存先フォルダ取得
                if (Directory.Exists(Application.temporaryCachePath + JULIUS_PHONEME_PATH))
                {
                    // The files are deleted first because Directory.Delete without the recursive
                    // flag only removes an empty folder.
                    string[] files = Directory.GetFiles(Application.temporaryCachePath + JULIUS_PHONEME_PATH);
                    foreach (string file in files)
                    {
                        Debug.Log(file + "を削除");
                        File.Delete(file);
                    }

                    // Any IO failure here or above is only logged, so a partly cleared folder can
                    // remain.
                    Directory.Delete(Application.temporaryCachePath + JULIUS_PHONEME_PATH);
                    Debug.Log(Application.temporaryCachePath + JULIUS_PHONEME_PATH + "を削除");
                }
            }
            catch(Exception ex)
            {
                Debug.Log("ClearWaveFile :" + ex.Message);
            }
        }

        /// <summary>
        /// Wavファイルをbase64文字列に変換
        /// </summary>
        /// <returns></returns>
        public string ConvertWaveToBase64(string fileName, string path)
        {
            string strBase64 = "";

            // 保存先フォルダ取得
            string fullPath = Path.Combine(path, fileName);
            Debug.Log("wavファイル取得:" + fullPath);

            if (File.Exists(fullPath))
            {


                try
                {
                    using (FileStream fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read))
                    {
                        // Reads the whole file into memory in one call; an empty file gives an
                        // empty base64 string.
                        byte[] bytes = new byte[fs.Length];
                        fs.Read(bytes, 0, bytes.Length);
                        strBase64 = Convert.ToBase64String(bytes);
                    }
                }
                catch
                {
                    // Also reached if the background WAV write still holds the file, in which case
                    // the method returns an empty string.
                    Debug.Log("ファイルがまだ閉じれていない");
                }
            
            }
            else
            {
                Debug.Log(fullPath + " がなかった");
            }

            return strBase64;
        }


        /// <summary>
        /// 音素文字列を取得
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetPhoneme(Action<string> callback)
        {
            // Writes the trimmed samples to the fixed cache path; the write continues on a
            // background task.
            MakeWaveFile(JULIUS_PHONEME_FILE, Application.temporaryCachePath + JULIUS_PHONEME_PATH);
            // Gives the background WAV write a second to finish before the file is read back; a
            // longer write can still give an empty result.
            yield return new WaitForSeconds(1.0f);
            // An empty string comes back when the file is missing or unreadable, and the callback
            // still receives it.
            string strBase64 = ConvertWaveToBase64(JULIUS_PHONEME_FILE, Application.temporaryCachePath + JULIUS_PHONEME_PATH);
            Debug.Log("音素文字列:" + strBase64);
            if (callback != null)
            {
                callback(strBase64);
            }
        }



        /// <summary>
        /// 発話されたか判定する
        /// ★メモ：短い文字を発話すると発話量が極端に須らない可能性がある。
        /// </summary>
        /// <param name="samplePlayTime"></param>
        /// <returns></returns>
        public IEnumerator CheckPhonemePlayTime(float samplePlayTime, Action successCallback = null, Action failureCallback = null)
        {
            bool result = true;

            // 保存先フォルダ取得
            string path = Path.Combine(Application.temporaryCachePath + JULIUS_PHONEME_PATH, JULIUS_PHONEME_FILE);
            Debug.Log("wavファイル取得: " + path);
            float playTime = 0;


            // With no recorded file, only the failure callback runs and the coroutine ends.
            if (!File.Exists(path))
            {
                Debug.Log(path + " がなかった");
                if (failureCallback != null)
                {
                    failureCallback();
                }
                yield break;
            }

            // Loads the WAV through Unity's audio loader to get its duration; the coroutine yields
            // one frame at a time until the request finishes.
            using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip("file://" + path, AudioType.WAV))
            {
                www.SendWebRequest();
                while (!www.isDone)
                {
                    yield return null;
                }

                // On a request error playTime stays 0, which fails the half-length check below for
                // any positive sample length.
                if (www.error == null)
                {
                    AudioClip gotAC = DownloadHandlerAudioClip.GetContent(www);
                    playTime = gotAC.length;
                }
            }

            // The attempt passes unless it is shorter than half the sample: a 3.0 s sample with a
            // 1.4 s recording fails (1.5 > 1.4), and one of 1.5 s or more passes.
            Debug.Log("発話した音声の再生時間:" + playTime.ToString() + " サンプル音声の再生時間:" + samplePlayTime.ToString());

            // 半分以下かどうかチェックする
            if(samplePlayTime / 2 > playTime)
            {
                result = false;
            }

            Debug.Log("判定結果: " + result.ToString());
            if(result)
            {
                if (successCallback != null)
                {
                    successCallback();
                }
            }
            else
            {
                if (failureCallback != null)
                {
                    failureCallback();
                }
            }
            yield break;
        }



        /// <summary>
        /// 認識結果格納(Pass1)
        /// </summary>
        public void AddPass1(string[] strResult, string[] phonomeResult,float[] confidenceResult)
        {
            // The arrays are stored by reference, so changing them afterwards changes the stored
            // result.
            var item = new PassData();

            item.isStrResult = strResult;
            item.isPhonomeResult = phonomeResult;
            item.isConfidenceResult = confidenceResult;

            isPass1.Add(item);
        }

        /// <summary>
        /// 認識結果格納(Pass2)
        /// </summary>
        public void AddPass2(string[] strResult, string[] phonomeResult, float[] confidenceResult)
        {
            var item = new PassData();

            item.isStrResult = strResult;
            item.isPhonomeResult = phonomeResult;
            item.isConfidenceResult = confidenceResult;

            isPass2.Add(item);
        }

        /// <summary>
        /// 印象評価
        /// </summary>
        /// <returns></returns>
        public float GetImpression()
        {
            // Needs SpeechReady and SpeechStart registered, because the dictionary indexer below
            // throws KeyNotFoundException for a missing key. Example: volume 0.9 and a 3500 ms
            // delay (timing 0.5) give 0.45.
            Debug.Log("--- 印象判定開始 ---");

            // ボリュームを参照
            float volume = CheckVolume();
            Debug.Log("ボリューム:" + volume.ToString());

            // 時間計測
            TimeSpan ts = isEventTimes[EventTime.SpeechStart].Subtract(isEventTimes[EventTime.SpeechReady]);
            Debug.Log("スピーチ開始時間の差分: " + ts);

            // 判定
            float speechTiming = CheckSpeechTiming(ts);
            Debug.Log("スピーチタイミング: " + speechTiming.ToString());

            // 総合点
            float result = 1.0f * volume * speechTiming;
            Debug.Log("最終結果: 1.0f * " + volume.ToString() + " * " + speechTiming.ToString() + " = " + result.ToString());
            Debug.Log("-------------------");
            return result;
        }

        /// <summary>
        /// ボリューム確認（平均値から）
        /// </summary>
        /// <returns></returns>
        private float CheckVolume()
        {
            // With no samples the volume factor is 0, which zeroes the whole impression score.
            if (isSamples.Count == 0)
            {
                Debug.Log("サンプルデータが取れない");
                return 0.0f;
            }

            double volume = 0;
            try
            {
                // Math.Abs throws OverflowException for Int16.MinValue, and the catch below turns
                // that case into the 0.7 band.
                volume = isSamples.Select(a => { return Math.Abs(a); }).Average(a => a); // 絶対値にしてから平均値取得
                Debug.Log("ボリューム算出結果:" + volume.ToString());
            }
            catch
            {
                return 0.7f;
            }

            float result = 0.0f;
            // Bands on the mean absolute amplitude: under 200 gives 0.7; 200–299 or over 1000
            // gives 0.8; 300–399 or 801–1000 gives 0.9; 400–800 gives 1.0. For example, 350 gives
            // 0.9 and 1200 gives 0.8.
            if (volume < 200)
            {
                result = 0.7f;
            }
            else if (volume < 300 || volume > 1000)
            {
                result = 0.8f;
            }
            else if (volume < 400 || volume > 800)
            {
                result = 0.9f;
            }
            else
            {
                result = 1.0f;
            }

            return result;
        }

        /// <summary>
        /// スピーチタイミングチェック
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private float CheckSpeechTiming(TimeSpan value)
        {
            float result = 0.0f;
            // The timing score falls linearly from 1 at 1000 ms to 0 at 6000 ms; for example, 3500
            // ms gives 1 − 2500/5000 = 0.5.
            if (value.TotalMilliseconds < 1000) //1000ms未満なら1点
            {
                result = 1.0f;
            }
            else if (value.TotalMilliseconds > 6000) //6000ms超なら0点
            {
                result = 0.0f;
            }
            else //直線を引く。
            {
                // Only reached for 1000–6000 ms, so the result stays between 0 and 1.
                result = 1.0f - (((float)(value.TotalMilliseconds) - 1000.0f) / 5000.0f); //1000ms～6000msにかけて1点～0点へ向かう直線の数式。つまり、5000msかけて点数が1点減るということ。
            }
            return result;
        }



        /// <summary>
        /// 発音評価
        /// </summary>
        /// <param name="inAnser"></param>
        /// <returns></returns>
        public float GetPronunciation(string inAnser)
        {
            // The answer is normalised before matching: ? ! . and , are dropped, apostrophes
            // become underscores and the text is uppercased, so "Don't go!" becomes "DON_T GO".
            Debug.Log("--- 発話判定開始 ---");

            // 呼び出し元との出力差分を埋めるために変換してから比較
            string strAnswer = inAnser.Replace("?", "").Replace("!", "").Replace(".", "").Replace(",", "").Replace("'", "_").ToUpper();
            Debug.Log("チェック用文字列:" + strAnswer);

            // まずはPass2のリストで見つかるかどうか
            bool flg = false;

            // Only the top second-pass hypothesis is checked, and its words joined by single
            // spaces must equal the answer exactly.
            if (isPass2.Count() > 0 && isPass2[0].GetStrResult().ToUpper().TrimStart().TrimEnd().Equals(strAnswer))
            {
                flg = true; // 見つかった
            }

            // 見つかったとき
            if (flg)
            {
                Debug.Log("Pass2のリストで見つかったのでスコア算出開始");
                // スコア計算
                float score_en = 0;
                float score_jp = 0;
                if (isPass2[0].GetStrResult().ToUpper().TrimStart().TrimEnd().Equals(strAnswer))
                {
                    string[] workWords = isPass2[0].isStrResult;
                    string[] workPhonoms = isPass2[0].isPhonomeResult;
                    float[] workConfidences = isPass2[0].isConfidenceResult;
                    float count_en_all = 0;
                    int count_en = 0;
                    float count_jp_all = 0;
                    int count_jp = 0;

                    // workPhonoms and workConfidences must have at least as many entries as
                    // workWords, since all three are read at index i.
                    for (int i = 0; i < workWords.Length; i++)
                    {
                        // 単語の中には音素列が空っぽの場合がある（<s>と</s>）らしいので空なら処理スキップ
                        if (string.IsNullOrEmpty(workWords[i]))
                        {
                            continue;
                        }

                        // Each space-separated phoneme counts once and adds its word's confidence,
                        // so a word with three phonemes weighs three times.
                        string[] workPhonom = workPhonoms[i].Split(' ');
                        Debug.LogFormat("words[{0}]: {1}, phonome[{0}]: {2}, confidence[{0}]: {3}", i, workWords[i], workPhonoms[i], workConfidences[i]);

                        // 英語発音と日本語発音をスコア計算して加算
                        for (int j = 0; j < workPhonom.Count(); j++)
                        {
                            // 英語なら
                            if (workPhonom[j].ToUpper().Equals(workPhonom[j]) == true)
                            {
                                // A phoneme counts as English when uppercasing leaves it
                                // unchanged, so a lowercase phoneme is counted as Japanese.
                                count_en_all += workConfidences[i];
                                count_en++;
                            }
                            else
                            {
                                count_jp_all += workConfidences[i];
                                count_jp++;
                            }
                        }
                    }
                    Debug.LogFormat("英語発音数:{0}, スコア:{1}", count_en, count_en_all);
                    Debug.LogFormat("日本語発音数:{0}, スコア:{1}", count_jp, count_jp_all);

                    // 英語の数がゼロなら何もせず
                    if (count_en != 0 && count_en_all != 0)
                    {
                        // Each side's score is its share of the total confidence times its mean
                        // confidence. Example: 3 English phonemes at 0.9 and 1 Japanese at 0.5
                        // give en_all 2.7, jp_all 0.5, score_en 2.7/3.2×0.9 ≈ 0.759 and score_jp
                        // 0.5/3.2×0.5 ≈ 0.078.
                        score_en += (count_en_all / (count_en_all + count_jp_all)) * (count_en_all / (float)count_en);
                    }
                    // 日本語の数がゼロなら何もせず
                    if (count_jp != 0 && count_jp_all != 0)
                    {
                        score_jp += (count_jp_all / (count_en_all + count_jp_all)) * (count_jp_all / (float)count_jp);
                    }
                }

                float score_all = score_en + score_jp;
                Debug.Log("合計スコア = 英語:" + score_en.ToString() + " 日本語:" + score_jp.ToString() + " = " + score_all.ToString());

                // The returned value is the English share of the combined score; in the example
                // above, 0.759/0.837 ≈ 0.907.
                float score_rate_en = score_en / score_all;
                Debug.Log("英語割合:" + score_rate_en.ToString());

                float score_rate_jp = score_jp / score_all;
                Debug.Log("日本語割合:" + score_rate_jp.ToString());

                Debug.Log("Pass2リスト 最終スコア:" + score_rate_en.ToString());

                Debug.Log("-------------------");
                return score_rate_en;
            }
            else
            {
                Debug.Log("Pass2のリストで見つからなかった");
            }

            // Pass1のリストで見つかるかどうか
            flg = false;
            // Reached only when the second pass did not match; the first-pass top result is then
            // checked the same way.
            if (isPass1.Count > 0 && isPass1[0].GetStrResult().ToUpper().TrimStart().TrimEnd().Equals(strAnswer))
            {
                flg = true; // 見つかった
            }

            // 見つかった場合
            if (flg)
            {
                Debug.Log("Pass1のリストで見つかった");
                // スコア計算
                int count = 0;
                int count_en = 0;
                if (isPass1[0].GetStrResult().ToUpper().TrimStart().TrimEnd().Equals(strAnswer))
                {
                    foreach (string line in isPass1[0].isStrResult)
                    {
                        // 単語の中には音素列が空っぽの場合がある（<s>と</s>）らしいので空なら処理スキップ
                        if (string.IsNullOrEmpty(line))
                        {
                            continue;
                        }

                        // 英語の場合
                        if (line == line.ToUpper())
                        {
                            // An uppercase word counts as English; every non-empty word also adds
                            // to count.
                            count_en++;
                        }

                        // いろんな単語があるとは言え、結局は把握してるのは文字数とBOS、EOSが付随してくるのと、英語だった場合のaが来る場合だけ把握している
                        count++;
                    }
                }

                // 文字がなかった場合は0ポイント
                if (count == 0)
                {
                    Debug.Log("Pass1で文字列が見つからなかった");
                    Debug.Log("-------------------");
                    return 0;
                }
                Debug.Log("Pass1リスト 最終スコア:" + ((float)count_en / count).ToString());
                Debug.Log("-------------------");
                // With 3 non-empty words, all uppercase, this gives 3/(3+3) = 0.5.
                return (float)count_en / (count_en + count);
            }

            Debug.Log("Pass2, Pass1のリストで見つからなかった");
            Debug.Log("-------------------");
            return 0.0f;
        }

        /// <summary>
        /// 流暢評価
        /// </summary>
        /// <param name="inAnswerSampleVoiceSpeed"></param>
        /// <returns></returns>
        public float GetFluency(float inAnswerSampleVoiceSpeed)
        {
            // Needs SpeechReady, SpeechStart and SpeechStop registered, since each is read with
            // the throwing indexer.
            Debug.Log("--- 流暢判定開始 ---");
            Debug.Log("再生時間:" + inAnswerSampleVoiceSpeed.ToString());

            // 発話長の判定
            TimeSpan ts = isEventTimes[EventTime.SpeechStop].Subtract(isEventTimes[EventTime.SpeechStart]);
            Debug.Log("発話開始時間と停止時間の差分:" + ts);
            // The speech length in seconds; for example, 2700 ms becomes 2.7.
            float deff = (float)(ts.TotalMilliseconds / 1000.0); // 秒に変換

            // 音声認識終了自動切替を使用する場合は余白時間を引いた差分を採用する
            if (PlayData.Instance.isVoiceRecognitionSwitchingEnabled)
            {
                Debug.Log("差分値から、一旦ミリセコンド値を出して、秒に変換:"+deff);
                Debug.Log("tailmargin値:" + JuliusManager.tailmarginSave);
                // tailmarginSave is treated as milliseconds and converted to seconds before it is
                // subtracted.
                float tailMargin = (float)(JuliusManager.tailmarginSave / 1000.0f);
                deff -= tailMargin;
                Debug.Log("発話長からtailmarginを引いた差分:" + deff);
            }


            // 速さの判定
            float voiceSpeed = CheckSpeechSpeed(inAnswerSampleVoiceSpeed, deff);
            Debug.Log("発話速度:" + voiceSpeed.ToString());

            // 発話開始タイミングのチェック
            TimeSpan ts2 = isEventTimes[EventTime.SpeechStart].Subtract(isEventTimes[EventTime.SpeechReady]);
            Debug.Log("発話準備時間と発話開始時間の差分:" + ts2);

            // 判定
            float speechTiming = CheckSpeechTiming(ts2);
            Debug.Log("発話タイミング:" + speechTiming.ToString());

            // 総合点
            float result = 1.0f * voiceSpeed * speechTiming;
            Debug.Log("最終結果: 1.0f * " + voiceSpeed.ToString() + " * " + speechTiming.ToString() + " = " + result.ToString());
            Debug.Log("-------------------");
            return result;
        }

        /// <summary>
        /// 発話速度チェック
        /// </summary>
        /// <param name="inAnswerSampleVoiceSpeed"></param>
        /// <param name="inVoiceSpeed"></param>
        /// <returns></returns>
        public float CheckSpeechSpeed(float inAnswerSampleVoiceSpeed, float inVoiceSpeed)
        {
            // A positive diff means the speech was shorter than the sample. Example: sample 2.0 s,
            // speech 2.7 s gives −0.7, which lands in the 0.7 band.
            float diff = inAnswerSampleVoiceSpeed - inVoiceSpeed;
            Debug.LogFormat("sample:{0}, speech:{1}, diff=>{2}", inAnswerSampleVoiceSpeed, inVoiceSpeed, diff);

            float result = 0.0f;
            // Speaking more than 0.6 s faster gives 0.8. Being slower by over 1.0, 0.8, 0.6 or 0.4
            // s gives 0.5, 0.6, 0.7 or 0.8. Anything from −0.4 to 0.6 gives 1.0.
            if (diff > 0.6f)
            {
                result = 0.8f;
            }
            else if (diff < -1.0f)
            {
                result = 0.5f;
            }
            else if (diff < -0.8f)
            {
                result = 0.6f;
            }
            else if (diff < -0.6f)
            {
                result = 0.7f;
            }
            else if (diff < -0.4f)
            {
                result = 0.8f;
            }
            else
            {
                result = 1.0f;
            }

            return result;
        }

        /// <summary>
        /// 発話がリストでマッチした場合は選択肢の連番を返す
        /// </summary>
        /// <param name="inAnser"></param>
        /// <returns></returns>
        public int CheckAnser(List<string> inAnser)
        {
            // Cleared on every call, so GetCompareList reflects only the latest comparison.
            m_compareList.Clear();

            for (int i = 0; i < isPass2.Count(); i++)
            {
                Debug.Log("[Pass2]GetStrResult_" + isPass2[i].GetStrResult());
                string word = isPass2[i].GetStrResult().ToUpper().TrimStart().TrimEnd();
                string phome = isPass2[i].GetPhonomeResult();
                Debug.LogFormat("[Pass2] Result[{0}]: {1}", i, word);
                Debug.LogFormat("[Pass2] Phonome[{0}]: {1}", i, phome);
                float[] confidences = isPass2[i].isConfidenceResult;
                string strConfid = "";
                // Skips the first and last confidence values when building the log line.
                for (int j = 1; j < confidences.Count() - 1; j++)
                {
                    strConfid += confidences[j].ToString() + " ";
                }
                Debug.LogFormat("[Pass2] confidence: {0}", strConfid);
            }

            // 行数を減らし、出力を同じにして比較。
            List<string> baseAns = new List<string>();
            for (int i = 0; i < inAnser.Count; i++)
            {
                // Choices go through the same normalisation as GetPronunciation, so punctuation
                // and case differences do not block a match.
                baseAns.Add(inAnser[i].Replace("?", "").Replace("!", "").Replace(".", "").Replace(",", "").Replace("'", "_").ToUpper());
            }

            if (isPass1.Count > 0 && isPass2.Count > 0)
            {
                // 一番信頼度の高いリストを対象に比較値を作る。
                string seikai = isPass2[0].GetStrResult().ToUpper().TrimStart().TrimEnd();
                for (int i = 0; i < baseAns.Count; i++)
                {
                    string compare = "Pass2 [0][" + i + "]\nPass2の内容：[" + seikai + "]\n選択肢：[" + baseAns[i] + "]\n";
                    m_compareList.Add(compare);
                    Debug.Log(compare);
                    // Returns the index of the first choice equal to the top second-pass result,
                    // so with duplicate choices the earlier one wins.
                    if (seikai.Equals(baseAns[i]))
                    {
                        // この関数の戻り値で、前の行で-1なら終了メッセージを、それ以外なら正誤を返す。連番で番号を返す。
                        return i;
                    }
                }
            }

            // −1 when there is no match, or when either pass list is empty.
            return -1;
        }
        #endregion
    }

}
