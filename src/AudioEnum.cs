/*
 * Integer ids for audio clips, with background music in the 200s and sound effects from 10000 up.
 */
namespace ValneVio
{
    public enum AudioEnum
    {
        UI_SOUND_BUTTON_CLICK = 10001,

        MUSIC_LOGIN_BG = 201, //登录背景
        MUSIC_MAIN_BG = 202, // 主界面背景
        MUSIC_GAME_BG = 203,  //游戏背景

        /// <summary>
        /// Sound effects count up by one from 10000.
        /// </summary>
        SOUND_DROP_CELL = 10000,
        SOUND_LINK_CELL_ERROR = 10001, //连接水果错误
        SOUND_COUNT_DOWN_WARNING = 10002, //倒计时警告
        SOUND_GAME_WIN = 10003, //游戏胜利
        SOUND_GAME_FIAL_0 = 10004, //游戏失败广告
        SOUND_GAME_FIAL_1 = 10005, //游戏失败无广告
        SOUND_STAR_WIN_0 = 10006, 
        SOUND_STAR_WIN_1 = 10007,
        SOUND_STAR_WIN_2 = 10008,
    }
}
