using Project.Common;
using UnityEngine;

namespace Project.OrganizationRegist
{
    /// <summary>
    /// Scene entry script that opens the confirmation page of the organization read from the QR
    /// code or the code input on the shared registration layout.
    /// </summary>
    public class OrganizationRegistConfStart : MonoBehaviour
    {
        void Start()
        {
            OrganizationRegistController organizationRegistController = ResourceAccessor.GetPrefab("root_group_login_layout_root", GameObject.Find("uGuiCanvas/Main").transform).GetComponent<OrganizationRegistController>();
            if (organizationRegistController != null) {
                //確認ページを表示
                organizationRegistController.SetConfirmation();
            }
        }
    }
}
