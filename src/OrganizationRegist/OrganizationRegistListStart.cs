/*
 * Scene-start hook that builds the organization registration layout under the main canvas and,
 * when the prefab has an OrganizationRegistController, opens its screen for choosing an
 * affiliation from a list.
 */
using Project.Common;
using BestHTTP;
using HTTPStatusCode = BestHTTP.HTTPStatusCode;
using UnityEngine;
using System;
using UnityEngine.UI;
using ToolSystem.Gfx;
using Random = UnityEngine.Random;
using ToolSystem;
using ToolSystem.Tool.Util;
using UnityEngine.Purchasing;
using static Project.Common.PlayData.Entity;
using ToolSystem.Tool.Gfx.Loading;
using ToolSystem.Gfx;
using ZXing;
using UnityEngine.Events;
using UnityEngine.Scripting;
using UnityEngine.UI;
using ToolSystem;
using UnityEngine;

namespace Project.OrganizationRegist
{
    public class OrganizationRegistListStart : MonoBehaviour
    {
        void Start()
        {

            // The scene must contain an object at uGuiCanvas/Main before Start runs, because the
            // new layout is parented under it.
            OrganizationRegistController organizationRegistController = ResourceAccessor.GetPrefab("root_group_login_layout_root", GameObject.Find("uGuiCanvas/Main").transform).GetComponent<OrganizationRegistController>();
            // Without an OrganizationRegistController on the prefab, the layout stays on screen
            // and no screen is selected.
            if (organizationRegistController != null) {
                //所属先を一覧より選択する画面を表示
                organizationRegistController.SetAffiliation();
            }
        }

        void Update()
        {
        }
    }
}
