/*
 * Runs a two-player bluffing dice game. Each side holds three dice of 1 to 6, and the players
 * alternately bid a quantity and a face or call the last bid false. When targetId is 0 the
 * opponent is local: AIGameStart rolls every die and the AISelect coroutine plays the other side.
 * Otherwise dice, moves and results arrive through the static handlers, and outgoing actions are
 * stHomeBuildClinetCmd messages with op 25, 26, 28 or 30. Whose turn it is comes from comparing
 * isRedRound with imRed. Once winner is set, play is frozen. The menus speak the game state
 * through text-to-speech when focused, and a 60-second turn timer runs only in network games.
 */
using UnityEngine;
using System.Collections;

public class DiceLayer : UIBase
{
    /// <summary>
    /// Pending bid set by the 1-6 submenus: curN is the quantity and curM the face. Defaults to 1
    /// of 2.
    /// </summary>
    private byte curN = 1, curM = 2;
    /// <summary>
    /// Reset to 60 by SetRound and counted down only in network games.
    /// </summary>
    private float timer;//剩余选择时间
    /// <summary>
    /// Whole seconds of timer, truncated.
    /// </summary>
    private byte curTime;//当前剩余选择时间

    private bool isRedRound;//是否红方回合
    private bool imRed;//是否为红方
    /// <summary>
    /// In network games these stay 0 until OnGameResult stores the revealed values.
    /// </summary>
    private byte aiNum1, aiNum2, aiNum3;//对方点数
    private byte myNum1, myNum2, myNum3;//自己点数

    /// <summary>
    /// lastN of 0 means no bid has been made yet in this game.
    /// </summary>
    private byte lastN, lastM;//最后一次选择
    /// <summary>
    /// Once nonzero, SetRound and both action buttons return early.
    /// </summary>
    private byte winner;//获胜人,0尚未获胜，1自己获胜，2失败

    /// <summary>
    /// Indexed by quantity - 1 for English speech.
    /// </summary>
    private string[] numbers = { "one", "two", "three", "four", "five", "six" };
    uint targetId;//对手ID，0为AI

