/*
 * Drives a menu-based exam screen that is rebuilt from scratch for each server message, with every
 * entry also spoken through PlayTts. UpdateQuestion shows a question, either a table question with
 * shuffled options or a riddle with typed and paid answers, plus a countdown entry, and sends the
 * chosen answer to the server. AnswerNextQuestion then announces the result and offers a close or
 * next-question entry, which asks the server for the next question. Both paths start with
 * ClearData, which restarts the timer and drops the previous menus; UpdateAlways closes the layer
 * once a riddle has gone unanswered for 120 seconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine.UI;

public class ExamLayer : UIBase
{
    /// <summary>
    /// Time.realtimeSinceStartup when the current question was shown; the countdown entry and the
    /// timeout in UpdateAlways both measure from it.
    /// </summary>
    private float startTime;
    public bool isAnswer;

    private string CN;
    private string EN;

    private ushort tempCurScore;
    private byte tempCurSeq;
    private ushort tempCurID;
    /// <summary>
    /// Set only in the riddle branch of UpdateQuestion and left unchanged by ClearData, so it
    /// enables the timeout in UpdateAlways for later questions too.
    /// </summary>
    public uint npcTemp;

    /// <summary>
    /// Hidden entry that type 2 jumps to after an answer, so the player hears a waiting message
    /// instead of the options.
    /// </summary>
    private Menu hideMenu;

    public ExamLayer()
    {
        order = 1;    
    }

    protected override void UpdateAlways()
    {        
        // Fires only while a question is open (isAnswer), after a riddle has set npcTemp, and once
        // more than 120 seconds have passed since startTime.
        if (npcTemp > 0 && Time.realtimeSinceStartup - startTime > 120 && isAnswer)
        {
            GlobalBehaviour.GetInstance.PlayTts("答题超时", "Timeout of answer");
            DestroySelf(false);
        }
    }

    /// <summary>
    /// Called first by both builders and by Destroy. It hides the base menu and sets StoryMode only
    /// while a question is being answered, then deletes every menu under baseMenu so the next build
    /// starts empty.
    /// </summary>
    private void ClearData(float _start, bool isAns)
    {
        startTime = _start;
        baseMenu.isHide = isAns;
        isAnswer = isAns;
        AudioManager.GetInstance.StoryMode = isAnswer;
        DelAllMenu(baseMenu);
    }

    public void UpdateQuestion(QuestClientCmd.stKeJuNextTestClientCmd cmd)
    {
        // Seconds announced by the countdown entry; the riddle branch adds 100 to it.
        byte coldTime = (byte)((cmd.type == 2) ? 15 : 20);

        ClearData(Time.realtimeSinceStartup, true);
        tempCurSeq = cmd.testSeq;
        tempCurID = cmd.testID;
        if (cmd.testSeq > 0)
        {
            string desc = null;
            string[] choice = null;
            if (cmd.type == 2)
            {
                CpQuestion question = CTableManagerSys.GetInstance.GetRecord<CpQuestion>((int)cmd.testID);
                // A missing table record closes the layer before any menu is built.
                if (question == null)
                {
                    DestroySelf(true);
                    return;
                }
                desc = question.desc;
                choice = question.choice;
            }
            else
            {
                Question question = CTableManagerSys.GetKeJuQuest(cmd.testID);
                if (question == null)
                {
                    DestroySelf(true);
                    return;
                }
                desc = question.desc;
                choice = question.choice;
            }

            CN = string.Format("第{0}题，{1}", cmd.testSeq, desc);
            EN = string.Format("Question {0},{1}", cmd.testSeq, desc);
            CreateMenu(CN, EN, null);

            {
                //顺序打乱
                List<int> tempOrder = new List<int>();
                for (int i = 0; i < choice.Length; i++)
                {
                    tempOrder.Add(i);
                }
                for (int i = 0; i < choice.Length; i++)
                {
                    int item = (i + 1);
                    int index = UnityEngine.Random.Range(0, tempOrder.Count);
                    // Declared inside the loop, so each click handler captures its own original
                    // index rather than the last one.
                    int tempIndex = tempOrder[index];
                    string text = choice[tempIndex];
                    CN = string.Format("选项{0}，{1}", item, text);
                    EN = string.Format("Option{0},{1}", item, text);
                    CreateMenu(CN, EN, null).onclick = ()=>
                       { 
                        NetClient.ClientSendCommand(new QuestClientCmd.stKeJuAnswerClientCmd { answer = (byte)(tempIndex + 1) });
                        if (cmd.type == 2)
                        {
                            // Type 2 moves focus to the hidden waiting entry after sending the
                            // answer.
                            JumpMenu(hideMenu);
                        }
                    };
                    tempOrder.RemoveAt(index);
                }
            }
        }
        else
        {
            // A riddle gets 120 seconds when type isn't 2, for example 20 + 100.
            coldTime += 100;
            npcTemp = cmd.npcTempID;
            
            Riddle question = CTableManagerSys.GetInstance.GetRecord<Riddle>((int)cmd.testID);
            if (question == null)
            {
                DestroySelf(true);
                return;
            }
            CreateMenu(question.desc, question.desc, null);
            // Opens the text-input flow in AnswerLantern.
            CreateMenu("谜底输入框", "Answer input box", null).onclick = AnswerLantern;
            CreateMenu("花费 "+ cmd.buyLanternAnswerIngot + "通宝直接答对", "Spend "+ cmd.buyLanternAnswerIngot + " Currency to answer right", null).onclick = ()=> 
            {
                // The currency check runs on the client before anything is sent; when the balance
                // is too low, only the spoken warning plays.
                if (cmd.buyLanternAnswerIngot > GlobalData.GetInstance.TongBao)
                {
                    GlobalBehaviour.GetInstance.PlayTts("您的通宝不足", "You don't have enough Currency");
                    return;
                }
                NetClient.ClientSendCommand(new QuestClientCmd.stKeJuAnswerClientCmd { useMoney = true });
            };
        }
        CreateMenu(null, null, null).onfocus = ()=> 
        {
            // Remaining time is coldTime minus the elapsed whole seconds, floored at zero: with
            // coldTime 20 and 7 seconds elapsed, it says 13.
            int startCold = (int)(Time.realtimeSinceStartup - startTime);
            if (startCold < coldTime)
            {
                startCold = coldTime - startCold;
            }
            else
            {
                startCold = 0;
            }
            CN = string.Format("剩余{0}秒", startCold);
            EN = string.Format("Remaining {0} seconds", startCold);
            GlobalBehaviour.GetInstance.PlayTts(CN, EN);
        };
        // Hidden container under baseMenu that holds hideMenu, so the waiting message is reachable
        // only by JumpMenu.
        Menu menuTemp = CreateMenu(null, null, baseMenu);
        menuTemp.isHide = true;
        hideMenu = CreateMenu("正在等待对方答题", "Waiting for the other side to answer", menuTemp);

        //跳转到菜单
        JumpMenu(baseMenu.menuList[0]);
    }

    void AnswerLantern()
    {
        string[] tips = new string[4] { "请输入答案", "取消输入",
            "Please input answer (one lowercase word)",
            "Cancel input"
        };
        // Input first goes through a confirmation dialog, and only a confirmed answer is sent as a
        // string.
        GlobalBehaviour.GetInstance.ShowInput(tips, delegate (string text) 
        {
            UIBase.CreateMakeSure("你确定回答" + text + "吗", "Are you sure to answer " + text, delegate
            {
                NetClient.ClientSendCommand(new QuestClientCmd.stKeJuAnswerClientCmd() { str = text });
            });
        });       
    }

    public void AnswerNextQuestion(byte type, byte testSeq, ushort testID, ushort curScore, ushort addScore = 0)
    {
        Debug.Log("AnswerNextQuestion,type=" + type);
        tempCurScore = curScore;
        // Passing start 0 and false makes the menus visible again and stops the timeout check in
        // UpdateAlways.
        ClearData(0, false);
        string cn;
        string en;
        if (type == 1)
        {
            Debug.Assert(1 == type);
            //显示正确错误
            if(addScore == 0)
            {
                GlobalBehaviour.GetInstance.PlayTts("回答正确", "Right Answer ");
                AudioManager.GetInstance.PlayAudio("Sound/Tips/AnswerRight");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("回答错误", "Wrong answer");
                AudioManager.GetInstance.PlayAudio("Sound/Tips/AnswerWrong");
            }

            DestroySelf(false);
            return;
        }
        else if (type == 2)
        {
            //试炼答题-主动求婚
            int myChoice = (int)(addScore & 0xf);
            addScore = (ushort)(addScore >> 4);
            if (addScore > 0)
            {
                cn = string.Format("回答相同，已答对{0}题", curScore);
                en =  string.Format("Same answer, Total score {0}", curScore);
            }
            else
            {
                // Converts to a 0-based index; 0 in the low bits becomes -1 and is read as no
                // answer.
                myChoice--;
                CpQuestion question = CTableManagerSys.GetInstance.GetRecord<CpQuestion>((int)testID);
                string meChoice;
                string enmyChoice;
                if (myChoice < 0 || myChoice >= question.choice.Length)
                {
                    meChoice = "没有作答";
                    enmyChoice = "did not choose";
                }
                else
                {
                    meChoice = string.Format("选择了{0}", question.choice[myChoice]);
                    enmyChoice = string.Format("choose {0}", question.choice[myChoice]);
                }
                cn = string.Format("回答不同，对方{0}，已答对{1}题", meChoice, curScore);
                en = string.Format("Different answer, your spouse {0}", enmyChoice, curScore);
            }
        }
        else
        {
            Debug.Assert(3 == type);
            if (addScore > 0)
            {
                cn = string.Format("回答正确，获得积分{0}，总积分{1}", addScore, curScore);
                en = string.Format("Right answer and you get {0} score, Total score {1};", addScore, curScore);
            }
            else
            {
                Question question = CTableManagerSys.GetKeJuQuest(testID);
                // A wrong answer is reported with choice[0] of the record as the correct one.
                cn = string.Format("回答错误，正确答案{0}，总积分{1}", question.choice[0], curScore);
                en = string.Format("Wrong answer, the correct answer is {0}, Total score {1};", question.choice[0], curScore);
            }
        }

        //生成答案菜单
        CreateMenu(null, null, null).onfocus = ()=> 
        {
            GlobalBehaviour.GetInstance.PlayTts(cn, en);
            if (addScore > 0)
            {
                AudioManager.GetInstance.PlayAudio("Sound/Tips/AnswerRight");
            }
            else
            {
                AudioManager.GetInstance.PlayAudio("Sound/Tips/AnswerWrong");
            }
        };

        #region
        // Last question number: 10 for type 2, 20 otherwise.
        byte tempNumber = (byte)((type == 2) ? 10 : 20);
        // testSeq minus curScore is the number of wrong answers; for example, question 7 with 2
        // right gives 5 and ends a couple test early.
        if (2 == type && 5 <= testSeq - curScore)
        {
            CreateMenu("已答错" + 5 + "题，结束考验", "You’ve got " + 5 + " wrong answers. Close test", null).onclick = () => { DestroySelf(true); };
        }
        else if (testSeq == tempNumber)
        {
            //答完最后一题，通过考题            
            if (type == 2)
            {
                CreateMenu("结束考验", "Close test", null).onclick = () => { DestroySelf(true); };
                GlobalBehaviour.GetInstance.PlayMsgTts("你们已通过考验，可前往桃花阵", "You have passed the test and can go to the peach blossom array");
            }
            else
            {
                CreateMenu("结束答题", "Close Panel", null).onclick = () => { DestroySelf(true); };
            }
        }
        else
        {
            //考试通过，但可以继续答题
            if (type != 2 || GlobalData.GetInstance.IsTeamFlag(MapDataClientCmd.TeamFlag.TEAM_STATE_LEADER))
            {
                CreateMenu("进入下一题", "Next Question", null).onclick = () => 
                {
                    // The NPC data ID to look for depends on the exam type.
                    uint teacherId = (uint)((type == 2) ? 581 : 614);
                    NpcController teacher = NpcController.ExecAllNpc((controller) =>
                    {
                        return controller.dataId != teacherId;
                    });
                    // A request for the next question is sent only when the matching NPC is found
                    // and its isRoleIn is true; otherwise the layer closes after a spoken warning.
                    if (teacher == null || !teacher.isRoleIn)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("你不在考官周围，不能答题！", "You are not around the examiner, you can't answer the question.");
                        DestroySelf(false);
                    }
                    else
                    {
                        NetClient.ClientSendCommand(new QuestClientCmd.stKeJuNextTestClientCmd { type = type });
                    }
                };
            }
        }
        #endregion

        JumpMenu(baseMenu.menuList[0]);
    }

    protected override void Destroy()
    {
        // Resets the timer, restores menu visibility and StoryMode, and removes all menus when the
        // layer is destroyed.
        ClearData(0, false);        
    }
}
