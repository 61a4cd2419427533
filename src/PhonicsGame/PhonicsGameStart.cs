/*
 * Creates the mini-game from its prefab at startup and places it under the main UI canvas.
 */
using UnityEngine;
using ToolSystem.Scene;
using ToolSystem.Gfx;
using Project.Common;

namespace Project.PhonicsGame
{
	public class PhonicsGameStart : MonoBehaviour {

	    // ゲーム本体のプレハブ
	    [SerializeField]
	    GameObject miniGamePrefab;

	    GameObject miniGameObject;


	    //------------------
	    // モノビヘイビア
	    //------------------

	    void Start ()
	    {
	        miniGameObject = Instantiate(miniGamePrefab);
	        // Passing false keeps the prefab's own local layout values rather than preserving its
	        // world position under the new parent.
	        miniGameObject.transform.SetParent(GameObject.Find("uGuiCanvas/Main").transform, false);
	    }

	    void Update () {

	    }
	}
}
