/*
 * Animates a loading indicator. Start registers it with UpdateComponentManager, and each update
 * call then rotates the circle further about Z. Start also schedules logoChange every 0.3 s after
 * 0.1 s, which cycles the number counter. OnDestroy removes the registration.
 */
using UnityEngine;
using UnityEngine.UI;
namespace zalroVex.UI.Pad
{
    public class GraphLoadingUI : MonoBehaviour, Client.Utils.UpdateComponent
    {
        [SerializeField]
        private Transform circle;
        private int rateCircle = 10;

        //上面的LOGO的图标
        [SerializeField]
        private Image logoSprite;

        //起始的旋转的值
        private int rotationValue;

        //第几个图片
        private int number = 1;
        void Start()
        {
            Client.Utils.Singleton<Client.Utils.UpdateComponentManager>.Instance.addAlwayUpdateComponet(this, Client.Utils.UPDATE_SPACE.NONE);
            this.InvokeRepeating("logoChange", 0.1f, 0.3f);
        }
        void OnDestroy()
        {
            Client.Utils.Singleton<Client.Utils.UpdateComponentManager>.Instance.delUpdateComponent(this);
        }


        private void logoChange()
        {
            
            // The counter takes values 2 through 14: once it passes 13 it resets to 1 and is then
            // incremented to 2.
            if (number > 13)
            {
                number = 1;
            }
            number += 1;
        }

        public void update(float deltaTime, float fixedDeltaTime, float realDeltaTime)
        {
            // The angle grows rateCircle degrees per update call, not per second, so spin speed
            // follows the update rate. With 10 per call, the value reaches 370 and then resets to
            // 0.
            rotationValue += this.rateCircle;
            this.circle.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -rotationValue));
            if (this.rotationValue > 360)
            {
                this.rotationValue = 0;
            }
        }
    }
}
