/*
 * Builds and shows a camera-device picker. Open first makes the number of buttons in the scroll
 * content match the device list, keeping the template button and cloning it as needed. It then
 * gives each button its sprites and device name, highlights the selected device and wires the
 * click handlers. Clicking an unselected button plays a sound, reports the device name through the
 * callback and moves the highlight. The close button plays the Close animation. _selectButton is
 * shared by Open and every click handler and tracks which CameraChangeButton is highlighted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Project.Common
{
public class CameraChange : MonoBehaviour
{
    [SerializeField]
    private Button _deviceButton = default;

    [SerializeField]
    private Button _colseButton = default;

    [SerializeField]
    private GameObject[] _colseObject = default;

    [SerializeField]
    private ScrollRect _scrollRect = default;

    [SerializeField]
    private Animator _animator = default;

    [SerializeField]
    private Sprite[] _cameraSpriets = default;

    [SerializeField]
    private Sprite[] _cameraSelectSpriets = default;

    [SerializeField]
    private Sprite[] _buttonSpriets = default;

    private List<Button> _cameraDeviceList = new List<Button>();

    private CameraChangeButton _selectButton = null;

    public void Open(string[] devices, Action<string> changeCameraAction = null, string selectDevaiceName = "")
    {
        // Rebuilds only when the count differs. With the same count, the existing buttons are
        // reused and only their contents and listeners are refreshed.
        if (_cameraDeviceList.Count != devices.Length)
        {
            // カメラデバイスの削除
            var order = 0;
            foreach (var content in _scrollRect.content)
            {
                order++;
                // The first child of the content is kept and every other child is destroyed, so
                // the template button must be the content's first child.
                if (order == 1)
                {
                    continue;
                }
                Destroy(((Transform)content).gameObject);
            }

            // カメラデバイスのリスト削除
            _cameraDeviceList.Clear();

            // クローンして増やす
            _cameraDeviceList.Add(_deviceButton);
            // Starts at 1 because the template already fills slot 0; for example, three devices
            // produce two clones.
            for (var index = _cameraDeviceList.Count; index < devices.Length; index++)
            {
                // 追加ボタン生成
                var cloneObj = Instantiate(_deviceButton, _scrollRect.content);

                // 追加ボタンのボタンコンポーネントを取得する
                _cameraDeviceList.Add(cloneObj.GetComponent<Button>());
            }
        }

        _animator.Play("Open");


        for (var index = 0; index < _cameraDeviceList.Count; index++)
        {
            var cameraButton = _cameraDeviceList[index].GetComponent<CameraChangeButton>();
            // Both sprite arrays need at least as many entries as there are devices, because they
            // are indexed by the same position.
            cameraButton.SetSprite(_cameraSpriets[index], _cameraSelectSpriets[index], devices[index]);

            // 選択しているカメラかどうか
            cameraButton.ChangeSelect(selectDevaiceName == devices[index]);

            // 選択しているカメラならば保存
            if (selectDevaiceName == devices[index])
            {
                _selectButton = cameraButton;
            }

            // Copies the loop index so that each listener captures its own value rather than the
            // shared loop variable.
            var i = index;
            // Old listeners are removed so that repeated Open calls don't stack several handlers
            // on one button.
            _cameraDeviceList[index].onClick.RemoveAllListeners();
            _cameraDeviceList[index].onClick.AddListener(() =>
            {
                // Clicking the camera that is already selected does nothing: no sound and no
                // callback.
                if (_selectButton == cameraButton)
                {
                    return;
                }

                SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
                changeCameraAction?.Invoke(devices[i]);


                _selectButton.ChangeSelect(false);
                cameraButton.ChangeSelect(true);

                _selectButton = cameraButton;
            });
        }

        // If no device matched and nothing was selected before, the first button is highlighted.
        // An empty device list gives it an empty label.
        if (_selectButton == null)
        {
            _selectButton = _cameraDeviceList[0].GetComponent<CameraChangeButton>();
            _selectButton.SetSprite(_cameraSpriets[0], _cameraSelectSpriets[0], devices.Length == 0 ? "" : devices[0]);
            _selectButton.ChangeSelect(true);
        }



        // Cleared for the same reason as the device buttons, so that one click closes the picker
        // only once.
        _colseButton.onClick.RemoveAllListeners();
        _colseButton.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
            Close();
        });
    }

    private void ChangeCameraSprite()
    {
        _cameraDeviceList[0].transform.Find("");
    }

    private void Close()
    {
        _animator.Play("Close");
    }

}
}