    public DiceLayer()
    {
        order = 1;
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public static void OnStartDice(uint targetId, bool imRed, byte n1, byte n2, byte n3)
    {
        // Any open layer is destroyed first, so each game starts from fresh field values.
        DiceLayer dialog = GlobalBehaviour.GetInstance.GetUILayer<DiceLayer>();
        if (dialog != null)
        {
            dialog.DestroySelf();
        }
        dialog = GlobalBehaviour.GetInstance.LoadUI<DiceLayer>();
        dialog.SetStartInfo(targetId, imRed, n1, n2, n3);
    }


    protected override void Init()
    {
        HideMenu(baseMenu);
		
		CreateMenu(null, null,null).onfocus = () =>
		{
			GlobalBehaviour.GetInstance.PlayTts("我的点数：" + myNum1.ToString() + "，"+ myNum2.ToString() + "，" + myNum3.ToString(),
				"My number: " + myNum1.ToString() + ", " + myNum2.ToString() + ", " + myNum3.ToString());
		};
		
		// The opponent's dice are spoken only after winner is set.
		CreateMenu(null, null, null).onfocus = () =>
		{
			if (winner > 0)
				GlobalBehaviour.GetInstance.PlayTts("对方点数：" + aiNum1.ToString() + "，" + aiNum2.ToString() + "，" + aiNum3.ToString(),
					"Opponent number: " + aiNum1.ToString() + ", " + aiNum2.ToString() + ", " + aiNum3.ToString());
			else
				GlobalBehaviour.GetInstance.PlayTts("对方点数：未知", "Opponent number: Unknown");
		};
		
		CreateMenu(null, null, null).onfocus = () =>
		{
			if (lastN == 0)
				GlobalBehaviour.GetInstance.PlayTts("还未叫数", "Not shouting");
			else
				GlobalBehaviour.GetInstance.PlayTts("当前叫数："
					+ lastN.ToString() + "个" + lastM.ToString(),
					"Current shouting: " + numbers[lastN-1] + " " + lastM.ToString());
		};
		
		Menu selectN = CreateMenu(null, null, null);
		selectN.onfocus = () =>
		{
			GlobalBehaviour.GetInstance.PlayTts("设置叫数数量，当前" + curN.ToString(), "Slelect quantity, current " + curN.ToString());
		};
		
		Menu selectM = CreateMenu(null, null, null);
		selectM.onfocus = () =>
		{
			GlobalBehaviour.GetInstance.PlayTts("设置叫数点数，当前" + curM.ToString(), "Slelect number, current " + curM.ToString());
		};
		
		// Each submenu stores the chosen value, then returns to its parent so the focus text reads
		// the new value.
		for(byte i = 1; i <= 6; i++)
		{
            byte j = i;
			CreateMenu(j.ToString(), j.ToString(), selectN).onclick = () =>
			{
				curN = j;
				JumpMenu(selectN);
			};
			
			CreateMenu(j.ToString(), j.ToString(), selectM).onclick = () =>
			{
				curM = j;
				JumpMenu(selectM);
			};
		}
		
		CreateMenu("相信并叫数", "Believe / Shout Number").onclick = () =>
		{
			if (winner > 0)
				return;
			
			if(isRedRound != imRed)
			{
				GlobalBehaviour.GetInstance.PlayTts("请先等待对方选择", "Wait for the opponent");
				return;
			}
			
			if(curM == 0)
			{
				GlobalBehaviour.GetInstance.PlayTts("点数不能为0", "The number can't be 0");
				return;
			}
			
			// 6 of 6 is the highest bid, since both quantity and face top out at 6, so no legal
			// raise remains.
			if(lastN >= 6 && lastM >= 6)
			{
				GlobalBehaviour.GetInstance.PlayTts("对方叫数已经到了极限，只能选择不信", "The opponent's shouting has reached its limit, so you can only choose to disbelieve it");
				return;
			}
			
			// The quantity may never drop, and an equal quantity needs a higher face. After 3 of
			// 4, both 3 of 5 and 4 of 2 pass, while 3 of 4 and 2 of 6 fail.
			if(curN < lastN)
			{
				GlobalBehaviour.GetInstance.PlayTts("叫数的数量不能比"+lastN.ToString()+"小", "The number of shouting cannot be smaller than "+lastN.ToString());
				return;
			}
			else if(curN == lastN && curM <= lastM)
			{
				GlobalBehaviour.GetInstance.PlayTts("叫数的数量相同时，点数必须比"+lastM.ToString()+"大", "When the quantity of shouting is the same, the number of shouting must be greater than "+lastM.ToString());
				return;
			}
			
			// A local game resolves at once through AISelect. A network game sends op 28 and waits
			// for handleDiceMove.
			if(targetId == 0)
				AISelect(curN, curM);
			else
				sendCmdMoveDice(curN, curM);
		};
		
		CreateMenu("不信", "Disbelieve").onclick = () =>
		{
			if (winner > 0)
				return;
			
			if(isRedRound != imRed)
			{
				GlobalBehaviour.GetInstance.PlayTts("请先等待对方选择", "Wait for the opponent");
				return;
			}
			
			if(lastN == 0)
			{
				GlobalBehaviour.GetInstance.PlayTts("对方还没有叫数，只能选择相信并叫数", "The opponent has not shouted yet, so you can only choose to believe and shout");
				return;
			}
			
			// (0, 0) encodes disbelief on both paths.
			if(targetId == 0)
				AISelect(0, 0);
			else
				sendCmdMoveDice(0, 0);
		};
		
		Menu d = CreateMenu(null, null, null);
		d.onfocus = () =>
		{
			string s1 = null, s2 = null;
			if(winner > 0)
			{
				// The continue hint is spoken only where d.onclick can act: in a local game, or
				// when the local role owns the current home.
				if(targetId == 0 || GlobalData.GetInstance.curHomeInfo.homeUser == GlobalData.GetInstance.RoleInfo.dwUserID)
				{
					s1 = "，点击继续下一局";
					s2 = ", click to continue to the next game";
				}
				
				if(winner == 1)
					GlobalBehaviour.GetInstance.PlayTts("你赢了" + s1, "You won" + s2);
				else if(winner == 2)
					GlobalBehaviour.GetInstance.PlayTts("你输了" + s1, "You lost" + s2);
			}
			else
			{
				// The countdown is spoken only when the timer runs.
				if(targetId != 0)
				{
					s1 = "，剩余" + curTime.ToString() + "秒";
					s2 = ", " + curTime.ToString() + " seconds remaining";
				}
				
				if(isRedRound == imRed)
					GlobalBehaviour.GetInstance.PlayTts("该你选择" + s1, "Your round" + s2);
				else
					GlobalBehaviour.GetInstance.PlayTts("等待对方选择" + s1, "Wait for the opponent" + s2);
			}
			
		};
		d.onclick = () =>
		{
			if(winner > 0)
			{
				// A local game is replaced by a new layer through OnStartDice. In a network game
				// the home owner re-invites the same target with op 25.
				if(targetId == 0)
					OnStartDice(0, false, 0, 0, 0);
				else if(GlobalData.GetInstance.curHomeInfo.homeUser == GlobalData.GetInstance.RoleInfo.dwUserID)
					sendCmdWantDice(targetId);
			}
		};
		
		CreateMenu("退出游戏", "Exit the game").onclick = QuitGame;
    }

    private void QuitGame()
    {
        // The layer is destroyed first. Op 30 is sent only if a network game was still undecided,
        // the same message UpdateAlways sends on timeout.
        UIBase.CreateMakeSure("你确定要退出大话骰子吗",
			"Are you sure to quit the dice game", ()=>
		{
            DestroySelf();
			
			if (winner == 0 && targetId != 0)
			{
				RelationClientCmd.stHomeBuildClinetCmd cmd = new RelationClientCmd.stHomeBuildClinetCmd() { op = 30 };
				NetClient.ClientSendCommand(cmd);
			}
		});
    }

    public void SetStartInfo(uint targetId, bool imred, byte n1, byte n2, byte n3)
    {
        // Local games ignore n1-n3 and imred because AIGameStart rolls everything.
        this.targetId = targetId;

        if (targetId == 0)
        {
            AIGameStart();
        }
        else
        {
            myNum1 = n1;
            myNum2 = n2;
            myNum3 = n3;
            imRed = imred;
        }

        if (imRed)
            GlobalBehaviour.GetInstance.PlayMsgTts("先手叫数", "You shout numbers first");
        else
            GlobalBehaviour.GetInstance.PlayMsgTts("对方叫数", "The opponent shout numbers first");

        // Red always takes the first turn. In a local game where the player is blue, this starts
        // the AI coroutine.
        SetRound(true);
    }

    private void AIGameStart()
    {
        // Unity's integer Random.Range excludes the upper bound, so each die is 1 to 6 and imRed
        // is a coin flip.
        aiNum1 = (byte)Random.Range(1, 7);
        aiNum2 = (byte)Random.Range(1, 7);
        aiNum3 = (byte)Random.Range(1, 7);

        myNum1 = (byte)Random.Range(1, 7);
        myNum2 = (byte)Random.Range(1, 7);
        myNum3 = (byte)Random.Range(1, 7);

        imRed = Random.Range(0, 2) == 0;
    }
    
    private void AISelect(byte n, byte m)
    {
        // n of 0 is a challenge, resolved here. Any other n is a bid applied through OnSendSelect.
        if(n == 0)
        {
            // The bid is false when fewer matching dice exist than were bid, and then the
            // challenger wins. On the player's turn the player challenged, so win is (isRedRound
            // == imRed). On the AI's turn the player wins only if their bid held. For example, a
            // bid of 4 threes with only three threes-or-ones, called by the player, is a win.
            if(GetAllNum(lastM) < lastN)
                OnGameResult(isRedRound == imRed, aiNum1, aiNum2, aiNum3);
            else
                OnGameResult(isRedRound != imRed, aiNum1, aiNum2, aiNum3);
        }
        else
            OnSendSelect(n, m);
    }

    /// <summary>
    /// Plays the AI turn after a one-second wait. GetAllNum counts both hands, so the AI weighs
    /// each bid against the real total.
    /// </summary>
    private IEnumerator AISelect()
    {
        yield return new WaitForSeconds(1);

        int n = 0;
        byte m = 0;

        // Opening bid. The face is 2 (30%), 3 (25%), 4 (25%), 5 (10%) or 6 (10%). The quantity is
        // the true total minus 1, 2 or 3, plus 1 when under 6, or equal to it, then raised to at
        // least 1. With a total of 4 and a roll of 60, the quantity is 4 - 3 = 1.
        if (lastN == 0)
        {
            int randNum = Random.Range(0, 100);

            if (randNum < 30)
                m = 2;
            else if (randNum < 55)
                m = 3;
            else if (randNum < 80)
                m = 4;
            else if (randNum < 90)
                m = 5;
            else
                m = 6;

            byte all = GetAllNum(m);
            randNum = Random.Range(0, 100);

            if (randNum < 30)
                n = all - 1;
            else if (randNum < 55)
                n = all - 2;
            else if (randNum < 80)
                n = all - 3;
            else if (randNum < 90)
                n = all < 6 ? all + 1 : all;
            else
                n = all;

            if (n < 1)
                n = 1;
        }
        else if (lastM == 6 && lastN >= 6)
        {
            n = 0;
            m = 0;
        }
        else
        {
            // The weights depend on how the true count compares with the last bid. If the count is
            // above the bid, the AI raises the quantity 70% and the face 10%. If equal, 40% and
            // 20%. If below, 20% and 10%. Any other roll, or a raise blocked at 6, becomes a
            // challenge.
            byte all = GetAllNum(lastM);

            if (all > lastN)
            {
                int randNum = Random.Range(0, 100);

                if (randNum < 70 && lastN < 6)
                {
                    n = lastN + 1;
                    m = lastM;
                }
                else if (randNum >= 70 && randNum < 80 && lastM < 6)
                {
                    n = lastN;
                    // Keeps the quantity and picks a face from lastM + 1 to 6.
                    m = (byte)Random.Range(lastM + 1, 7);
                }
                else
                {
                    n = 0;
                    m = 0;
                }
            }
            else if (all == lastN)
            {
                int randNum = Random.Range(0, 100);
                if (randNum < 40 && lastN < 6)
                {
                    n = lastN + 1;
                    m = lastM;
                }
                else if (randNum >= 40 && randNum < 60 && lastM < 6)
                {
                    n = lastN;
                    m = (byte)Random.Range(lastM + 1, 7);
                }
                else
                {
                    n = 0;
                    m = 0;
                }
            }
            else
            {
                int randNum = Random.Range(0, 100);

                if (randNum < 20 && lastN < 6)
                {
                    n = lastN + 1;
                    m = lastM;
                }
                else if (randNum >= 20 && randNum < 30 && lastM < 6)
                {
                    n = lastN;
                    m = (byte)Random.Range(lastM + 1, 7);
                }
                else
                {
                    n = 0;
                    m = 0;
                }
            }
        }

        // Goes through the same resolver the player's buttons use.
        AISelect((byte)n, m);
    }

    /// <summary>
    /// Counts the dice showing m across all six, with ones wild. Hands 1,3,5 and 3,3,6 give 4 for m
    /// = 3. For m = 1 each one counts once.
    /// </summary>
    private byte GetAllNum(byte m)
    {
        byte n = 0;

        if (aiNum1 == m || aiNum1 == 1)
            n++;
        if (aiNum2 == m || aiNum2 == 1)
            n++;
        if (aiNum3 == m || aiNum3 == 1)
            n++;

        if (myNum1 == m || myNum1 == 1)
            n++;
        if (myNum2 == m || myNum2 == 1)
            n++;
        if (myNum3 == m || myNum3 == 1)
            n++;

        return n;
    }

    private void SetRound(bool isRed)
    {
        // Does nothing after a result. Otherwise it resets the timer to 60 each turn.
        if (winner > 0)
            return;

        isRedRound = isRed;
        timer = 60;

        if (targetId == 0)
        {
            // In a local game, the AI coroutine starts whenever the turn passes to the opponent.
            if (isRedRound != imRed)
                StartCoroutine(AISelect());
        }
    }

    protected override void UpdateAlways()
    {
        // Only network games time out.
        if (targetId == 0)
            return;

        timer -= Time.deltaTime;
        if (timer < 0)
            timer = 0;

        // The timer is clamped at 0 and truncated, so the body below runs once per whole-second
        // change. When it reaches 0 on the player's own turn, the layer closes and op 30 is sent
        // if the game is undecided.
        byte t = (byte)timer;
        if (curTime != t)
        {
            curTime = t;

            if (isRedRound == imRed && curTime == 0)
            {
                DestroySelf();

                if (winner == 0)
                {
                    RelationClientCmd.stHomeBuildClinetCmd cmd = new RelationClientCmd.stHomeBuildClinetCmd() { op = 30 };
                    NetClient.ClientSendCommand(cmd);
                }
            }
        }
    }

    public void OnSendSelect(byte n, byte m)
    {
        // A bid becomes the new last bid and the turn flips. A disbelief (n of 0) is only
        // announced here; the result arrives separately through OnGameResult.
        if (n > 0)
        {
            lastN = n;
            lastM = m;

            GlobalBehaviour.GetInstance.PlayMsgTts(n.ToString() + "个" + m.ToString() , numbers[n - 1] + " " + m.ToString());
            SetRound(!isRedRound);
        }
        else if (isRedRound == imRed)
            GlobalBehaviour.GetInstance.PlayMsgTts("你选择不信", "You choose to disbelieve");
        else
            GlobalBehaviour.GetInstance.PlayMsgTts("对方选择不信", "The opponent choose to disbelieve");
    }

    /// <summary>
    /// 当前用户的胜负
    /// </summary>
    public void OnGameResult(bool win, byte n1, byte n2, byte n3)
    {
        // 1 means the player won and 2 that they lost.
        winner = ((win ? (byte)1 : (byte)2));
        aiNum1 = n1;
        aiNum2 = n2;
        aiNum3 = n3;

        if (win) AudioManager.GetInstance.PlayAudio("Sound/Tips/BattleWin");
        else AudioManager.GetInstance.PlayAudio("Sound/Tips/BattleFailed");//战斗失败音效

        // Revealed dice are 1 to 6, so n1 of 0 is read as the opponent having left.
        if (n1 == 0)
            GlobalBehaviour.GetInstance.PlayMsgTts("对方离开了游戏", "The opponent left the game");
    }

    internal static void sendCmdWantDice(uint idHomeGuestTemp)
    {
        // Op 25 carries the target user id. It is also used for re-invites from the result menu.
        RelationClientCmd.stHomeBuildClinetCmd cmd = new RelationClientCmd.stHomeBuildClinetCmd();
        cmd.op = 25;
        cmd.userID = idHomeGuestTemp;
        NetClient.ClientSendCommand(cmd);

        GlobalBehaviour.GetInstance.PlayMsgTts("对局邀请已发出", "Request has been sent");
    }

    internal static void handleHomeHostWantDiceWithMe(uint idHomeHostTemp)
    {
        // The reply is op 26. data1 stays 0 when the host is not in playerDict, when a game here
        // is still undecided, or when the dialog is cancelled. It becomes 1 only on confirm. Both
        // callbacks capture this same cmd object.
        RelationClientCmd.stHomeBuildClinetCmd cmd = new RelationClientCmd.stHomeBuildClinetCmd();
        cmd.op = 26;
        cmd.userID = idHomeHostTemp;
        cmd.build.data1 = 0;

        PlayerController master;
        if (!PlayerController.playerDict.TryGetValue(idHomeHostTemp, out master))
        {
            NetClient.ClientSendCommand(cmd);
            return;
        }

        DiceLayer dialog = GlobalBehaviour.GetInstance.GetUILayer<DiceLayer>();
        if (null != dialog && dialog.winner==0)
        {
            NetClient.ClientSendCommand(cmd);
            return;
        }

        UIBase.CreateMakeSure("是否愿意和" + master.name + "开始大话骰子",
			"Are you willing to play dice with " + master.name, () =>
        {
            cmd.build.data1 = 1;
            NetClient.ClientSendCommand(cmd);
        },
		false,
		() =>
		{
			NetClient.ClientSendCommand(cmd);
		});
    }

    private static void sendCmdMoveDice(byte selX, byte selY)
    {
        // Op 28 carries the quantity in data1 and the face in data2, with 0,0 meaning disbelief.
        RelationClientCmd.stHomeBuildClinetCmd cmd = new RelationClientCmd.stHomeBuildClinetCmd();
        cmd.op = 28;
        cmd.build.data1 = selX;
        cmd.build.data2 = selY;
        NetClient.ClientSendCommand(cmd);
    }

    internal static void handleDiceMove(byte selX, byte selY)
    {
        DiceLayer dialog = GlobalBehaviour.GetInstance.GetUILayer<DiceLayer>();

        // Ignored when no dice layer is open.
        if (dialog != null)
            dialog.OnSendSelect(selX, selY);
    }

    internal static void staticHandleGameOver(uint winUser, byte n1, byte n2, byte n3)
    {
        DiceLayer dialog = GlobalBehaviour.GetInstance.GetUILayer<DiceLayer>();
        if (dialog != null)
            dialog.OnGameResult(winUser== GlobalData.GetInstance.RoleInfo.dwUserID, n1, n2, n3);
    }
}
