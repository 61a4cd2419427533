/*
 * Drives a hint panel with an on button and an off button, both of which raise onClick. HintEnable
 * shows the hint once: it plays the "01" and in animations and loops the star effects. CoOutAnim
 * plays the out animation only if the hint was shown. Start caches the layout root that HintEnable
 * and CoOutAnim use, so those must not run before it. Update switches the button glow effects each
 * frame from the buttons' press and touch state, and the paired text fields are always written
 * together.
 */
using System.Collections;
using System.Collections.Generic;
using ToolSystem.Gfx;
using UnityEngine;
using ToolSystem;
using UnityEngine.UI;
using UnityEngine.Events;
using Project.Common;

namespace Project.PhonicsGame
{

	public class PhonicsHintController :  PrefabObjectBase {

	    /// <summary>
	    /// Raised by either button; the on button first switches itself and the time background to
	    /// their "go_time" state.
	    /// </summary>
	    public UnityEvent onClick = new UnityEvent();

	    public Text[] hintText = new Text[2];

	    [SerializeField]
	    UguiInfoComponent[] starEff = new UguiInfoComponent[2];

	    [SerializeField]
	    Text[] timeText = new Text[2];

	    [SerializeField]
	    UguiInfoComponent[] hintTitle = new UguiInfoComponent[2];

	    [SerializeField]
		LayoutUGUIButton offButton;

	    [SerializeField]
		UguiInfoComponent offButtonEff;

	    [SerializeField]
		LayoutUGUIButton onButton;

	    [SerializeField]
		UguiInfoComponent onButtonEff;

	    /// <summary>
	    /// Cached in Start and read by the on-button listener.
	    /// </summary>
	    UguiInfoComponent onButtonUguiInfo;

	    [SerializeField]
	    UguiInfoComponent bgTime;

	    AbsoluteLayout root;

	    /// <summary>
	    /// Set by HintEnable and never cleared here, so the hint shows at most once and CoOutAnim
	    /// animates only after it has shown.
	    /// </summary>
	    bool isTouched;


	    public void HintButtonDisable()
	    {
	        onButton.SetValid(false);
	        onButtonEff.View.enabled = false;
	        offButton.SetValid(false);
	        offButtonEff.View.enabled = false;

	        hintTitle[0].View.enabled = false;
	        hintTitle[1].View.enabled = false;
	        // The time labels' parent objects carry the background views, so this hides each
	        // label's backing panel.
	        timeText[0].transform.parent.GetComponent<UguiInfoComponent>().View.enabled = false;
	        timeText[1].transform.parent.GetComponent<UguiInfoComponent>().View.enabled = false;

	    }

	    public IEnumerator CoOutAnim()
	    {
	        // If the hint was never shown, the coroutine ends at once without waiting.
	        if (isTouched)
	        {
	            // Running animations are stopped before the out sequence starts, and the
	            // 0.5-second wait gives callers time for it to play.
	            root.StopAllAnim();
	            root.StartAllAnimGoStop("go_out", "st_out");
	            yield return new WaitForSeconds(0.5f);
	        }
	    }

	    public void SetTimeText( float time)
	    {
	        // The cast truncates toward zero, so 12.7 becomes "-12sec"; both labels get the same
	        // text.
	        timeText[0].text = "-" + ( (int)time).ToString() + "sec";
	        timeText[1].text = "-" + ((int)time).ToString() + "sec";
	    }



	    public void HintEnable()
	    {
	        // The guard makes repeat calls do nothing.
	        if (!isTouched)
	        {
	            isTouched = true;
	            root.StartAllAnimGoStop("01");
	            root.StartAllAnimGoStop("go_in", "st_in");

	            for( int i = 0; i < starEff.Length; i++ )
	            {
	                AbsoluteLayout starLayout = starEff[i].View as AbsoluteLayout;
	                // Every child of each star layout loops frames 0 to 24.
	                for(int j = 0; j < starLayout.viewCount; j++ )
	                {
	                    (starLayout[j] as AbsoluteLayout).StartAllAnimLoopFrame(0, 24);
	                }
	            }
	        }
	    }

	    void Start()
	    {
	        // The root must be set here before HintEnable or CoOutAnim runs.
	        root = GetComponent<LayoutUGUIRuntime>().Layout.Root;

	        timeText[0].GetComponent<UguiInfoComponent>().View.Col = Color.white;
	        timeText[0].GetComponent<Outline>().effectColor = Color.white;

	        timeText[1].GetComponent<UguiInfoComponent>().View.Col = Color.white;
	        timeText[1].GetComponent<Outline>().effectColor = Color.white;

	        hintText[0].GetComponent<UguiInfoComponent>().View.Col = Color.white;
	        hintText[0].lineSpacing = 0f;
	        hintText[0].fontStyle = FontStyle.Bold;

	        hintText[1].GetComponent<UguiInfoComponent>().View.Col = Color.white;
	        hintText[1].lineSpacing = 0f;
	        hintText[1].fontStyle = FontStyle.Bold;


	        // Puts the panel in its initial "00" state before any hint is shown.
	        root.StartAllAnimGoStop("00");

	        (onButtonEff.View as AbsoluteLayout).StartAllAnimLoopFrame(0, 34);
	        (offButtonEff.View as AbsoluteLayout).StartAllAnimLoopFrame(0, 34);

	        // The off button only forwards the click.
	        offButton.onClick.AddListener(() => { onClick.Invoke(); });

	        onButtonUguiInfo = onButton.GetComponent<UguiInfoComponent>();

	        onButton.onClick.AddListener(() =>
	        {
	            (onButtonUguiInfo.View as AbsoluteLayout).StartAnimGoStop("go_time", "st_in");
	            (bgTime.View as AbsoluteLayout).StartAnimGoStop("go_time", "st_in");
	            onClick.Invoke();
	        });
	    }

	    void Update()
	    {
	        // While either button is held, both glows are hidden, and the return skips the touch
	        // checks below.
	        if (onButton.IsPress || offButton.IsPress)
	        {
	            onButtonEff.View.enabled = false;
	            offButtonEff.View.enabled = false;
	            return;
	        }

	        if (!onButton.IsPress && !onButton.IsPress)
	        {
	            // Both glows show when either button accepts touch and hide when neither does.
	            if (offButton.IsValidTouch || onButton.IsValidTouch)
	            {
	                onButtonEff.View.enabled = true;
	                offButtonEff.View.enabled = true;
	                return;
	            }
	            else if ( !offButton.IsValidTouch && !onButton.IsValidTouch)
	            {
	                onButtonEff.View.enabled = false;
	                offButtonEff.View.enabled = false;
	            }
	        }
	    }
	}
}
