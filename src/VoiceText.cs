/*
 * Static helper around the VoiceTextSdk engine and Unity audio. LoadVoiceDB loads the engine's DB
 * and sets ErrorMessage on failure. CreateVoiceFile writes a wav into the temporary cache and
 * records its path. PlayVoice synthesises to the fixed name "voice" and plays the result.
 * Synthesised and bundled clips both go through Play, which keeps the clip length for GetPlayTime.
 * All state is static and shared, ErrorMessage holds the text of the last failure, and
 * EndVoiceTextFile deletes every recorded file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Project.Common;
using VoiceTextSdk;

/// <summary>
/// 音声合成(VoiceText)
/// 文章から音声ファイル(wav)を作って再生する。アセットバンドルの音声ファイルの再生もここで行う
/// </summary>
public class VoiceText
{
    /// <summary>音声ファイルの保存先</summary>
    private const string VOICE_PATH = "/VoiceText";

    /// <summary>起動時の音声DBロードを行ったか</summary>
    public static bool VoiccTextInitStartText = false;

    /// <summary>起動時の音声DBロードに成功したか</summary>
    public static bool VoiccTextInitStartTextStatus = false;

    /// <summary>エラーメッセージ</summary>
    public static string ErrorMessage = "";

    /// <summary>作成した音声ファイルのパス</summary>
    public static List<string> VoiceFileList = new List<string>();

    /// <summary>
    /// Path of the most recent successful synthesis; a failed synthesis leaves the previous path in
    /// place.
    /// </summary>
    private static string s_voiceFilePath = "";
    private static float s_playTime = 0f;

    /// <summary>
    /// 音声DBのロード
    /// </summary>
    public static bool LoadVoiceDB()
    {
        bool result = VoiceTextEngine.LoadDB();
        if (!result)
        {
            ErrorMessage = "音声DBのロードに失敗しました。";
        }
        return result;
    }

    /// <summary>
    /// 音声ファイルを作る
    /// </summary>
    /// <param name="speaker">話者</param>
    /// <param name="text">文章</param>
    /// <param name="fileName">ファイル名（拡張子なし）</param>
    public static bool CreateVoiceFile(string speaker, string text, string fileName)
    {
        // Example: fileName "voice" gives temporaryCachePath followed by /VoiceText/voice.wav.
        string path = Application.temporaryCachePath + VOICE_PATH + "/" + fileName + ".wav";
        if (!VoiceTextEngine.Synthesize(speaker, text, path))
        {
            ErrorMessage = "音声ファイルを作成できませんでした。";
            return false;
        }
        s_voiceFilePath = path;
        // Reusing a name adds no second list entry, so cleanup deletes that path once.
        if (!VoiceFileList.Contains(path))
        {
            VoiceFileList.Add(path);
        }
        return true;
    }

    /// <summary>
    /// 最後に作った音声ファイルのパス
    /// </summary>
    public static string GetVoiceFilePath()
    {
        return s_voiceFilePath;
    }

    /// <summary>
    /// 最後に再生した音声の長さ（秒）
    /// </summary>
    public static float GetPlayTime()
    {
        return s_playTime;
    }

    /// <summary>
    /// 文章を合成して再生する
    /// </summary>
    public static IEnumerator PlayVoice(string speaker, string text, AudioSource audioSource, Action success = null, Action failure = null)
    {
        // A null AudioSource fails before any synthesis. failure is called in both cases, but
        // ErrorMessage is set only when synthesis fails.
        if (audioSource == null || !CreateVoiceFile(speaker, text, "voice"))
        {
            if (failure != null) failure();
            yield break;
        }
        yield return null;

        // Reads the path from s_voiceFilePath, which CreateVoiceFile has just set.
        AudioClip clip = AssetBundleManager.CreateAudioClip(s_voiceFilePath);
        Play(clip, audioSource);
        if (success != null) success();
    }

    /// <summary>
    /// アセットバンドルの音声ファイルを再生する
    /// </summary>
    public static bool PlayVoiceFromAssetBundle(string scenarioName, string fileName, DataManager.ScenarioType type, AudioSource audioSource)
    {
        if (audioSource == null)
        {
            return false;
        }
        AudioClip clip = DataManager.Instance.GetScenarioAudioClip(scenarioName, fileName, type);
        if (clip == null)
        {
            ErrorMessage = "音声ファイル(" + fileName + ")がありません。";
            return false;
        }
        Play(clip, audioSource);
        return true;
    }

    /// <summary>
    /// 作った音声ファイルをすべて削除する
    /// </summary>
    public static void EndVoiceTextFile()
    {
        foreach (string path in VoiceFileList)
        {
            // Each delete is tried separately, so a file that fails is logged and the rest are
            // still deleted before the list is cleared.
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                Debug.Log("EndVoiceTextFile: " + ex.Message);
            }
        }
        VoiceFileList.Clear();
        s_voiceFilePath = "";
    }

    private static void Play(AudioClip clip, AudioSource audioSource)
    {
        // GetPlayTime reports this length in seconds for whichever clip played last, synthesised
        // or bundled.
        s_playTime = clip.length;
        audioSource.clip = clip;
        audioSource.Play();
    }
}
