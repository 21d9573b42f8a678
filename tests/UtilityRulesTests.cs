/*
 * Checks two shared singletons directly, with time and frames advanced through Game:
 * CountDownUtility's per-key countdowns and UIMgr's open and close bookkeeping.
 */
using Xunit;

namespace ValneVio.Tests
{
    public class UtilityRulesTests
    {
        [Fact]
        public void CountDownTicksEachSecondIgnoresARunningKeyAndRestartsAfterItEnds()
        {
            using Game game = new Game();
            CountDownUtility countDown = CountDownUtility.INS;
            List<float> ticks = new List<float>(), other = new List<float>();
            // A key with no running countdown reports -100.
            Assert.Equal(-100f, countDown.GetCountDownTimer(CountDownEnum.WATCH_AD));
            countDown.StartCountDown(CountDownEnum.WATCH_AD, 3, ticks.Add);
            countDown.StartCountDown(CountDownEnum.WATCH_AD, 9, other.Add);
            game.Frames(1);
            // Starting reports the start value at once, and one frame later it has ticked to 2;
            // the second start on a running key is ignored.
            Assert.Equal(new[] { 3f, 2f }, ticks);
            Assert.Empty(other);
            Assert.Equal(2f, countDown.GetCountDownTimer(CountDownEnum.WATCH_AD));
            game.Seconds(2.5f);
            Assert.Equal(new[] { 3f, 2f, 1f, 0f }, ticks);
            game.Seconds(1);
            // After 2.5 more seconds the count reaches 0, and one more second ends it, back to
            // -100.
            Assert.Equal(-100f, countDown.GetCountDownTimer(CountDownEnum.WATCH_AD));
            countDown.StartCountDown(CountDownEnum.WATCH_AD, 5, other.Add);
            // An ended key can start again and reports its new start value at once.
            Assert.Equal(new[] { 5f }, other);
        }

        [Fact]
        public void UIMgrIgnoresASecondOpenClosesByIdAndClosesAll()
        {
            using Game game = new Game();
            UIMgr ui = UIMgr.INS;
            ui.OpenUIForm(UIFormId.LaunchForm);
            // Opening an already open form does not add a second entry.
            Assert.Single(game.OpenForms(), f => f.Logic is LaunchFormLogic);

            ui.OpenUIForm(UIFormId.DefaulMaskForm);
            ui.CloseUIForm(UIFormId.DefaulMaskForm);
            ui.CloseUIForm(UIFormId.DefaulMaskForm);
            // Closing an already closed form is harmless.
            Assert.False(game.IsOpen(UIFormId.DefaulMaskForm));
            Assert.True(game.IsOpen(UIFormId.LaunchForm));
            ui.OpenUIForm(UIFormId.DefaulMaskForm);
            Assert.True(game.IsOpen(UIFormId.DefaulMaskForm));

            ui.CloseAllUIForm();
            Assert.Empty(game.OpenForms());
            ui.OpenUIForm(UIFormId.LaunchForm);
            game.Settle();
            // CloseAllUIForm empties the list, and a form can be opened again afterwards.
            Assert.True(game.IsOpen(UIFormId.LaunchForm));
        }
    }
}
