/*
 * Plays a burst of fireworks over this object's rect. Each firework is a randomly chosen prefab
 * spawned at a random point with a sound effect. The Low pattern fires once after 0.2 s, Middle
 * fires four times at 0.2 s spacing, and High fires seven times at 0.15 s spacing. The coroutine
 * then waits on the last firework's animations and destroys every spawned object together. Each
 * Fire call starts its own coroutine, so bursts can overlap.
 */
using System.Collections;
using System.Collections.Generic;
using ToolSystem;
using ToolSystem.Gfx;
using ToolSystem.Scene;
using UnityEngine;
using System.Linq;
using Project.Common;

namespace Project.PhonicsGame
{
	[DisallowMultipleComponent]
	public class RandomFireworks : MonoBehaviour {

	    [SerializeField]
	    List<GameObject> randomFireworksPrefab = new List<GameObject>();

	    void Start()
	    {
	    
	    }

	    public void Fire(PhonicsGameButtonController.FireworksPattern pattern)
	    {
	        StartCoroutine(CoFire(pattern));
	    }

	    IEnumerator CoFire(PhonicsGameButtonController.FireworksPattern pattern)
	    {
	        var objList = new List<GameObject>();

	        switch (pattern)
	        {
	            case PhonicsGameButtonController.FireworksPattern.Low:
	                yield return new WaitForSeconds(0.2f);
	                SoundManager.Instance.PlaySE(SoundManager.AudioData.FireworksExplosion1, false);
	                objList.Add(CreateFireworks());
	                break;
	            case PhonicsGameButtonController.FireworksPattern.Middle:
	                for (int i = 0; i < 4; i++)
	                {
						yield return new WaitForSeconds(0.2f);
						SoundManager.Instance.PlaySE(SoundManager.AudioData.FireworksExplosion1, false);
						objList.Add(CreateFireworks());

					}

	                break;
	            case PhonicsGameButtonController.FireworksPattern.High:
	                for (int i = 0; i < 7; i++)
	                {
						yield return new WaitForSeconds(0.15f);
						SoundManager.Instance.PlaySE(SoundManager.AudioData.FireworksExplosion1, false);
						objList.Add(CreateFireworks());
					}

	                break;
	        }

	        // Only the last-spawned layout is polled, and once it stops, all of the burst's
	        // objects are destroyed together, whether or not earlier ones are still playing.
	        var abs = objList.Last().GetComponent<LayoutUGUIRuntime>().Layout.Root;
	        while (abs.IsPlayingAll())
	            yield return null;

	        for (int i = 0; i < objList.Count; i++)
	        {
	            Destroy(objList[i]);
	        }
	    }

	    GameObject CreateFireworks()
	    {
	        AbsoluteLayout abs = null;
	        // The spawn area is this object's rect size, so it must be a RectTransform.
	        var baseSize = (transform as RectTransform).sizeDelta;

	        int rndCount = randomFireworksPrefab.Count;
	        float rndX = 0;
	        float rndY = 0;
	        int rnd = 0;
	        
	        // Offsets are taken around the centre within half the size: a width of 800 gives x in
	        // the range -400 to 400.
	        rndX = Random.Range(-(baseSize.x / 2f), baseSize.x / 2f);
	        rndY = Random.Range(-(baseSize.y / 2f), baseSize.y / 2f);

	        // The integer overload excludes the maximum, so the index runs from 0 to Count-1.
	        rnd = Random.Range(0, rndCount);

	        var obj = Instantiate(randomFireworksPrefab[rnd]);

	        obj.SetParent(gameObject, false);
	        (obj.transform as RectTransform).anchoredPosition = new Vector2(rndX, rndY);
	        abs = obj.GetComponent<LayoutUGUIRuntime>().Layout.Root;
	        abs.StartAllAnimGoStop("go_in");

	        // Prefab index 1 also plays one of the states "00" to "02", and index 2 plays one of
	        // "00" to "05"; any other index plays only "go_in".
	        if(rnd == 1)
	        {
                abs.StartAllAnimGoStop("0" + Random.Range(0, 3).ToString());
                return obj;
            }
            else if (rnd == 2)
	        {
                abs.StartAllAnimGoStop("0" + Random.Range(0, 6).ToString());

	        }
	        return obj;
	    }
    }
}
