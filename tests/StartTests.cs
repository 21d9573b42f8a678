/*
 * Checks start-up: a fresh data path shows the launch form with the Audio/201 music and the phone
 * entry button. After registering, a second Game on the same data path goes straight to the main
 * form.
 */
using Xunit;

namespace ValneVio.Tests
{
    public class StartTests
    {
        [Fact]
        public void WithoutTokenTheEntryPanelShowsAndASavedTokenSignsInAfterARestart()
        {
            string dataPath;
            using (Game game = new Game())
            {
                dataPath = game.DataPath;
                Assert.True(game.IsOpen(UIFormId.LaunchForm));
                Assert.Contains("Audio/201", game.Playing("Music"));
                Assert.True(game.Shows("tran_Login/btn_Phone"));
                game.Register();
            }
            using (Game game = new Game(dataPath))
            {
                Assert.True(game.IsOpen(UIFormId.MainForm));
                Assert.False(game.IsOpen(UIFormId.LaunchForm));
            }
        }
    }
}
