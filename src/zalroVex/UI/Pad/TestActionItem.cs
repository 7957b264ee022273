/*
 * Shows one test configuration as a clickable list entry with an image and a title. init keeps the
 * config and the parent object. On click, the item passes its own GameObject to the parent through
 * SendMessage and turns on WowCamera on both cameras.
 */
using UnityEngine;

namespace zalroVex.UI.Pad
{
    public class TestActionItem: MonoBehaviour
    {

        public MT_Data_TestConfig data;
        public UnityEngine.UI.Image image;
        public GameObject parentObject;
        public UnityEngine.UI.Text titleLabel;

        private Sprite loadedSprite;


        public void init(MT_Data_TestConfig data, GameObject _parentObject)
        {
            this.data = data;
            this.parentObject = _parentObject;

            // Picks the sprite whose name equals data.image. If none matches, Array.Find returns
            // null and the image has no sprite.
            image.sprite = System.Array.Find(Client.Utils.MonoSingleton<Client.Utils.ResourceManager>.Instance.LoadAllSpriteFromFolder(Client.Utils.RESOURCE_ENUM.IP_FOLDER_TESTIMAGE), p => p.name == data.image);

			titleLabel.text = data.Title;
        }

        /// <summary>
        /// 点击当前的动作，通过代理传送测试名称和按钮(像素图),当前结构体
        /// </summary>
        public void OnClickItemButton()
        {
            // With no parent the click does nothing, and the cameras are left unchanged too.
            if (parentObject != null)
            {
                // DontRequireReceiver means no error is raised if the parent has no
                // OnClickItemButton method.
                parentObject.SendMessage("OnClickItemButton", this.gameObject, SendMessageOptions.DontRequireReceiver);

                //相机启用WowCamera脚本
                Client.Utils.MonoSingleton<CameraMag>.Instance.Camera1.GetComponent<WowCamera>().enabled = true;
                Client.Utils.MonoSingleton<CameraMag>.Instance.Camera2.GetComponent<WowCamera>().enabled = true;
            }
		}

    }


}
