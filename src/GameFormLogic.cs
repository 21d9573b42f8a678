/*
 * Runs one round screen of a pair-matching tile game: it deals a grid of fruit cells in matching
 * pairs, times the round with a slider countdown, checks each selected pair through
 * LianLianKanUtility, draws the link lines and reports wins to the server. OnOpen arms a one-frame
 * timer, and OnUpdate then starts RefreshCellPosition_IE, which reads the level size, measures
 * slot positions with a temporary GridLayoutGroup pass, deals the cells and starts
 * CountDownTime_IE. Cells call ResponseSelectedState. The second selection runs CheckIsEliminate,
 * which starts one of three line-drawing coroutines, and each of these ends in
 * ClearSelectedItemCell(true). Win and fail outcomes continue through server replies in
 * OnWebRespSucc and reward-ad notifications in OnUINotifyEvents, with GameIsWin and RewardCount
 * choosing the branch. EffectLinkPoints is shared by every drawing path and cleared from several
 * places, and AgainStart stops all coroutines and rebuilds the round.
 */
using DG.Tweening;
using GameFramework;
using GameFramework.Event;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Button = UnityEngine.UI.Button;
using Text = UnityEngine.UI.Text;
using UnityGameFramework.Runtime;



namespace ValneVio
{
    /// <summary>
    /// A UGuiForm, so OnInit runs once per instance and OnOpen, OnUpdate and OnClose run for each
    /// showing; most per-round state is reset in RefreshCellPosition_IE rather than in OnOpen.
    /// </summary>
    public class GameFormLogic : UGuiForm
    {
        /// <summary>
        /// Holds the form's child references; it is created once in OnInit from this transform, and
        /// every other method assumes it exists.
        /// </summary>
        private GameFormView view;

        /// <summary>
        /// Local positions of every grid slot, measured by a temporary layout pass in
        /// RefreshCellPosition_IE; its order sets RenderIndex and sibling order in FruitCellSort,
        /// and GetShowItemCellPoint draws random free slots from it.
        /// </summary>
        private List<Vector2> ItemCellPosList = new List<Vector2>();
        private List<FruitItemCell> FruitCellList = new List<FruitItemCell>();    // 所有的水果的排列组合
        /// <summary>
        /// It holds at most two cells; while it holds two, ResponseSelectedState refuses further
        /// clicks until ClearSelectedItemCell empties it.
        /// </summary>
        private List<FruitItemCell> SelectedItemCells = new List<FruitItemCell>();    // 选中的 2 个连连看坐标点
        /// <summary>
        /// Doubles as an occupancy set while dealing or reshuffling: a slot present as a key is
        /// taken, so the map must be emptied before slots are handed out again.
        /// </summary>
        private Dictionary<Vector2, FruitItemCell> dicFruitItemCells = new Dictionary<Vector2, FruitItemCell>(); // 已经出现摆放的 Cell 坐标 Key: 坐标点 Value: Item Prefab
        /// <summary>
        /// Every spawned line and link-point effect; the whole list is destroyed and emptied at the
        /// start of a match check, 0.3 s after a recycle, on a reshuffle when no pair is left, on
        /// restart and on close.
        /// </summary>
        private List<Transform> EffectLinkPoints = new List<Transform>();
        /// <summary>
        /// One-shot start timer: OnOpen sets it just above zero, so the first OnUpdate crosses zero
        /// and starts RefreshCellPosition_IE once per opening; afterwards it stays at or below
        /// zero.
        /// </summary>
        private float delayTime = 0.001f;

        private int ROW_MAX_COUNT;  // 当前行数
        private int COLUMN_MAX_COUNT;   // 当前列数
        private int MAX_COUNT_DOWN_TIME; // 最大倒数计时

        private bool IsPauseGame;   // 是否暂停游戏
        private bool IsCountDownWarning; // 是否倒数计时预警
        /// <summary>
        /// Zero means no warning sound is playing; each place that stops the sound sets it back to
        /// zero.
        /// </summary>
        private int CountDownWarningSerial = 0;  // 倒数提示音的 SerialId
        /// <summary>
        /// Compared with half the cell count in CheckIsEliminate, because one elimination removes a
        /// pair.
        /// </summary>
        private int EliminateCount;   // 目前已经消除的次数
        private LianLianKanUtility LLK_Utility;   // 判断连连看消除的工具类
        /// <summary>
        /// Also routes a reward-ad notification: true means the ad was for the win reward, false
        /// means it buys extra time.
        /// </summary>
        private bool GameIsWin = false;     // 是否游戏胜利
        /// <summary>
        /// When true, the add-time button is hidden on the next failure, so time can be bought once
        /// per round.
        /// </summary>
        private bool IsGameFailWatchADS = false;  // 是否游戏失败看过广告
        private int CurrRewardGold = 0;             // 当前奖励数值
        /// <summary>
        /// Stays 0 until the first successful win-reward reply; OnWebRespSucc treats any later
        /// success as the reply to the ad-driven request and starts a new round.
        /// </summary>
        private int RewardCount = 0;                  // 当前领取奖励次数
        private int SoundCountDownSerial = 0;    // 播放倒数计时 Audio SerialId

        /// <summary>
        /// Runs once when the form instance is created; the three prefab templates are deactivated
        /// so the templates themselves never show, and the clones are made from them later.
        /// </summary>
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            view = new GameFormView(transform);
            view.prefab_EffectLine.gameObject.SetActive(false);
            view.prefab_EffectLinkPoint.gameObject.SetActive(false);
            view.prefab_ItemCell.gameObject.SetActive(false);
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            view.tran_Pause.gameObject.SetActive(false);
            // The click and event subscriptions made here are removed one for one in OnClose, so
            // reopening the form does not stack handlers.
            UIEventTrigger.Get(view.btn_Pause.gameObject).CLICK_EVENT += OnClick_Pause;
            GameEntry.Event.Subscribe(WebRequestEventArgs.EventId, OnWebRespSucc);
            GameEntry.Event.Subscribe(UINotifyEventArgs.EventId, OnUINotifyEvents);
            // Arming the one-shot timer moves board building to OnUpdate instead of doing it while
            // the form opens.
            delayTime = 0.001f;
            IsPauseGame = false;
            IsGameFailWatchADS = false;
            // The level label shows the cached CurrCheckPoint; it is redrawn only when a
            // GET_USER_INFO reply arrives.
            view.txt_CheckPointLv.text = $"<size=40>Lv.</size>\n<b>{MonoSingleton<GameMgr>.INS.mPlayerInfo.CurrCheckPoint}</b>";
            view.txt_Gold.text = $"{MonoSingleton<GameMgr>.INS.mPlayerInfo.Gold}";
            view.tran_GameSuccess.gameObject.SetActive(false);
            view.tran_GameFail.gameObject.SetActive(false);
            GameEntry.Sound.PlayMusic((int)AudioEnum.MUSIC_GAME_BG);
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            // Tears down what the round created: effect objects, then all fruit cells
            // (ResetFruitCell also clears selection and occupancy), then the subscriptions from
            // OnOpen.
            foreach (var item in EffectLinkPoints)
            {
                Destroy(item.gameObject);
            }
            EffectLinkPoints.Clear();
            ResetFruitCell();
            UIEventTrigger.Get(view.btn_Pause.gameObject).CLICK_EVENT -= OnClick_Pause;
            GameEntry.Event.Unsubscribe(WebRequestEventArgs.EventId, OnWebRespSucc);
            GameEntry.Event.Unsubscribe(UINotifyEventArgs.EventId, OnUINotifyEvents);
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            if (Input.GetKeyDown(KeyCode.F1))      // TEST: 摆放连连看方块
            {
                foreach (var item in EffectLinkPoints)
                {
                    Destroy(item.gameObject);
                }
                EffectLinkPoints.Clear();
                // Stopping all coroutines first ends the running countdown, so the rebuild's own
                // countdown is the only one; unlike AgainStart, this leaves the pause and ad flags
                // alone.
                StopAllCoroutines();
                StartCoroutine(RefreshCellPosition_IE());
            }
            if (Input.GetKeyDown(KeyCode.F2))    // TEST: 重排列方块
            {
                // Only reshuffles the current cells; the countdown and counters are untouched.
                RestFruitItemCellPosition();
            }
            // Counts real frame time down; the board is first built on the frame where this
            // crosses zero, about one frame after opening.
            if (delayTime > 0)
            {
                delayTime -= Time.deltaTime;
                if (delayTime <= 0)
                {
                    StartCoroutine(RefreshCellPosition_IE());
                }
            }
        }

