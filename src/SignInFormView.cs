/*
 * Resolves the sign-in form's mask, sign and close buttons, the success panel and today's sign-in
 * image under the given root, once, in the constructor.
 */
namespace ValneVio
{
	using GameFramework;
	using UnityGameFramework.Runtime;
	using UnityEngine;
	using UnityEngine.UI;
    using DG.Tweening;
    public class SignInFormView
	{
		public const string button_Mask = "btn_Mask";

		public const string button_Sign = "btn_Sign";

		public const string button_CloseSignIn = "btn_CloseSignIn";

		/// <summary>
		/// The success panel is fetched as a Transform, today's marker as an Image, and the rest as
		/// Buttons.
		/// </summary>
		public const string transform_SignInSucc = "tran_SignInSucc";

		public const string image_ToDaySignIn = "img_ToDaySignIn";


        public Button btn_Mask;
        public Button btn_Sign;
        public Button btn_CloseSignIn;
        public Transform tran_SignInSucc;
        public Image img_ToDaySignIn;
        public Transform root;

        public SignInFormView(Transform _root)
        {
            root = _root;

            btn_Mask = root.FindButton(button_Mask);
            btn_Sign = root.FindButton(button_Sign);
            btn_CloseSignIn = root.FindButton(button_CloseSignIn);
            tran_SignInSucc = root.FindTran(transform_SignInSucc);
            img_ToDaySignIn = root.FindImage(image_ToDaySignIn);

		}
	}
}
