// Stand-in for the Java class com.unity3d.player.UnityPlayer: the current activity, and UnitySendMessage back to the game.
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static com.fruitLianLianKan.ZJKE.MainActivity currentActivity = new com.fruitLianLianKan.ZJKE.MainActivity();

        // Queued; the game gets it on the main thread at the start of a later frame.
        public static void UnitySendMessage(string gameObject, string methodName, string message)
        {
            SendMessageLater(gameObject, methodName, message, 1);
        }

        internal static void SendMessageLater(string gameObject, string methodName, string message, int frames)
        {
            PlayerLoop.PostAndroidMessage(gameObject, methodName, message, frames);
        }
    }
}
