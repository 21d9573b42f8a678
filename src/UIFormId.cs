/*
 * Byte-sized UI form ids, so values cannot exceed 255.
 */
namespace ValneVio
{
    public enum UIFormId : byte
    {
        Undefined = 0,

        DialogForm = 1,

        LaunchForm = 100,
        /// <summary>
        /// Implicit values continue from 100 and end at 111 for DefaulMaskForm.
        /// </summary>
        MainForm,
        SettingForm,
        AboutForm,
        GameForm,
        SignInForm,
        DailyTaskFrom,
        PlayerInfoForm,
        FloatTipsForm,
        PropUpTipsForm,
        ADForm,
        DefaulMaskForm,
    }
}
