/*
 * Scene-start hook that builds the organization registration layout under uGuiCanvas/Main and, if
 * it carries a controller, shows the explanation page for normal login.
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
    public class OrganizationRegistTitleStart : MonoBehaviour
    {
        void Start()
        {

            // The layout is attached under uGuiCanvas/Main, which must exist before this Start
            // runs.
            OrganizationRegistController organizationRegistController = ResourceAccessor.GetPrefab("root_group_login_layout_root", GameObject.Find("uGuiCanvas/Main").transform).GetComponent<OrganizationRegistController>();
            // A layout without the controller is left on screen and no page is set.
            if (organizationRegistController != null) {
                //通常ログインの説明ページを表示
                organizationRegistController.SetQRCodeNomal();
            }
        }

        void Update()
        {
        }
    }
}
