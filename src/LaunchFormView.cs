/*
 * Looks up the launch form's login widgets under a given root by fixed child names. These are the
 * login area, the Wechat, phone and test-entry buttons, and the phone, password, code-login and
 * register panels. The constructor stores each one in a public field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValneVio
{
    public class LaunchFormView
    {
        /// <summary>
        /// Each constant is the name of a child under root, and the constructor uses it for that
        /// child's lookup, so these names must match the prefab.
        /// </summary>
        public const string transform_Login = "tran_Login";
        public const string button_Wechat = "btn_Wechat";
        public const string button_Phone = "btn_Phone";
        public const string button_TestEnterGame = "btn_TestEnterGame";
        public const string transform_PhoneLogin = "tran_PhoneLogin";
        public const string transform_PwdLogin = "tran_PwdLogin";
        public const string transform_CodeLogin = "tran_CodeLogin";
        public const string transform_Register = "tran_Register";
        
        
        public Transform tran_Login;
        public Button btn_Wechat;
        public Button btn_Phone;
        public Button btn_TestEnterGame;
        public Transform tran_PhoneLogin;
        public Transform tran_PwdLogin;
        public Transform tran_CodeLogin;
        public Transform tran_Register;
        public Transform root;
        /// <summary>
        /// Every field is filled once, here, from the same root, so the logic using this view can
        /// switch between login panels through these references alone.
        /// </summary>
        public LaunchFormView(Transform _root)
        {
            this.root = _root;

            this.tran_Login = UIComponentExpand.FindTran(root, transform_Login);
            this.btn_Wechat = UIComponentExpand.FindButton(root, button_Wechat);
            this.btn_Phone = UIComponentExpand.FindButton(root, button_Phone);
            this.btn_TestEnterGame = UIComponentExpand.FindButton(root, button_TestEnterGame);
            this.tran_PhoneLogin = UIComponentExpand.FindTran(root, transform_PhoneLogin);
            this.tran_PwdLogin = UIComponentExpand.FindTran(root, transform_PwdLogin);
            this.tran_CodeLogin = UIComponentExpand.FindTran(root, transform_CodeLogin);
            this.tran_Register = UIComponentExpand.FindTran(root, transform_Register);
        }
    }
}
