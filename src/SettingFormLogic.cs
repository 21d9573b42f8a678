/*
 * Runs the settings form. It wires the close button and the background mask to close the form, and
 * it wires the music and sound buttons to flip their saved switches. After every change it updates
 * the on/off images and mutes or unmutes the sound groups to match the saved state. Handlers are
 * added in OnOpen and removed in OnClose, so each open has exactly one set.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace ValneVio
{
    public class SettingFormLogic : UGuiForm
    {
        private SettingFormView view;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            this.view = new SettingFormView(this.transform);
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // The close button and the mask share the same handler, so tapping outside the panel
            // also closes it.
            UIEventTrigger.Get(view.btn_Close.gameObject).CLICK_EVENT += this.OnClick_Close;
            UIEventTrigger.Get(view.btn_Mask.gameObject).CLICK_EVENT += this.OnClick_Close;
            UIEventTrigger.Get(this.view.btn_Music.gameObject).CLICK_EVENT += this.OnClick_Music;
            UIEventTrigger.Get(this.view.btn_Sound.gameObject).CLICK_EVENT += this.OnClick_Sound;
            // Applying the saved state on open makes the images and mute flags correct before the
            // user touches anything.
            UpdateAudioStatus();
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);

            // UIEventTrigger.Get returns the component already on the object, so without these
            // removals every reopen would add one more copy of each handler.
            UIEventTrigger.Get(view.btn_Close.gameObject).CLICK_EVENT -= this.OnClick_Close;
            UIEventTrigger.Get(view.btn_Mask.gameObject).CLICK_EVENT -= this.OnClick_Close;
            UIEventTrigger.Get(this.view.btn_Music.gameObject).CLICK_EVENT -= this.OnClick_Music;
            UIEventTrigger.Get(this.view.btn_Sound.gameObject).CLICK_EVENT -= this.OnClick_Sound;
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
        }

        private void OnClick_Close(GameObject btnGo)
        {
            MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.SettingForm);
        }

        private void OnClick_Music(GameObject btnGo)
        {
            // The current sound value is read only so that it can be saved back unchanged next to
            // the flipped music value. SaveSoundSwitch takes sound first and music second.
            bool music = GameUtility.GetMusicSwitch();
            bool sound = GameUtility.GetSoundSwitch();
            music = !music;
            GameUtility.SaveSoundSwitch(sound, music);
            UpdateAudioStatus();
        }
        private void OnClick_Sound(GameObject btnGo)
        {
            bool music = GameUtility.GetMusicSwitch();
            // This mirrors OnClick_Music: the sound switch is flipped and the music switch is
            // saved unchanged.
            GameUtility.SaveSoundSwitch(!GameUtility.GetSoundSwitch(), music);
            UpdateAudioStatus();
        }
        /// <summary>
        /// The method first hides both images in each bar, then shows one per switch: img_Kai when
        /// the switch is true and img_Guan when it is false. The sound switch mutes two groups,
        /// Sound and UISound. For example, with music on and sound off, the music bar shows img_Kai
        /// and the sound bar shows img_Guan. Music stays unmuted, and Sound and UISound are muted.
        /// </summary>
        private void UpdateAudioStatus()
        {
            UIComponentExpand.FindTran(this.view.tran_ItemBarMusic, "img_Kai").gameObject.SetActive(false);
            UIComponentExpand.FindTran(this.view.tran_ItemBarMusic, "img_Guan").gameObject.SetActive(false);
            UIComponentExpand.FindTran(this.view.tran_ItemBarSound, "img_Kai").gameObject.SetActive(false);
            UIComponentExpand.FindTran(this.view.tran_ItemBarSound, "img_Guan").gameObject.SetActive(false);
            bool music = GameUtility.GetMusicSwitch();
            bool sound = GameUtility.GetSoundSwitch();
            if (music)
            {
                UIComponentExpand.FindTran(this.view.tran_ItemBarMusic, "img_Kai").gameObject.SetActive(true);
            }
            else
            {
                UIComponentExpand.FindTran(this.view.tran_ItemBarMusic, "img_Guan").gameObject.SetActive(true);
            }
            if (sound)
            {
                UIComponentExpand.FindTran(this.view.tran_ItemBarSound, "img_Kai").gameObject.SetActive(true);
            }
            else
            {
                UIComponentExpand.FindTran(this.view.tran_ItemBarSound, "img_Guan").gameObject.SetActive(true);
            }
            GameEntry.Sound.Mute("Music", !music);
            GameEntry.Sound.Mute("Sound", !sound);
            GameEntry.Sound.Mute("UISound", !sound);
        }
    }
}
