/*
 * Sets up the root UI layer of a scene. Awake creates a "Main" container sized to the parent
 * CanvasScaler's reference resolution and places an instance of DataManager's letterbox prefab
 * inside it. In debug builds it also adds an FPS label, an optional memory readout and, outside
 * the listed gameplay scenes, buttons that open the debug menu or a memory panel. Update keeps the
 * letterbox above its siblings and refreshes the debug labels. Initialize places a layout prefab
 * under the container, applies its textures through SetTexture and then passes the object to a
 * callback, so it depends on Awake having run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ToolSystem;
using Project.Common;
using ToolSystem.Gfx;
using System;
using UnityEngine.SceneManagement;

namespace Project.Common
{
public class InitializeUI : MonoBehaviour
{
    //本体
    private GameObject m_filterObj;
    //レターボックス
    private GameObject m_letterBox;

    private Text isDebugText;

    /// <summary>
    /// FPS計測用フレームカウンター
    /// </summary>
    private int m_frameCount;
    /// <summary>
    /// FPS計測用に前回の更新時間を記憶
    /// </summary>
    private float m_prevTime;

    private Text m_fpsText;

    private void Awake()
    {
        // The reference resolution becomes the container's size, so children laid out in reference
        // pixels match the canvas design size.
        Vector2 adjustReferencePixelPerUnit = base.gameObject.GetComponentInParent<CanvasScaler>().referenceResolution;
        m_filterObj = new GameObject();
        m_filterObj.transform.SetParent(this.transform);
        m_filterObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_filterObj.transform.localScale = new Vector3(1f, 1f, 1f);
        RectTransform rect1 = m_filterObj.AddComponent<RectTransform>();
        rect1.sizeDelta = adjustReferencePixelPerUnit;
        m_filterObj.name = "Main";

        m_letterBox = Instantiate(DataManager.Instance.GetLeterBox());
        m_letterBox.transform.SetParent(m_filterObj.transform);
        // Zero offsets make the letterbox exactly match its anchor rectangle inside the container.
        m_letterBox.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        m_letterBox.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        m_letterBox.transform.localScale = new Vector3(1f, 1f, 1f);
        m_letterBox.name = "LetterBox";

        if (PlayData.Instance.isDebugBuild)
        {
            //デバッグのメニューボタンははく
            string scene_name = SceneManager.GetActiveScene().name;

            //デバッグのFPS表記追加
            RectTransform rect_fps = InterfaceUI.CreateUI(this.GetComponent<RectTransform>(), "DebugFps",
                InterfaceRectTransformType.LowerCenter, new Vector2(0f, 15f), new Vector2(130f, 30f));
            m_fpsText = InterfaceUI.CreateText(rect_fps, "Text");
            m_fpsText.fontSize = 25;
            m_fpsText.alignment = TextAnchor.MiddleLeft;
            m_fpsText.color = new Color(255f, 255f, 255f, 1);
            m_fpsText.gameObject.AddComponent<Outline>();

            if (PlayData.Instance.isDebugMemory == true)
            {
                // Created only when isDebugMemory is set; Update reads isDebugText under the same
                // condition.
                isDebugText = InterfaceUI.CreateText(m_letterBox.GetComponent<RectTransform>(), "text");
                isDebugText.color = Color.red;
                isDebugText.resizeTextForBestFit = true;
                isDebugText.raycastTarget = false;
                isDebugText.alignment = TextAnchor.MiddleLeft;
            }

            // stayFlag stays true for every scene name not listed below. The listed scenes get no
            // debug menu or memory buttons.
            bool stayFlag = true;
            if (scene_name == "Story")
            {
                stayFlag = false;
            }
            else if (scene_name == "SayIt")
            {
                stayFlag = false;
            }
            else if (scene_name == "SpeachTraining")
            {
                stayFlag = false;
            }
            else if (scene_name == "MiniLesson")
            {
                stayFlag = false;
            }
            else if (scene_name == "RolePlay")
            {
                stayFlag = false;
            }
            else if (scene_name == "Quest")
            {
                stayFlag = false;
            }
            else if (scene_name == "Special")
            {
                stayFlag = false;
            }
            else if (scene_name == "PhonicsGame")
            {
                stayFlag = false;
            }
            else if (scene_name == "SentenceGame")
            {
                stayFlag = false;
            }
            else if (scene_name == "Result")
            {
                stayFlag = false;
            }

            if (stayFlag == true)
            {
                //デバッグメニューボタン
                RectTransform rect3 = InterfaceButton.Make("Debug", InterfaceRectTransformType.MiddleCenter, new Vector2(-325f, 617f), new Vector2(100f, 100f), "Debug Menu");
                rect3.SetParent(m_letterBox.transform, false);

                // ボタンの押されたとき
                rect3.gameObject.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    SceneChanger.LoadScene(SceneChanger.Scene.DebugMenu);
                });
                // Half alpha keeps the debug buttons see-through over the scene.
                rect3.gameObject.AddComponent<CanvasGroup>().alpha = 0.5f;

                if (PlayData.Instance.isDebugMemory == true)
                {
                    //デバッグメモリボタン
                    RectTransform rect4 = InterfaceButton.Make("MemoryDebug", InterfaceRectTransformType.MiddleCenter, new Vector2(325f, 317f), new Vector2(100f, 100f), "Debug Memory");
                    rect4.SetParent(m_letterBox.transform, false);

                    // ボタンの押されたとき
                    rect4.gameObject.GetComponent<Button>().onClick.AddListener(delegate ()
                    {
                        // Each press creates a new panel and moves it to the end of the
                        // letterbox's children so it draws on top.
                        GameObject info = GameObject.Instantiate(Resources.Load<GameObject>("Debug/Prefabs/DebugMemoryPanel"));
                        info.transform.SetParent(m_letterBox.transform, false);
                        info.transform.SetAsLastSibling();
                    });
                    rect4.gameObject.AddComponent<CanvasGroup>().alpha = 0.5f;
                }
            }
        }
    }

    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        //UIより前に出て来る
        m_letterBox.transform.SetAsLastSibling();

        if (PlayData.Instance.isDebugBuild)
        {
            if (PlayData.Instance.isDebugMemory == true)
            {
                isDebugText.text = "使用量：" + PlayData.Instance.isDebugMemoryCunt.ToString() + "\n" + "最大量：" + PlayData.Instance.isDebugMemoryCuntMax.ToString();
            }

            // FPS is the frame count divided by the real time elapsed, over windows of at least
            // 0.5 s; for example, 31 frames in 0.52 s shows "FPS:59.62".
            m_frameCount++;
            float time = Time.realtimeSinceStartup - m_prevTime;
            if (0.5f <= time)
            {
                //フレームレートを表示
                m_fpsText.text = string.Format("FPS:{0}", (m_frameCount / time).ToString("f2"));
                m_frameCount = 0;
                m_prevTime = Time.realtimeSinceStartup;
            }
        }
    }

    /// <summary>
    /// m_filterObj is created in Awake, so calling this before Awake runs fails.
    /// </summary>
    public Transform GetMain()
    {
        return m_filterObj.transform;
    }

    /// <summary>
    /// 初期化シーケンス
    /// </summary>
    public System.Collections.IEnumerator Initialize(GameObject prefab, TexUVFilePack texturePack, UnityEngine.Events.UnityAction<GameObject> callBack = null)
    {
        GameObject mainObj = (GameObject)GameObject.Instantiate(prefab);
        mainObj.SetParent(m_filterObj, false);

        // The prefab must carry a LayoutUGUIRuntime, because SetTexture uses it directly.
        ToolSystem.Gfx.LayoutUGUIRuntime runtime = mainObj.GetComponent<ToolSystem.Gfx.LayoutUGUIRuntime>();

        // The callback runs only after the texture coroutine ends, so it receives an object that
        // already has its textures.
        yield return StartCoroutine(SetTexture(runtime, texturePack));

        if (callBack != null)
        {
            callBack.Invoke(mainObj);
        }
    }


    /// <summary>
    /// テクスチャセット
    /// </summary>
    protected System.Collections.IEnumerator SetTexture(LayoutUGUIRuntime runtime, TexUVFilePack texUVFilePack)
    {
        // Builds one UV manager from the pack. If the runtime is not ready, it waits a single
        // frame before collecting and pasting the textures.
        runtime.Initialize(new TexUVListManager[] { texUVFilePack.CreateUvManager() });
        if (!runtime.IsReady)
        {
            yield return null;
        }

        LayoutUGUIRuntime.TextureSet[] textureSets = runtime.CollectUseTextureSet(new TexUVFilePack[] { texUVFilePack });
        runtime.PasteTexture(textureSets);

        // Set only after the textures have been pasted.
        runtime.IsUpdate = true;
    }
}
}
