/*
 * Shows one camera-device button in either its selected or its unselected form. SetSprite fills
 * the camera images and the device name for both forms at once. ChangeSelect swaps the background
 * sprite and switches which of the two child objects is active, so changing the selection needs no
 * new data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Project.Common
{
public class CameraChangeButton : MonoBehaviour
{
    [SerializeField]
    private Image _buttonImage = default;

    /// <summary>
    /// Background sprites for _buttonImage; ChangeSelect picks one of the two.
    /// </summary>
    [SerializeField]
    private Sprite _buttonNoSelect = default;

    [SerializeField]
    private Sprite _buttonSelect = default;


    [SerializeField]
    private GameObject _noSelect = default;

    [SerializeField]
    private GameObject _select = default;


    /// <summary>
    /// 選択されていないカメラボタンの画像
    /// </summary>
    [SerializeField]
    private Image _cameraNoSelect = default;

    /// <summary>
    /// 選択されているカメラボタンの画像
    /// </summary>
    [SerializeField]
    private Image _cameraSelect = default;


    /// <summary>
    /// Both texts receive the same device name, one for each form.
    /// </summary>
    [SerializeField]
    private Text _deviceNoSelectText = default;

    [SerializeField]
    private Text _deviceSelectText = default;


    /// <summary>
    /// カメラボタンの情報更新
    /// </summary>
    /// <param name="cameraNoSelect">選択されていないカメラボタンの画像</param>
    /// <param name="cameraSelect">選択されているカメラボタンの画像</param>
    /// <param name="deviceName">カメラの名前</param>
    public void SetSprite(Sprite cameraNoSelect, Sprite cameraSelect, string deviceName)
    {
        _cameraNoSelect.sprite = cameraNoSelect;
        _cameraSelect.sprite = cameraSelect;

        _deviceNoSelectText.text = deviceName;
        _deviceSelectText.text = deviceName;
    }

    /// <summary>
    /// 選択状態変更
    /// </summary>
    /// <param name="isSelect"></param>
    public void ChangeSelect(bool isSelect)
    {
        // _noSelect and _select are always set to opposite states, so exactly one form is visible
        // after each call.
        _buttonImage.sprite = isSelect ? _buttonSelect : _buttonNoSelect;

        _noSelect.SetActive(!isSelect);
        _select.SetActive(isSelect);
    }
}
}
