/*
 * Holds scene-wide static flags and references that the UI and tracking scripts share, plus a
 * self-reference set in Awake and cleared in OnDestroy. Start looks up the object named Content
 * for ResetModelPos to use. EnableGyro switches the main camera's gyro controller on or off. When
 * turning it on, it schedules ResetModelPos 0.2 seconds later, which resets the model control on
 * Content.
 */
using UnityEngine;
        public class GameManager : MonoBehaviour
    {
        public static GameManager Inst = null;
        public static bool m_isModelExist ;
        public static bool m_isMenuPanelOn ;
        public static bool m_isIdentifyModel;
        public static UnityEngine.GameObject m_target;
        public static GameObject Content;
        public static bool m_isFrontCamera ;
        void Awake()
        {
            Inst = this;
        }
        void Start()
        {
            Content = GameObject.Find("Content").gameObject;
        }

         void OnDestroy()
        {
            Inst = null;
        }

         void LateUpdate()
        {
        }
         public void EnableGyro(bool isEnable)
        {
            var gyroCtrl = Camera.main.GetComponent<J_GyroController>();
            if(gyroCtrl)
            {
                if(isEnable)
                {
                    // Invoke calls the method by its name string, so renaming ResetModelPos breaks
                    // this without a compile error.
                    Invoke("ResetModelPos",0.2f);
                    gyroCtrl.SetGyroEnable(true);
                }
                else
                {
                    gyroCtrl.SetGyroEnable(isEnable);
                }
            }
        }

        private void ResetModelPos()
        {
            // Resets only when Content holds at least one child model.
            if(Content != null && Content.transform.childCount > 0)
            {
                MyHelper.showLogMsg("--GetContentModelControl");
                J_ModelControl ctrl = Content.GetComponent<J_ModelControl>();
                if(ctrl)
                {
                    MyHelper.showLogMsg("--GyroThenRestModelPos");
                    ctrl.ResetModelTrans();
                }
            }
        }

        public static void _ClearContent()
        {
            J_MainUIControl.Inst._ClickToClearModel();
        }

    }
