/*
 * Binds the player info form's widgets once, at construction, by looking up each named child under
 * the given root. These are the main panel with gold, balance, phone, invite and version texts and
 * their buttons, plus sub-panels for exchange, exchange record, password, certification, phone
 * binding, invite code and user agreement. The public fields hold the results for other code to
 * read.
 */
namespace ValneVio
{
	using GameFramework;
	using UnityGameFramework.Runtime;
	using UnityEngine;
	using UnityEngine.UI;
    using DG.Tweening;
    public class PlayerInfoFormView
	{
		/// <summary>
		/// Lookup names; each must match a child's name in the form's hierarchy, so a rename in the
		/// form needs the same change here.
		/// </summary>
		public const string transform_MainPanel = "tran_MainPanel";

		public const string text_Gold = "txt_Gold";

		public const string text_Balance = "txt_Balance";

		public const string text_PhoneNumber = "txt_PhoneNumber";

		public const string button_BindPhone = "btn_BindPhone";

		public const string text_InviteCode = "txt_InviteCode";

		public const string button_SetInviteCode = "btn_SetInviteCode";

		public const string button_RevisePwd = "btn_RevisePwd";

		public const string button_InviteCode = "btn_InviteCode";

		public const string text_AppVersion = "txt_AppVersion";

		public const string button_Agreement = "btn_Agreement";

		public const string image_Head = "img_Head";

		public const string text_Name = "txt_Name";

		public const string text_InviteCount = "txt_InviteCount";

		public const string transform_ApplyExchange = "tran_ApplyExchange";

		public const string transform_ItemRuleGroup = "tran_ItemRuleGroup";

		/// <summary>
		/// The item rule prefab is found under root like any other child, so it sits inside this
		/// form's hierarchy.
		/// </summary>
		public const string transform_ItemRulePrefab = "tran_ItemRulePrefab";

		/// <summary>
		/// The Exchane spelling is part of the lookup string and must stay as it is to match the
		/// child.
		/// </summary>
		public const string transform_ExchaneRecord = "tran_ExchaneRecord";

		public const string transform_RevisePwd = "tran_RevisePwd";

		public const string transform_Certification = "tran_Certification";

		public const string transform_BindPhone = "tran_BindPhone";

		public const string transform_InviteCode = "tran_InviteCode";

		public const string transform_UserAgreement = "tran_UserAgreement";


        /// <summary>
        /// Fields mirror the constants one to one and are filled in the constructor in the same
        /// order.
        /// </summary>
        public Transform tran_MainPanel;
        public Text txt_Gold;
        public Text txt_Balance;
        public Text txt_PhoneNumber;
        public Button btn_BindPhone;
        public Text txt_InviteCode;
        public Button btn_SetInviteCode;
        public Button btn_RevisePwd;
        public Button btn_InviteCode;
        public Text txt_AppVersion;
        public Button btn_Agreement;
        public Image img_Head;
        public Text txt_Name;
        public Text txt_InviteCount;
        public Transform tran_ApplyExchange;
        public Transform tran_ItemRuleGroup;
        public Transform tran_ItemRulePrefab;
        public Transform tran_ExchaneRecord;
        public Transform tran_RevisePwd;
        public Transform tran_Certification;
        public Transform tran_BindPhone;
        public Transform tran_InviteCode;
        public Transform tran_UserAgreement;
        /// <summary>
        /// The transform passed to the constructor, kept after the lookups.
        /// </summary>
        public Transform root;

        public PlayerInfoFormView(Transform _root)
        {
            // Set first, because every lookup below goes through it.
            root = _root;

            tran_MainPanel = root.FindTran(transform_MainPanel);
            txt_Gold = root.FindText(text_Gold);
            txt_Balance = root.FindText(text_Balance);
            txt_PhoneNumber = root.FindText(text_PhoneNumber);
            btn_BindPhone = root.FindButton(button_BindPhone);
            txt_InviteCode = root.FindText(text_InviteCode);
            btn_SetInviteCode = root.FindButton(button_SetInviteCode);
            btn_RevisePwd = root.FindButton(button_RevisePwd);
            btn_InviteCode = root.FindButton(button_InviteCode);
            txt_AppVersion = root.FindText(text_AppVersion);
            btn_Agreement = root.FindButton(button_Agreement);
            // The head image is the only Image lookup in this form.
            img_Head = root.FindImage(image_Head);
            txt_Name = root.FindText(text_Name);
            txt_InviteCount = root.FindText(text_InviteCount);
            tran_ApplyExchange = root.FindTran(transform_ApplyExchange);
            tran_ItemRuleGroup = root.FindTran(transform_ItemRuleGroup);
            tran_ItemRulePrefab = root.FindTran(transform_ItemRulePrefab);
            tran_ExchaneRecord = root.FindTran(transform_ExchaneRecord);
            tran_RevisePwd = root.FindTran(transform_RevisePwd);
            tran_Certification = root.FindTran(transform_Certification);
            tran_BindPhone = root.FindTran(transform_BindPhone);
            tran_InviteCode = root.FindTran(transform_InviteCode);
            tran_UserAgreement = root.FindTran(transform_UserAgreement);

		}
	}
}
