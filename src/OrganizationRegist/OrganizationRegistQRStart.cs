/*
 * Scene-start hook that creates the organization registration layout under uGuiCanvas/Main and, if
 * the controller is found, switches it to the QR-only login screen.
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
    public class OrganizationRegistQRStart : MonoBehaviour
    {

        void Start()
        {

            // A new copy of the layout is created each time this component starts, and
            // uGuiCanvas/Main must already exist in the scene.
            OrganizationRegistController organizationRegistController = ResourceAccessor.GetPrefab("root_group_login_layout_root", GameObject.Find("uGuiCanvas/Main").transform).GetComponent<OrganizationRegistController>();
            // When the component is missing, the layout remains with no screen chosen.
            if (organizationRegistController != null) {
                //QRログイン専用画面を表示
                organizationRegistController.SetQRCodeOrganization();
            }
        }

        void Update()
        {
        }
    }
}
