/*
 * Publishes this panel's camera view controller to the settings singleton in Awake, sets it again
 * in Start if it is null by then, and passes refresh requests to the swing button.
 */
using Client.Utils;

using UnityEngine;

namespace zalroVex.UI.Pad
{
	public class LeftActionUI : MonoBehaviour
	{
		public RectTransform offset;

		public CameraViewController cameraUI;

		public SwingButtonUI swingButtonUI;

		private void Awake()
		{
			MonoSingleton<SettingControlProcess>.Instance.cameraViewController = this.cameraUI;
		}

		private void Start()
		{
			if (MonoSingleton<SettingControlProcess>.Instance.cameraViewController == null)
			{
				MonoSingleton<SettingControlProcess>.Instance.cameraViewController = this.cameraUI;
			}
		}

		public void RefreshUI()
		{
			this.swingButtonUI.RefreashUI();
		}
	}
}
