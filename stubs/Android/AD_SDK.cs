// Stand-in for the Java class com.fruitLianLianKan.ZJKE.AD_SDK: a rewarded video that always loads and is always watched.
using com.unity3d.player;

namespace com.fruitLianLianKan.ZJKE
{
    public class AD_SDK
    {
        public void JiLiGuangGao()
        {
            UnityPlayer.SendMessageLater("AndroidCallBack", "AndroidCallRewardAdvertisingLoaded", "true", 1);
            UnityPlayer.SendMessageLater("AndroidCallBack", "AndroidCallRewardAdvertising", "", 2);
        }
    }
}