        /// <summary>
        /// 初始化游戏完成获得的星星层级显示 (其实只是显示隐藏)
        /// </summary>
        private void InitGameStarDisplay()
        {
            // Hides the three star images and the three success animations so a new round starts
            // with none lit; GameWin_IE later turns on the first starCount stars and one animation
            // by index.
            view.tran_GameInfo.FindTran("img_StarLv_0").Find("img_Star").gameObject.SetActive(false);
            view.tran_GameInfo.FindTran("img_StarLv_1").Find("img_Star").gameObject.SetActive(false);
            view.tran_GameInfo.FindTran("img_StarLv_2").Find("img_Star").gameObject.SetActive(false);

            view.tran_GameSuccess.FindSpine("spine_Succ_level_0").gameObject.SetActive(false);
            view.tran_GameSuccess.FindSpine("spine_Succ_level_1").gameObject.SetActive(false);
            view.tran_GameSuccess.FindSpine("spine_Succ_level_2").gameObject.SetActive(false);
        }

        /// <summary>
        /// 初始化所有要显示的 ItemCell
        /// </summary>
        private void InitItemCellObj()
        {
            // The previous round's cells are destroyed first, so FruitCellList ends with exactly
            // ROW_MAX_COUNT * COLUMN_MAX_COUNT new cells.
            ResetFruitCell();
            for (int i = 0; i < COLUMN_MAX_COUNT * ROW_MAX_COUNT; i++)
            {
                // Cells are created inactive at the group's origin; ShowItemCell later hands each
                // one an icon, an Id and a slot through its OnInit.
                var itemCellTran = Instantiate(view.prefab_ItemCell, view.tran_ItemCellGroup);
                itemCellTran.localPosition = Vector3Int.zero;
                itemCellTran.gameObject.SetActive(false);
                // The component is added only when the prefab lacks it, so the GetComponent call
                // below always finds one.
                if (itemCellTran.GetComponent<FruitItemCell>() == null)
                {
                    itemCellTran.gameObject.AddComponent<FruitItemCell>();
                }
                FruitCellList.Add(itemCellTran.GetComponent<FruitItemCell>());
            }
        }
        /// <summary>
        /// 回收每个 Cell
        /// </summary>
        private void ResetFruitCell()
        {
            // With no cells there is nothing to destroy, and the selection and occupancy
            // collections are left as they are.
            if (FruitCellList.Count == 0)
            {
                return;
            }
            foreach (var fruitCell in FruitCellList)
            {
                Destroy(fruitCell.gameObject);
            }
            // Selection and occupancy refer to the cells just destroyed, so they are emptied
            // together with the list.
            SelectedItemCells.Clear();
            dicFruitItemCells.Clear();
            FruitCellList.Clear();
        }
        /// <summary>
        /// 水果的 Cell 排序
        /// </summary>
        private void FruitCellSort()
        {
            // Walks slots in ItemCellPosList order and numbers the cell on each one; e.g. the cell
            // on slot 0 gets RenderIndex 0 and the first sibling position, so cells on later slots
            // draw above earlier ones. The sorts in the line-drawing coroutines rely on this
            // numbering.
            int index = 0;
            for (int i = 0; i < ItemCellPosList.Count; i++)
            {
                Vector2 pos = ItemCellPosList[i];
                foreach (var fruitCell in FruitCellList)
                {
                    if (fruitCell.CurrItemUI_Vec2 == pos)
                    {
                        fruitCell.RenderIndex = index;
                        fruitCell.transform.SetSiblingIndex(index);
                        index++;
                    }
                }
            }
        }
        /// <summary>
        /// 显示游戏 Item Ces
        /// </summary>
        private void ShowItemCell()
        {
            if (dicFruitItemCells.Count > 0)
            {
                ResetFruitCell();
            }
            // 随机生成水果与索引返回 - 已经在初始的时候，产生了 ItemCell 两两一双可消除的
            int fruitCellIndex = 0;
            // Cells are dealt in consecutive pairs, and both cells of a pair get the same icon and
            // Id, so every cell has a partner; e.g. a 6 x 6 board deals 18 pairs.
            for (int i = 0; i < FruitCellList.Count / 2; i++)
            {
                string iconName = GameEntry.ResLoad.GetFruitSpriteName();
                int itemCellID = GenerateItemCellId(iconName);
                for (int j = 0; j < 2; j++)
                {
                    FruitItemCell itemCell = FruitCellList[fruitCellIndex];
                    // Each cell gets a random free slot, and recording it in dicFruitItemCells
                    // straight away keeps the next draw from reusing it.
                    Vector2 pos = GetShowItemCellPoint(itemCell);
                    dicFruitItemCells.Add(pos, itemCell);
                    itemCell.OnInit(itemCellID, iconName, pos, this);    // 将水果图标和 ID赋予给 Item ，然后 Item 将用这些参数自动初始化
                    fruitCellIndex++;
                }
            }

            // Render order is assigned only after every cell has a slot, and the utility is built
            // last from the dealt list.
            FruitCellSort();
            LLK_Utility = new LianLianKanUtility(ROW_MAX_COUNT, COLUMN_MAX_COUNT, FruitCellList);
        }

        /// <summary>
        /// 显示游戏胜利
        /// </summary>
        /// <param name="rewardGold">现实的奖励 Gold 值</param>
        private void ShowGameWinning(int rewardGold)
        {
            // The win display runs as a coroutine so the stars can appear one at a time;
            // StopAllCoroutines in AgainStart cancels it.
            StartCoroutine(GameWin_IE(rewardGold));
        }

        /// <summary>
        /// 显示游戏失败提示
        /// </summary>
        private void ShowGameFail()
        {
            // 如果看过视频广告，但是之后还是倒计时结束，那么不会出现观看广告加时间的情况
            view.tran_GameFail.FindButton("btn_AddGameTimer").gameObject.SetActive(!IsGameFailWatchADS);

            // The low-time warning is stopped here because the countdown that started it has
            // already ended.
            if (CountDownWarningSerial != 0)
            {
                GameEntry.Sound.StopSound(CountDownWarningSerial);
                CountDownWarningSerial = 0;
            }

            view.tran_GameFail.FindButton("btn_ReturnMain").AddListenerClick(() =>
            {
                // Opening MainForm and closing this form runs OnClose, which destroys the board
                // and removes the subscriptions.
                MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.MainForm);
                MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.GameForm);
            });
            view.tran_GameFail.FindButton("btn_AgainStart").AddListenerClick(() =>    // 再次开始游戏
            {
                // Deals a fresh round and hides this panel; AgainStart clears the ad flag, so the
                // add-time button is offered again on the next failure.
                AgainStart();
                view.tran_GameFail.gameObject.SetActive(false);
            });
            view.tran_GameFail.FindButton("btn_AddGameTimer").AddListenerClick(() =>  // 通过观看视频广告 获取 30 秒时间
            {
                // Only the ad is requested here; the time is added when NOTIFY_REWARD_AD reaches
                // OnUINotifyEvents, and that handler also closes the mask form opened below for
                // either outcome.
                view.tran_GameFail.FindButton("btn_AddGameTimer").transform.FindText("Text").text = "加载中...";
                MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
                MonoSingleton<GameMgr>.INS.CallRewardAdvertising();
            });

            // Random.Range with int bounds excludes the upper bound, so this picks 0 or 1 with
            // equal chance.
            if (Random.Range(0, 2) == 0)
            {
                GameEntry.Sound.PlaySound((int)AudioEnum.SOUND_GAME_FIAL_0);
            }
            else
            {
                GameEntry.Sound.PlaySound((int)AudioEnum.SOUND_GAME_FIAL_1);
            }

            view.tran_GameFail.FindSpine("spine_Fail").gameObject.SetActive(true);
            view.tran_GameFail.gameObject.SetActive(true);
            // With GameIsWin false, a later reward-ad notification is treated as buying more time.
            GameIsWin = false;
        }

        /// <summary>
        /// 再次开始游戏
        /// </summary>
        private void AgainStart()
        {
            // Full restart of the round. Effects are destroyed first, and StopAllCoroutines then
            // ends the countdown, any line drawing, pending clears and the win display.
            // RefreshCellPosition_IE rebuilds everything, and ResetFruitCell inside it empties a
            // half-finished selection.
            foreach (var item in EffectLinkPoints)
            {
                Destroy(item.gameObject);
            }
            EffectLinkPoints.Clear();
            StopAllCoroutines();
            StartCoroutine(RefreshCellPosition_IE());
            // The rebuild does not clear the pause flag, so it is cleared here; a paused countdown
            // never ticks down.
            IsPauseGame = false;
            IsGameFailWatchADS = false;
            view.tran_Pause.gameObject.SetActive(false);
        }
        /// <summary>
        /// 重新排列方块位置
        /// </summary>
        private void RestFruitItemCellPosition()
        {
            // Reshuffles every cell in FruitCellList, including ones already removed, into random
            // slots; the occupancy map is emptied first so every slot is free again.
            dicFruitItemCells.Clear();
            // Tween durations grow by 0.01 s per cell, so cells arrive one after another: with 36
            // cells the first takes 0.01 s and the last 0.36 s.
            float overtime = 0.01f;
            foreach (var fruitItemCell in FruitCellList)
            {
                Vector2 pos = GetShowItemCellPoint(fruitItemCell);
                fruitItemCell.transform.FindRectTran("").DOLocalMove(pos, overtime);
                // The logical position is set at once rather than when the tween ends, so matching
                // uses the new layout immediately.
                fruitItemCell.CurrItemUI_Vec2 = pos;
                dicFruitItemCells.Add(pos, fruitItemCell);
                overtime += 0.01f;
            }
            FruitCellSort();
            // The utility is rebuilt from the reshuffled cells, just as after the first deal.
            LLK_Utility = new LianLianKanUtility(ROW_MAX_COUNT, COLUMN_MAX_COUNT, FruitCellList);
        }
        /// <summary>
        /// 获取格子坐标
        /// </summary>
        /// <param name="itemCell"></param>
        /// <returns></returns>
        private Vector2 GetShowItemCellPoint(FruitItemCell itemCell)
        {
            // Draws random slots until it finds one that is not a key in dicFruitItemCells. Both
            // lists are built with ROW_MAX_COUNT * COLUMN_MAX_COUNT entries, so while cells are
            // dealt or reshuffled a free slot remains for each cell; the method needs at least one
            // free slot to return.
            Vector2 pos = Vector2.zero;
            do
            {
                int index = Random.Range(0, ItemCellPosList.Count);
                pos = ItemCellPosList[index];
            }
            while (dicFruitItemCells.ContainsKey(pos));
            return pos;
        }
        /// <summary>
        /// 生成水果的类型 ID
        /// </summary>
        /// <param name="iconName"></param>
        /// <returns></returns>
        private int GenerateItemCellId(string iconName)
        {
            // The random Id is used only when no existing cell has this icon name;
            // Random.Range(101, 151) gives 101 to 150. If a cell already has the name, its Id is
            // returned, so a repeated icon keeps one Id across pairs.
            int itemCellID = Random.Range(101, 151);
            foreach (FruitItemCell item_UI in FruitCellList)
            {
                if (item_UI.FruitName == iconName)
                {
                    return item_UI.Id;
                }
            }
            return itemCellID;
        }
        /// <summary>
        /// 回调选中的状态
        /// </summary>
        /// <param name="itemCell"></param>
        public void ResponseSelectedState(FruitItemCell itemCell)
        {
            // A matched pair is still being drawn: this click is not taken.
            if (SelectedItemCells.Count >= 2)
            {
                itemCell.CancelSelectStatus();
                return;
            }
            // The second accepted cell starts the match check; while that check's drawing
            // coroutine runs, the list stays at two.
            SelectedItemCells.Add(itemCell);
            if (SelectedItemCells.Count >= 2)
            {
                CheckIsEliminate();
            }
        }
        /// <summary>
        /// 更新音频状态
        /// </summary>
        private void UpdateAudioStatus()
        {
            Button btn_MusicSwtich = view.tran_Pause.FindButton("btn_MusicSwitch");
            Button btn_SoundSwitch = view.tran_Pause.FindButton("btn_SoundSwitch");

            // All four images are hidden first, so after the saved switches are read each button
            // shows exactly one of on or off.
            btn_MusicSwtich.transform.FindTran("img_Kai").gameObject.SetActive(false);
            btn_MusicSwtich.transform.FindTran("img_Guan").gameObject.SetActive(false);
            btn_SoundSwitch.transform.FindTran("img_Kai").gameObject.SetActive(false);
            btn_SoundSwitch.transform.FindTran("img_Guan").gameObject.SetActive(false);

            bool isMusicOn = GameUtility.GetMusicSwitch();
            bool isSoundOn = GameUtility.GetSoundSwitch();
            if (isMusicOn)
            {
                btn_MusicSwtich.transform.FindTran("img_Kai").gameObject.SetActive(true);
            }
            else
            {
                btn_MusicSwtich.transform.FindTran("img_Guan").gameObject.SetActive(true);
            }
            if (isSoundOn)
            {
                btn_SoundSwitch.transform.FindTran("img_Kai").gameObject.SetActive(true);
            }
            else
            {
                btn_SoundSwitch.transform.FindTran("img_Guan").gameObject.SetActive(true);
            }

            // The music switch mutes the Music group, and the sound switch mutes both the Sound
            // and UISound groups.
            GameEntry.Sound.Mute("Music", !isMusicOn);
            GameEntry.Sound.Mute("Sound", !isSoundOn);
            GameEntry.Sound.Mute("UISound", !isSoundOn);
        }
        /// <summary>
        /// 当前游戏胜利可以获得的星星数
        /// </summary>
        private int GetCurrGameWinStarCount()
        {
            int starCount = 0;
            // The slider holds the remaining seconds, truncated here to int. 60 or more gives 3
            // stars, 20 to 59 gives 2, and lower values give 1; e.g. 45 s left gives 2. The slider
            // minimum is set to 0 and Slider clamps its value, so the result is 1 to 3.
            int countDown = (int)view.sli_CountDown.value;
            if (countDown >= 60)
            {
                starCount = 3;
            }
            else if (countDown >= 20)
            {
                starCount = 2;
            }
            else if (countDown >= 0)
            {
                starCount = 1;
            }
            return starCount;
        }

        /// <summary>
        /// 连连看判断消除
        /// </summary>
        private void CheckIsEliminate()
        {
            // Effects left over from an earlier pair are removed before new ones are drawn.
            foreach (var item in EffectLinkPoints)
            {
                Destroy(item.gameObject);
            }
            EffectLinkPoints.Clear();

            // A failed pair only plays the error sound and deselects both cells; nothing is
            // counted.
            if (!LLK_Utility.CheckIsEliminate(SelectedItemCells[0], SelectedItemCells[1]))
            {
                GameEntry.Sound.PlaySound((int)AudioEnum.SOUND_LINK_CELL_ERROR);
                ClearSelectedItemCell();
                return;
            }
            // One of three drawing coroutines is started, and each ends with
            // ClearSelectedItemCell(true), which recycles the pair. Until then the cells stay
            // selected and further clicks are refused.
            if (LLK_Utility.IsOverBorderEliminate)              // 连线超出边界
            {
                StartCoroutine(ShowOverBorderLinkLine_IE());
            }
            else if (LLK_Utility.IsDoubleLineParallelEliminate)      // 同方向双线连线
            {
                StartCoroutine(ShowDoubleParallelLinkLine_IE());
            }
            else
            {
                StartCoroutine(ShowLinkCellLine_IE());
            }

            // The count rises at once, before the pair is visibly removed; a board of N cells is
            // won after N/2 matches, e.g. 36 cells need 18.
            EliminateCount++;
            if (EliminateCount >= FruitCellList.Count / 2)      // 当前方块消除次数
            {
                RewardCount = 0;
                GameIsWin = true;
                IsPauseGame = true;
                // The win request names the next checkpoint and the stars earned at this moment,
                // and its reply in OnWebRespSucc shows the win panel; the pause set just above
                // keeps the countdown from failing the round meanwhile.
                int checkPoint = MonoSingleton<GameMgr>.INS.mPlayerInfo.CurrCheckPoint + 1;
                WebUtility.Send_GameWinReward(MonoSingleton<GameMgr>.INS.mPlayerInfo.UserId, checkPoint, GetCurrGameWinStarCount(), 2);
            }
        }
        /// <summary>
        /// 清空连连看 - 是否要回收掉消除的 Cell
        /// </summary>
        /// <param name="isRemove">是否移除</param>
        private void ClearSelectedItemCell(bool isRemove = false)
        {
            // With isRemove, each matched cell is recycled and the utility is then asked whether
            // any pair can still be removed; if none can, effects are cleared and the remaining
            // cells are reshuffled. Without it the cells are only deselected.
            foreach (var itemCell in SelectedItemCells)
            {
                if (isRemove)
                {
                    itemCell.Recycle(true);
                    if (!LLK_Utility.CheckIsCanEliminate()) // 如果不能消除的话
                    {
                        foreach (var item in EffectLinkPoints)
                        {
                            Destroy(item.gameObject);
                        }
                        EffectLinkPoints.Clear();
                        RestFruitItemCellPosition();                        // 重排剩下的方块
                    }
                }
                else
                {
                    itemCell.CancelSelectStatus();
                }
            }
            SelectedItemCells.Clear();
            // The remaining effects are destroyed 0.3 s later, so the line stays visible briefly
            // after the cells are recycled.
            StartCoroutine(ClearLinkCell_IE());
        }
        /// <summary>
        /// 显示暂停面板
        /// </summary>
        private void OnShowPausePanel()
        {
            // The mask button resumes play just as Continue does.
            view.tran_Pause.FindButton("btn_Mask").AddListenerClick(() =>
            {
                IsPauseGame = false;
                view.tran_Pause.gameObject.SetActive(false);
            });
            view.tran_Pause.FindButton("btn_Continue").AddListenerClick(() => // 继续游戏（关闭）
            {
                IsPauseGame = false;
                view.tran_Pause.gameObject.SetActive(false);
            });
            view.tran_Pause.FindButton("btn_Refresh").AddListenerClick(() =>   // 刷新方块
            {
                // Reshuffles without closing the panel, so the game stays paused.
                RestFruitItemCellPosition();
            });
            view.tran_Pause.FindButton("btn_Menu").AddListenerClick(() =>      // 返回菜单
            {
                // Leaving through the menu closes this form, and its OnClose destroys the board;
                // the warning sound is stopped first and its serial reset.
                if (CountDownWarningSerial != 0)
                {
                    GameEntry.Sound.StopSound(CountDownWarningSerial);
                    CountDownWarningSerial = 0;
                }
                MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.MainForm);
                MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.GameForm);
            });

            #region - 音频开关状态 -
            Button btn_MusicSwtich = view.tran_Pause.FindButton("btn_MusicSwitch");
            Button btn_SoundSwitch = view.tran_Pause.FindButton("btn_SoundSwitch");

            UpdateAudioStatus();
            // These two flags are captured by the toggle handlers below; each click flips one,
            // saves both (sound first, then music) and reapplies the images and mutes from the
            // saved values.
            bool isMusicOn = GameUtility.GetMusicSwitch();
            bool isSoundOn = GameUtility.GetSoundSwitch();
            if (isMusicOn)
            {
                btn_MusicSwtich.transform.FindTran("img_Kai").gameObject.SetActive(true);
            }
            else
            {
                btn_MusicSwtich.transform.FindTran("img_Guan").gameObject.SetActive(true);
            }
            if (isSoundOn)
            {
                btn_SoundSwitch.transform.FindTran("img_Kai").gameObject.SetActive(true);
            }
            else
            {
                btn_SoundSwitch.transform.FindTran("img_Guan").gameObject.SetActive(true);
            }

            // 音乐开关
            btn_MusicSwtich.AddListenerClick(() =>
            {
                isMusicOn = !isMusicOn;
                GameUtility.SaveSoundSwitch(isSoundOn, isMusicOn);
                UpdateAudioStatus();
            });
            // 声音开关
            btn_SoundSwitch.AddListenerClick(() =>
            {
                isSoundOn = !isSoundOn;
                GameUtility.SaveSoundSwitch(isSoundOn, isMusicOn);
                UpdateAudioStatus();
            });

            view.tran_Pause.gameObject.SetActive(true);           // 显示游戏暂停面板

            // CountDownTime_IE skips its decrement while this is true; Continue, the mask button
            // and AgainStart set it back to false.
            IsPauseGame = true; // 开启暂停游戏 - 是为了倒计时不计算
            #endregion
        }

        private void OnClick_Pause(GameObject btnGo)
        {
            OnShowPausePanel();
        }

        private void OnWebRespSucc(object sender, GameEventArgs e)
        {
            // Handles every web response this form receives: each body is parsed and its state
            // read first, and only GAME_SUCC_REWARD and GET_USER_INFO replies are acted on.
            WebRequestEventArgs webRequestEventArgs = (WebRequestEventArgs)e;
           
            Log.Info("GameFormLogic: " + webRequestEventArgs.WebReqEnum.ToString() + "   " + webRequestEventArgs.RespData + " -> " + RewardCount);
            JsonData resp = JsonMapper.ToObject(webRequestEventArgs.RespData);
            int state = int.Parse(resp["state"].ToString());
            if (webRequestEventArgs.WebReqEnum == WebRequestEnum.GAME_SUCC_REWARD)
            {
                // State 200 counts as success. A failing reply once RewardCount is above 0 falls
                // through both branches, so the success panel stays open.
                if (state == 200)
                {
                    // A second success answers the request sent after the reward ad: the round
                    // restarts, the success panel closes and player info is requested so the new
                    // gold shows.
                    if (RewardCount > 0)
                    {
                        AgainStart();
                        view.tran_GameSuccess.gameObject.SetActive(false);
                        WebUtility.Send_QueryUserInfo(MonoSingleton<GameMgr>.INS.mPlayerInfo.UserId);
                        return;
                    }
                    // First success: data holds the gold won, and RewardCount becomes 1 so the
                    // next success is treated as the ad reward reply.
                    int rewardGold = int.Parse(resp["data"].ToString());
                    ShowGameWinning(rewardGold);
                    RewardCount++;
                }
                else if (RewardCount == 0)
                {
                    // The win was refused: show why and deal the next round.
                    MonoSingleton<UIMgr>.INS.OpenFloatTipsForm(resp["message"].ToString());
                    AgainStart();
                }
            }
            else if (webRequestEventArgs.WebReqEnum == WebRequestEnum.GET_USER_INFO)
            {
                if (state == 200)
                {
                    // The server data replaces the cached player info, then the level and gold
                    // labels are redrawn from it.
                    MonoSingleton<GameMgr>.INS.UpdateUserInfo(resp["data"]);
                    view.txt_CheckPointLv.text = $"<size=40>Lv.</size>\n<b>{MonoSingleton<GameMgr>.INS.mPlayerInfo.CurrCheckPoint}</b>";
                    view.txt_Gold.text = $"{MonoSingleton<GameMgr>.INS.mPlayerInfo.Gold}";
                }
            }
        }

        private void OnUINotifyEvents(object sender, GameEventArgs e)
        {
            UINotifyEventArgs uiNotifyEventArgs = (UINotifyEventArgs)e;
            // Ad results arrive here; GameIsWin decides whether the ad was for the win reward or
            // for extra time.
            if (uiNotifyEventArgs.mUINotifyEvent == UINotifyEvent.NOTIFY_REWARD_AD)
            {
                if (GameIsWin)
                {
                    view.tran_GameSuccess.FindButton("btn_ReceiveAward").transform.FindText("Text").text = "观看视频领取双倍奖励";
                    MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.DefaulMaskForm);
                    int checkPoint = MonoSingleton<GameMgr>.INS.mPlayerInfo.CurrCheckPoint;
                    // Sends the reward request again, this time with the current checkpoint and 1
                    // as the last argument instead of 2; its success reply starts the next round.
                    WebUtility.Send_GameWinReward(MonoSingleton<GameMgr>.INS.mPlayerInfo.UserId, checkPoint, GetCurrGameWinStarCount(), 1);
                }
                else
                {
                    // Extra time: the slider is refilled to 30 s (the slider clamps this to the
                    // level maximum if that is smaller), the warning can sound again, and
                    // IsGameFailWatchADS hides the add-time button if time runs out again.
                    view.sli_CountDown.maxValue = MAX_COUNT_DOWN_TIME;
                    view.sli_CountDown.minValue = 0;
                    view.sli_CountDown.value = 30;
                    IsCountDownWarning = false;
                    IsGameFailWatchADS = true;
                    view.tran_GameFail.gameObject.SetActive(false);
                    view.tran_GameFail.FindButton("btn_AddGameTimer").transform.FindText("Text").text = "增加30秒";
                    MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.DefaulMaskForm);
                    // The earlier countdown exited on reaching zero, so a new one is started, and
                    // it reads the 30 s from the slider.
                    StartCoroutine(CountDownTime_IE()); // 重新开启倒数计时

                    // The server is told after the time is added; OnWebRespSucc has no branch for
                    // this reply.
                    WebUtility.Send_WatchAD_DealyGameTimer(MonoSingleton<GameMgr>.INS.mPlayerInfo.UserId, MonoSingleton<GameMgr>.INS.mPlayerInfo.CurrCheckPoint);
                }
            }
            if (uiNotifyEventArgs.mUINotifyEvent == UINotifyEvent.NOTIFY_REWARD_AD_FAIL)
            {
                // A failed ad only restores the button text and removes the mask; the win or fail
                // panel stays as it was.
                if (GameIsWin)
                {
                    view.tran_GameSuccess.FindButton("btn_ReceiveAward").transform.FindText("Text").text = "观看视频领取双倍奖励";
                    MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.DefaulMaskForm);
                    return;
                }
                view.tran_GameFail.FindButton("btn_AddGameTimer").transform.FindText("Text").text = "增加30秒";
                MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.DefaulMaskForm);
            }
        }

        #region - 游戏倒数计时 IEnumerator -
        private IEnumerator CountDownTime_IE()
        {
            // Waits one frame and 0.2 s, then starts from whatever the slider holds, so callers
            // set the slider before starting this.
            yield return null;
            yield return new WaitForSeconds(0.2f);

            float countDownTime = view.sli_CountDown.value;

            // One tick per second: time drops by 1 only when not paused, but the warning and
            // failure checks run on every tick. E.g. starting at 12, the warning sounds on the
            // tick that reaches 10, and ShowGameFail runs ten ticks later at 0, which ends the
            // loop.
            while (countDownTime > 0)
            {
                if (!IsPauseGame)
                {
                    countDownTime--;
                    view.sli_CountDown.value = countDownTime;
                }
                if (countDownTime <= 10 && !IsCountDownWarning)
                {
                    CountDownWarningSerial = GameEntry.Sound.PlaySound((int)AudioEnum.SOUND_COUNT_DOWN_WARNING).Value;
                    IsCountDownWarning = true;
                }

                if (countDownTime <= 0)
                {
                    ShowGameFail();
                }

                yield return new WaitForSeconds(1);
            }
        }
        #endregion

        #region - 重新刷新方块位置 IEnumerator -
        private IEnumerator RefreshCellPosition_IE()
        {
            // Deals a complete round: after one frame it resets the win and ad flags and the star
            // display, then reads the level.
            yield return null;
            GameIsWin = false;
            IsGameFailWatchADS = false;

            InitGameStarDisplay();      // 初始化游戏完成获得的星星层级显示 (其实只是显示隐藏)

            // 获取当前游戏关卡：行列最大个数、倒数计时时间
            int[] levelRank = GameUtility.GetCurrCheckPointRanks();
            ROW_MAX_COUNT = levelRank[0];
            COLUMN_MAX_COUNT = levelRank[1];
            MAX_COUNT_DOWN_TIME = levelRank[2];

            // The slider is the countdown's only store of remaining time, so filling it here sets
            // the length of the round.
            view.sli_CountDown.maxValue = MAX_COUNT_DOWN_TIME;
            view.sli_CountDown.minValue = 0;
            view.sli_CountDown.value = MAX_COUNT_DOWN_TIME;
            IsCountDownWarning = false;

            EliminateCount = 0;
            if (CountDownWarningSerial != 0)
            {
                GameEntry.Sound.StopSound(CountDownWarningSerial);
                CountDownWarningSerial = 0;
            }

            InitItemCellObj();          // 初始化所有要显示的 ItemCell

            #region - 历史游戏 UI 的方块方案 -
            // 获得所有格子位置的坐标
            ItemCellPosList.Clear();
            // Slot positions are measured rather than computed: ROW_MAX_COUNT * COLUMN_MAX_COUNT
            // empty RectTransforms are laid out by the GridLayoutGroup, with constraintCount set
            // to ROW_MAX_COUNT. The real cells are inactive at this point, and layout groups skip
            // inactive children, so only the placeholders take slots.
            GridLayoutGroup itemCellGroup = view.tran_ItemCellGroup.GetComponent<GridLayoutGroup>();
            itemCellGroup.constraintCount = ROW_MAX_COUNT;
            itemCellGroup.enabled = true;
            List<GameObject> tmpItemObjs = new List<GameObject>();
            for (int i = 0; i < (ROW_MAX_COUNT * COLUMN_MAX_COUNT); i++)
            {
                var item = new GameObject();
                item.AddComponent<RectTransform>();
                item.SetActive(true);
                item.transform.SetParent(view.tran_ItemCellGroup);
                tmpItemObjs.Add(item);
            }
            // 延迟一帧让 GridLayoutGroup 生效
            yield return new WaitForFixedUpdate();
            // The group is disabled after measuring so it stops positioning children; the cells
            // are then placed by their own localPosition and tweens.
            itemCellGroup.enabled = false;
            // 获得 GridLayoutGroup 位置
            foreach (GameObject item in tmpItemObjs)
            {
                // Placeholders are read in child order, so ItemCellPosList follows the grid's fill
                // order.
                ItemCellPosList.Add(item.transform.FindRectTran("").localPosition);
                Destroy(item.gameObject);
            }
            tmpItemObjs.Clear();

            ShowItemCell(); // 显示方块实例
            #endregion

            // The countdown starts only after the board is dealt.
            StartCoroutine(CountDownTime_IE()); // 开启倒数计时

            // If the new deal has no removable pair, AgainStart stops everything, including the
            // countdown just started, and deals again; this repeats until a playable board
            // appears.
            if (!LLK_Utility.CheckIsCanEliminate()) // 如果不能消除的话
            {
                AgainStart();                       // 重新开始游戏
            }
        }
        #endregion

        #region - 清除 Link 方块的特效表现 IEnumerator -
        private IEnumerator ClearLinkCell_IE()
        {
            // Runs after a recycle: 0.3 s later it removes every effect in the list, whichever
            // pair spawned it.
            yield return new WaitForSeconds(0.3f);
            foreach (var item in EffectLinkPoints)
            {
                Destroy(item.gameObject);
            }
            EffectLinkPoints.Clear();
        }
        #endregion

        #region - 显示连连看连线 IEnumerator -
        // 连线预设体的销毁在一段时间后进行销毁. 在显示完特效以后，如果棋盘上没有方块可以消除了，那么会瞬间销毁，这里不能立即销毁，其他特效也是一样（连线的特效显示）
        private IEnumerator ShowLinkCellLine_IE()
        {
            yield return null;
            List<Vector2> LinkCellPaths = LLK_Utility.GetLinkPaths();
            DirEnum lastLineDir = DirEnum.UNKNOWN;

            // Two points means a straight link: one line halfway between them, then the pair is
            // recycled after 0.1 s.
            if (LinkCellPaths.Count == 2)                   // 直线口型
            {
                Vector3 betweenPos = GetBetweenPoint(LinkCellPaths[0], LinkCellPaths[1], 0.5f);
                DirEnum linkLineDir = LLK_Utility.GetLinkLineDir(LinkCellPaths[0], LinkCellPaths[1]);
                GenerateLinkLine(betweenPos, linkLineDir);
                yield return new WaitForSeconds(0.1f);
                ClearSelectedItemCell(true);
                yield break;
            }

            // For this kind of path the points are bubble-sorted by the RenderIndex of the cell at
            // each point, so the segments follow render order; each point must map to a cell for
            // this lookup.
            if (LLK_Utility.IsDirectLinkPathEliminate)      // 如果是直接 拼合的消除 
            {
                for (int i = 0; i < LinkCellPaths.Count - 1; i++)
                {
                    for (int j = 0; j < LinkCellPaths.Count - 1 - i; j++)
                    {
                        int cur = LLK_Utility.GetFruitItemCell_UseCellPos(LinkCellPaths[j]).RenderIndex;
                        int next = LLK_Utility.GetFruitItemCell_UseCellPos(LinkCellPaths[j + 1]).RenderIndex;
                        if (cur > next)
                        {
                            Vector3 temp = LinkCellPaths[j];
                            LinkCellPaths[j] = LinkCellPaths[j + 1];
                            LinkCellPaths[j + 1] = temp;
                        }
                    }
                }
            }

            yield return new WaitForEndOfFrame();
            Log.Info("当前连接点的数: " + LinkCellPaths.Count);
            // Each point draws one midpoint line to the next point, and the final index draws the
            // segment back to the point before it; e.g. for points A, B, C the lines are A-B at
            // i=0, B-C at i=1, and B-C again at i=2 unless the direction is UNKNOWN.
            for (int i = 0; i < LinkCellPaths.Count; i++)
            {
                if (i == LinkCellPaths.Count - 1)    // 连线的最后一个方块
                {
                    Vector2 curConnectPoint = LinkCellPaths[LinkCellPaths.Count - 1];
                    Vector2 lastConnectPoint = LinkCellPaths[LinkCellPaths.Count - 2];
                    // A repeated point gives a zero-length segment, so it is skipped.
                    if (curConnectPoint == lastConnectPoint) continue;
                    Vector3 lineToPos = GetBetweenPoint(curConnectPoint, lastConnectPoint, 0.5f);
                    DirEnum linkLineDir = LLK_Utility.GetLinkLineDir(curConnectPoint, lastConnectPoint);
                    if (linkLineDir == DirEnum.UNKNOWN)     // 如果是横着连接线，那么横着连接的线会位于中线位置，所以需要重新设置一下高度
                    {
                        // For an UNKNOWN direction the line takes the endpoint's x instead of the
                        // midpoint's.
                        lineToPos = new Vector3(curConnectPoint.x, lineToPos.y);
                    }
                    GenerateLinkLine(lineToPos, linkLineDir);
                }
                else                                          // 既不是第 1 个连接点，也不是最后一个连接点
                {
                    Vector2 curConnectPoint = LinkCellPaths[i];
                    Vector2 nextConnectPoint = LinkCellPaths[i + 1];
                    if (curConnectPoint == nextConnectPoint) continue;
                    Vector3 lineToPos = GetBetweenPoint(curConnectPoint, nextConnectPoint, 0.5f);
                    DirEnum linkLineDir = LLK_Utility.GetLinkLineDir(curConnectPoint, nextConnectPoint);
                    if (linkLineDir == DirEnum.UNKNOWN) // 目前要连接的线，是一个横线
                    {
                        // 连接方块特殊情况：横向最后一个方块 3 个连线，可能会出现 中途的连线直接将 2 个方块连接的情况，如果频繁出现之前的上下的连线，
                        // 那么会导致直接将 2 个连接点通过一条线直接链接起来，这是不合理的，因此如果目前的连接点不是处在横向的范围，那么不能直接将连接点位置放在一起，
                        // 需要单独判断这条下滑线的位置应该放在配置点
                        if (nextConnectPoint == LinkCellPaths[LinkCellPaths.Count - 1]) continue;

                        // An UNKNOWN segment after an UP or DOWN segment, or the first segment, is
                        // moved to the current point's x; otherwise it stays at the midpoint.
                        if (lastLineDir == DirEnum.UP || lastLineDir == DirEnum.DOWN || i == 0) // 如果上一个方向是横的线，那么需要额外调整横线的位置
                        {
                            lineToPos = new Vector3(curConnectPoint.x, lineToPos.y);
                        }
                    }
                    GenerateLinkLine(lineToPos, linkLineDir);
                    // Only known directions update lastLineDir, so the rule above looks back past
                    // any earlier UNKNOWN segments.
                    if (linkLineDir != DirEnum.UNKNOWN) // 上一个方向是上下方向
                    {
                        lastLineDir = linkLineDir;
                    }
                }
            }

            yield return new WaitForSeconds(0.1f);
            ClearSelectedItemCell(true);
        }
        #endregion

        #region - 显示爆框连线 IEnumerator -
        // TIPS: 爆框 = 超出边界
        // 比较特殊的存在，是不会生成额外的 连接点 的，因此如果销毁的话，是无法继承上游戏重新排列的，因此需要删除的特效需要在协程结束后删除，且回收ItemCell 以后，需要判断一下，是否还有可以继续消除的方块
        private IEnumerator ShowOverBorderLinkLine_IE()
        {
            yield return null;
            // The utility reports which board edge the link goes around, using the two cells' grid
            // points.
            DirEnum outBorderDir = LLK_Utility.GetBorderDir(SelectedItemCells[0].CurrCellPoint, SelectedItemCells[1].CurrCellPoint);
            Log.Info("超出边界 - 方向 " + outBorderDir);
            int number = 0;   // 需要绘制几条线
            DirEnum lineLookDir = DirEnum.UNKNOWN;
            // 对象排序
            for (int i = 0; i < SelectedItemCells.Count - 1; i++)
            {
                for (int j = 0; j < SelectedItemCells.Count - 1 - i; j++)
                {
                    int cur = SelectedItemCells[j].RenderIndex;
                    int next = SelectedItemCells[j + 1].RenderIndex;
                    if (cur > next)
                    {
                        FruitItemCell temp = SelectedItemCells[j];
                        SelectedItemCells[j] = SelectedItemCells[j + 1];
                        SelectedItemCells[j + 1] = temp;
                    }
                }
            }
            // Each cell gets a 120-wide stub toward the edge, centred 60 past the cell; e.g. a
            // cell at (300, 200) with UP gets a line at (300, 260). number is the grid distance
            // between the two cells along that edge.
            foreach (FruitItemCell item in SelectedItemCells)
            {
                switch (outBorderDir)   // 超出边界的方位
                {
                    case DirEnum.UP:    // 目前是向左或右边方向绘制线
                        lineLookDir = DirEnum.LEFT;
                        number = SelectedItemCells[0].CurrCellPoint.x - SelectedItemCells[1].CurrCellPoint.x;
                        GenerateLinkLine(new Vector2(item.CurrItemUI_Vec2.x, item.CurrItemUI_Vec2.y + 60), outBorderDir, line_width: 120);    // 生成第一条线
                        break;
                    case DirEnum.DOWN:
                        lineLookDir = DirEnum.LEFT;
                        number = SelectedItemCells[0].CurrCellPoint.x - SelectedItemCells[1].CurrCellPoint.x;
                        GenerateLinkLine(new Vector2(item.CurrItemUI_Vec2.x, item.CurrItemUI_Vec2.y - 60), outBorderDir, line_width: 120);    // 生成第一条线
                        break;
                    case DirEnum.LEFT:  // 目前是向上或下边方向绘制线
                        lineLookDir = DirEnum.UP;
                        number = SelectedItemCells[0].CurrCellPoint.y - SelectedItemCells[1].CurrCellPoint.y;
                        GenerateLinkLine(new Vector2(item.CurrItemUI_Vec2.x - 60, item.CurrItemUI_Vec2.y), outBorderDir, line_width: 120);    // 生成第一条线
                        break;
                    case DirEnum.RIGHT:
                        lineLookDir = DirEnum.UP;
                        number = SelectedItemCells[0].CurrCellPoint.y - SelectedItemCells[1].CurrCellPoint.y;
                        GenerateLinkLine(new Vector2(item.CurrItemUI_Vec2.x + 60, item.CurrItemUI_Vec2.y), outBorderDir, line_width: 120);    // 生成第一条线
                        break;
                }
            }

            number = Mathf.Abs(number); // 获得需要绘制几条线
            int lineOffset = 60;
            // The run lies 120 beyond the first cell, with line centres at offsets 60, 180, 300
            // and so on, one per grid step; e.g. UP with the first cell at x=100 and 3 steps puts
            // lines at x=160, 280 and 400, all at y+120. UP and DOWN runs go toward +x, and LEFT
            // and RIGHT runs go toward -y.
            for (int i = 0; i < number; i++)    // 开始绘制剩下的线
            {
                Vector3 curPosition = Vector3.zero;
                Vector3 firstControllerPos = SelectedItemCells[0].CurrItemUI_Vec2;
                switch (outBorderDir)
                {
                    case DirEnum.UP:
                        curPosition = new Vector3(firstControllerPos.x + lineOffset, firstControllerPos.y + 120, 0);    // 超出边界后的第一个连线的位置（绘制目前的这个连线）
                        break;
                    case DirEnum.DOWN:
                        curPosition = new Vector3(firstControllerPos.x + lineOffset, firstControllerPos.y - 120, 0);    // 超出边界后的第一个连线的位置（绘制目前的这个连线）
                        break;
                    case DirEnum.LEFT:
                        curPosition = new Vector3(firstControllerPos.x - 120, firstControllerPos.y - lineOffset, 0);    // 超出边界后的第一个连线的位置（绘制目前的这个连线）
                        break;
                    case DirEnum.RIGHT:
                        curPosition = new Vector3(firstControllerPos.x + 120, firstControllerPos.y - lineOffset, 0);    // 超出边界后的第一个连线的位置（绘制目前的这个连线）
                        break;
                }
                GenerateLinkLine(curPosition, lineLookDir);
                lineOffset += 120;
            }
            yield return new WaitForSeconds(0.1f);
            ClearSelectedItemCell(true);
        }
        #endregion

        #region - 显示同方向的双连接线 IEnumerator -
        private IEnumerator ShowDoubleParallelLinkLine_IE()
        {
            yield return null;
            Log.Info("显示双向同方向连接 - IEnumerator");
            List<Vector2> allPaths = LLK_Utility.GetLinkPaths();// 所有传入的 ListPath 可能会出现比如 3-3-3 的情况，需要去重
            List<Vector2> simplePaths = new List<Vector2>();
            for (int i = 0; i < allPaths.Count; i++)        // 获取正确的 List: 不能有重复的坐标
            {
                if (!simplePaths.Contains(allPaths[i]))
                {
                    simplePaths.Add(allPaths[i]);
                }
            }
            // 1. 连接点的特效表现
            foreach (Vector2 item in simplePaths)
            {
                // Each unique path point gets a looping link-point effect, added to
                // EffectLinkPoints so the usual cleanup removes it.
                Transform effectPoint = Instantiate(view.prefab_EffectLinkPoint, view.tran_ItemCellGroup);
                effectPoint.FindSpriteAnim("").PlayEffect(EffectEnum.LINK_POINT, isRepeat: true);
                effectPoint.SetAsLastSibling();
                effectPoint.transform.localPosition = item;
                EffectLinkPoints.Add(effectPoint);
            }

            #region - 强行找到 2 点之间的的 3 个连接点（计划采用：获得中间的连接点，由这个中间连接点进行最终的连接线绘制） -
            // 因为经过上面的 【同向双线】 消除，因此获得 2 个方块之间在同一直线上的连线的交点
            // 由于判断线是从开始消除算起的，因此只能获得 start~start~end 的情况，不稳定，需要强行判断
            Vector2 controller_0 = SelectedItemCells[0].CurrItemUI_Vec2;
            Vector2 controller_1 = SelectedItemCells[1].CurrItemUI_Vec2;
            // Starts at a sentinel and ends as the shifted point farthest in
            // DoubleLineParallelDir, e.g. the highest y for UP; the connecting run below is drawn
            // along it.
            Vector2 lastlinePos = new Vector2(-10000, -10000);  // 双线的最后一条线位置
            int LineCount = 0;
            foreach (Vector2 item in simplePaths)
            {
                // Path points in the same row or column as either selected cell, compared by UI
                // position, get a line shifted 60 toward DoubleLineParallelDir.
                if (item.x == controller_0.x ||
                    item.y == controller_0.y ||
                    item.x == controller_1.x ||
                    item.y == controller_1.y)   // 只取同一行或者同一列的坐标
                {
                    DirEnum doubleLineParallelDir = LLK_Utility.DoubleLineParallelDir;
                    Vector2 lineLookAtPosition = item;
                    switch (doubleLineParallelDir)
                    {
                        case DirEnum.UP:    // 目前是向左或右边方向绘制线
                            lineLookAtPosition = new Vector2(item.x, item.y + 60);
                            if (lastlinePos == new Vector2(-10000, -10000) || lineLookAtPosition.y > lastlinePos.y)
                            {
                                lastlinePos = lineLookAtPosition;
                            }
                            break;
                        case DirEnum.DOWN:
                            lineLookAtPosition = new Vector2(item.x, item.y - 60);
                            if (lastlinePos == new Vector2(-10000, -10000) || lineLookAtPosition.y < lastlinePos.y)
                            {
                                lastlinePos = lineLookAtPosition;
                            }
                            break;
                        case DirEnum.LEFT:  // 目前是向上或下边方向绘制线
                            lineLookAtPosition = new Vector2(item.x - 60, item.y);
                            if (lastlinePos == new Vector2(-10000, -10000) || lineLookAtPosition.x < lastlinePos.x)
                            {
                                lastlinePos = lineLookAtPosition;
                            }
                            break;
                        case DirEnum.RIGHT:
                            lineLookAtPosition = new Vector2(item.x + 60, item.y);
                            if (lastlinePos == new Vector2(-10000, -10000) || lineLookAtPosition.x > lastlinePos.x)
                            {
                                lastlinePos = lineLookAtPosition;
                            }
                            break;
                    }
                    GenerateLinkLine(lineLookAtPosition, LLK_Utility.DoubleLineParallelDir);
                }
            }
            // The length of the run is the grid distance between the two cells, rounded; e.g.
            // cells 3 apart give 3 lines.
            LineCount = (int)Mathf.Round(Vector2.Distance(SelectedItemCells[0].CurrCellPoint, SelectedItemCells[1].CurrCellPoint));
            Log.Info("格子相差: " + LineCount);
            #endregion

            // 2. 消除时需要排序后的那个格子摆放的线最先绘制 —— 也就是说，消除 方块 1 时，方块 2 的线会在最上方，出现方块 1 的线后会再显示出来，现在的情况是访问太靠前的方块的线会被最后访问的线覆盖掉
            for (int i = 0; i < SelectedItemCells.Count - 1; i++)
            {
                for (int j = 0; j < SelectedItemCells.Count - 1 - i; j++)
                {
                    int cur = SelectedItemCells[j].RenderIndex;
                    int next = SelectedItemCells[j + 1].RenderIndex;
                    if (cur > next)
                    {
                        FruitItemCell temp = SelectedItemCells[j];
                        SelectedItemCells[j] = SelectedItemCells[j + 1];
                        SelectedItemCells[j + 1] = temp;
                    }
                }
            }
            #region - 3. 显示完连接点后显示连接线 -
            // Positions are read again after the sort, so controller_0 belongs to the cell with
            // the lower RenderIndex.
            controller_0 = SelectedItemCells[0].CurrItemUI_Vec2;
            controller_1 = SelectedItemCells[1].CurrItemUI_Vec2;
            Log.Info("方向 " + LLK_Utility.DoubleLineParallelDir + "    " + controller_0 + "  " + controller_1);
            for (int i = 0; i < LineCount; i++)
            {
                Vector2 curLinePos = new Vector2(60, 0);
                DirEnum lineLookDir = DirEnum.UNKNOWN;
                switch (LLK_Utility.DoubleLineParallelDir)
                {
                    case DirEnum.UP:    // 水平方向绘制
                        lineLookDir = DirEnum.LEFT;
                        // controller_0's coordinate is changed by 100 inside each constructor
                        // call, so it steps toward controller_1 one line at a time; e.g. from
                        // x=100 toward x=400 with 3 lines gives x=200, 300 and 400, all at
                        // lastlinePos.y + 60.
                        if (controller_0.x > controller_1.x)
                            curLinePos = new Vector2(controller_0.x -= 100, lastlinePos.y + 60);
                        else
                            curLinePos = new Vector2(controller_0.x += 100, lastlinePos.y + 60);
                        break;
                    case DirEnum.DOWN:
                        lineLookDir = DirEnum.LEFT;
                        if (controller_0.x > controller_1.x)
                            curLinePos = new Vector2(controller_0.x -= 100, lastlinePos.y - 60);
                        else
                            curLinePos = new Vector2(controller_0.x += 100, lastlinePos.y - 60);
                        break;
                    case DirEnum.LEFT:  // 垂直方向绘制
                        lineLookDir = DirEnum.UP;
                        if (controller_0.y > controller_1.y)
                            curLinePos = new Vector2(lastlinePos.x - 60, controller_0.y -= 100);
                        else
                            curLinePos = new Vector2(lastlinePos.x - 60, controller_0.y += 100);
                        break;
                    case DirEnum.RIGHT:
                        lineLookDir = DirEnum.UP;
                        if (controller_0.y > controller_1.y)
                            curLinePos = new Vector2(lastlinePos.x + 60, controller_0.y -= 100);
                        else
                            curLinePos = new Vector2(lastlinePos.x + 60, controller_0.y += 100);
                        break;
                }

                GenerateLinkLine(curLinePos, lineLookDir);
            }
            #endregion
            // After 0.1 s the pair is recycled, as in the other drawing paths.
            yield return new WaitForSeconds(0.1f);
            ClearSelectedItemCell(true);
        }
        #endregion

        #region - 游戏胜利显示奖励 IEnumerator -
        private IEnumerator GameWin_IE(int rewardGold)
        {
            yield return null;
            int starCount = GetCurrGameWinStarCount();
            // Pausing again keeps the countdown stopped while the win plays out.
            IsPauseGame = true;
            if (starCount > 0)
            {
                // Star i plays the id of SOUND_STAR_WIN_0 plus i, one star every 0.35 s; e.g. 3
                // stars take 1.05 s before the rest of the panel is prepared.
                int sound_star_win_number = (int)AudioEnum.SOUND_STAR_WIN_0;
                for (int i = 0; i < starCount; i++)
                {
                    view.tran_GameInfo.FindTran("img_StarLv_" + i).Find("img_Star").gameObject.SetActive(true);
                    GameEntry.Sound.PlaySound(sound_star_win_number++);
                    yield return new WaitForSeconds(0.35f);
                }
            }

            WebUtility.Send_QueryUserInfo(MonoSingleton<GameMgr>.INS.mPlayerInfo.UserId);   // 等待胜利之后，马上更新一次 UserInfo 数据

            if (CountDownWarningSerial != 0)
            {
                GameEntry.Sound.StopSound(CountDownWarningSerial);
                CountDownWarningSerial = 0;
            }

            CurrRewardGold = rewardGold;

            // starCount is 1 to 3 here, so this shows animation 0, 1 or 2 to match.
            view.tran_GameSuccess.FindSpine("spine_Succ_level_" + (starCount - 1)).gameObject.SetActive(true);
            // Despite the button's name, this handler stays in this form: it deals a new round and
            // hides the panel.
            view.tran_GameSuccess.FindButton("btn_ReturnMain").AddListenerClick(() => // 回到主页
            {
                AgainStart();
                view.tran_GameSuccess.gameObject.SetActive(false);
            });
            // The ad outcome arrives in OnUINotifyEvents, which sends the second reward request
            // while GameIsWin is true.
            view.tran_GameSuccess.FindButton("btn_ReceiveAward").AddListenerClick(() =>// 领取奖励
            {
                view.tran_GameSuccess.FindButton("btn_ReceiveAward").transform.FindText("Text").text = "加载中...";
                MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
                MonoSingleton<GameMgr>.INS.CallRewardAdvertising();
            });

            view.tran_GameSuccess.FindText("txt_Award").text = $"+{rewardGold} 金币";
            // The panel appears 0.5 s after its labels are set, following the stars.
            yield return new WaitForSeconds(0.5f);
            view.tran_GameSuccess.gameObject.SetActive(true);

            GameEntry.Sound.PlaySound((int)AudioEnum.SOUND_GAME_WIN);
        }
        #endregion

        /// <summary>
        /// 获得 2 点之间的中点位置
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="percent"></param>
        /// <returns></returns>
        private Vector3 GetBetweenPoint(Vector3 start, Vector3 end, float percent)
        {
            // Moves the given fraction of the distance from start toward end; with 0.5 this is the
            // midpoint, e.g. (0,0) and (240,0) give (120,0). When start equals end the normalized
            // direction is zero and start is returned. Vector2 arguments convert with z = 0.
            var dir = (end - start).normalized;
            var dis = Vector3.Distance(start, end);
            var pos = dir * (dis * percent) + start;         // 中间点位置
            return pos;
        }

        /// <summary>
        /// 生成连线
        /// </summary>
        /// <param name="linePos">连线位置</param>
        /// <param name="lineLookDir">线的朝向</param>
        /// <param name="line_width">线长度</param>
        /// <param name="line_high">线高度</param>
        private void GenerateLinkLine(Vector3 linePos, DirEnum lineLookDir, int line_width = 160, int line_high = 80)
        {
            // Each line is a new child of the cell group, set as last sibling so it draws above
            // the cells.
            Transform lineTran = Instantiate(view.prefab_EffectLine, view.tran_ItemCellGroup);
            lineTran.FindSpriteAnim("").PlayEffect(EffectEnum.LINE, isRepeat: true);
            lineTran.SetAsLastSibling();
            // sizeDelta sets the unrotated size: 160 x 80 by default, while the over-border stubs
            // pass a width of 120.
            lineTran.FindRectTran("").sizeDelta = new Vector2(line_width, line_high);    // 线的宽高
            // LEFT and RIGHT keep the prefab's orientation; UP, DOWN and UNKNOWN are turned 90
            // degrees about z.
            switch (lineLookDir)
            {
                case DirEnum.UP:
                case DirEnum.DOWN:
                    lineTran.transform.DORotate(Vector3.forward * 90, 0);   // 如果是垂直方向或水平方向，那么需要将其旋转 90 度
                    break;
                case DirEnum.LEFT:
                case DirEnum.RIGHT:
                    break;
                case DirEnum.UNKNOWN:
                    lineTran.transform.DORotate(Vector3.forward * 90, 0);   // 如果是垂直方向或水平方向，那么需要将其旋转 90 度
                    break;
            }
            lineTran.transform.localPosition = linePos;

            lineTran.name = "EffectLine";
            // Adding the line to this list is what lets every cleanup path find and destroy it.
            EffectLinkPoints.Add(lineTran);
        }
    }
}
