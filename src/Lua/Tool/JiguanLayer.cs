/*
 * Runs a minesweeper-style dismantling puzzle on a 7 by 7 grid, using only the keyboard and spoken
 * feedback. Init scatters five target parts and seven array eyes at random. Arrow keys then move a
 * cursor, and Return opens the cell under it. Each cell packs two facts into one byte: the ones
 * digit is its content (0 empty, 1 array eye, 2 to 6 a part), and the tens digit is 0 while the
 * cell is unopened or the neighbouring eye count plus one once it is opened. OpenArray,
 * SpeakCurInfo and GetBomNum all read this encoding, so a change to it must be made in all three.
 */
using dreamland;
using UnityEngine;
using System;
using System.Collections.Generic;
using Menu = UIBase.Menu;

public class JiguanLayer : UIBase
{
    /// <summary>
    /// Init also divides a flat index by this value to get both coordinates, which holds only while
    /// LEN_X and LEN_Y are equal.
    /// </summary>
    private const byte LEN_X = 7;
    private const byte LEN_Y = 7;
    /// <summary>
    /// Number of array eyes; opening any one of them ends the game in failure.
    /// </summary>
    private const byte BOM_NUM = 7;

    private byte curX = 0;
    private byte curY = 0;
    /// <summary>
    /// Indexed as [curX, curY]. The largest stored value is (8+1)*10+6 = 96, for a part cell whose
    /// eight neighbours are all eyes, so it always fits in a byte.
    /// </summary>
    private byte[,] arrayData = new byte[LEN_X, LEN_Y];
    /// <summary>
    /// Index 0 names the array eye; index k names the part whose content digit is k+1, so the five
    /// entries after it match contents 2 to 6.
    /// </summary>
    private string[] targetNames = new string[] { "阵眼", "头", "胸腹", "后背", "四肢", "尾" };
    private string[] targetEnNames = new string[] { "Array eye", "Head", "Chest-abdomen", "Back", "Limbs", "Tail" };

    /// <summary>
    /// Counts opened parts; reaching targetNames.Length - 1 = 5 means every placed part has been
    /// found.
    /// </summary>
    private byte curTargetNum = 0;
    /// <summary>
    /// Set on a win or a loss; after that, Return closes the layer instead of opening cells.
    /// </summary>
    private bool over = false;

    public JiguanLayer()
    {
        order = 1;
    }

    protected override void Init()
    {
        //隐藏主菜单
        baseMenu.isHide = true;

        // Flat indices 0 to 48 of the cells still free; removing each chosen index keeps two
        // placements from landing on the same cell.
        List<int> nums = new List<int>();
        for (int i = 0; i < LEN_Y * LEN_X; i++)
        {
            nums.Add(i);
        }

        //目标位置
        for (byte m = 2; m < targetNames.Length + 1; m++)
        {
            // m runs from 2 to 6 and places exactly one cell of each part content.
            int posNow = nums[UnityEngine.Random.Range(0, nums.Count)];
            // For example, flat index 23 becomes [3, 2].
            arrayData[posNow / LEN_X, posNow % LEN_X] = m;
            nums.Remove(posNow);
        }

        // Eyes go into the cells left after the parts, so no cell holds both an eye and a part.
        for (int i = 0; i < BOM_NUM; i++)
        {
            //设置阵眼
            int posNow = nums[UnityEngine.Random.Range(0, nums.Count)];
            arrayData[posNow / LEN_X, posNow % LEN_X] = (byte)(1);
            nums.Remove(posNow);
        }
        GlobalBehaviour.GetInstance.PlayTts("游戏开始", "Game start");
    }

    void OpenArray()
    {
        //已经解完
        if (over)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/back");
            DestroySelf(true);
            return;
        }

        // Only unopened cells are scored; pressing Return on an opened cell just repeats its
        // announcement.
        if (arrayData[curX, curY] / 10 == 0)
        {
            //计算爆炸数：（附近炸弹数+1）*10+原值
            arrayData[curX, curY] = (byte)((GetBomNum(curX, curY) + 1) * 10 + arrayData[curX, curY]);
            // Opening an eye loses the game and returns before the cell is announced.
            if (arrayData[curX, curY] % 10 == 1)
            {
                over = true;
                GlobalBehaviour.GetInstance.PlayTts("破坏阵眼，拆卸失败", "Array eye is broken, dismantling failed", null);

                AudioManager.GetInstance.PlayAudio("Sound/Tips/BattleFailed");
                return;
            }
            else if (arrayData[curX, curY] % 10 > 0)
            {
                curTargetNum++;
                // Uses >=, so the win fires on the fifth part.
                if (curTargetNum >= targetNames.Length - 1)
                {
                    over = true;
                    GlobalBehaviour.GetInstance.PlayTts("拆卸成功", "Dismantling success");

                    AudioManager.GetInstance.PlayAudio("Sound/Tips/BattleWin");

                    GlobalData.GetInstance.SendTaskQL(50000u, 5000002u, 13, 0u);
                    return;
                }
                AudioManager.GetInstance.PlayAudio("Sound/Tips/TakeOutStone");
            }
        }

        SpeakCurInfo();
    }

    /// <summary>
    /// Announces the cursor cell, then its 1-based x and y. An opened cell gives its name, if any,
    /// and its neighbouring eye count; for example, a stored 34 speaks targetNames[3] followed by
    /// 2.
    /// </summary>
    void SpeakCurInfo()
    {
        string words = null;
        string wordsEn = null;
        if (arrayData[curX, curY] / 10 == 0)
        {
            words = "未开启";
            wordsEn = "Unopened";
        }
        else
        {
            if (arrayData[curX, curY] % 10 > 0)
            {
                if (arrayData[curX, curY] % 10 == 1)
                {
                    words = targetNames[0];
                    wordsEn = targetEnNames[0];
                }
                else
                {
                    // Content m maps to targetNames[m-1], so content 2 speaks Head.
                    words = targetNames[arrayData[curX, curY] % 10 - 1];
                    wordsEn = targetEnNames[arrayData[curX, curY] % 10 - 1];
                }
                words += "，";
                wordsEn += ", ";
            }
            // Subtracting one undoes the +1 added in OpenArray and recovers the eye count, 0 to 8.
            words += (arrayData[curX, curY] / 10 - 1).ToString();
            wordsEn += (arrayData[curX, curY] / 10 - 1).ToString();
        }

        GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}，{1}，{2}", words, curX + 1, curY + 1), string.Format("{0}, {1}, {2}", wordsEn, curX + 1, curY + 1));
    }

    //获取该点附近的炸弹数
    private byte GetBomNum(byte x, byte y)
    {
        // Checks all eight neighbours, each guarded against the grid edge. It tests the ones
        // digit, so an eye counts whether or not it has been opened.
        byte num = 0;
        if (x > 0 && arrayData[x - 1, y] % 10 == 1)
        {
            num++;
        }
        if (x < LEN_X - 1 && arrayData[x + 1, y] % 10 == 1)
        {
            num++;
        }
        if (y > 0 && arrayData[x, y - 1] % 10 == 1)
        {
            num++;
        }
        if (y < LEN_Y - 1 && arrayData[x, y + 1] % 10 == 1)
        {
            num++;
        }
        if (x > 0 && y > 0 && arrayData[x - 1, y - 1] % 10 == 1)
        {
            num++;
        }
        if (x < LEN_X - 1 && y > 0 && arrayData[x + 1, y - 1] % 10 == 1)
        {
            num++;
        }
        if (x < LEN_X - 1 && y < LEN_Y - 1 && arrayData[x + 1, y + 1] % 10 == 1)
        {
            num++;
        }
        if (x > 0 && y < LEN_Y - 1 && arrayData[x - 1, y + 1] % 10 == 1)
        {
            num++;
        }
        return num;
    }

    /// <summary>
    /// At an edge, the edge sound plays and the same cell is announced again without the cursor
    /// moving.
    /// </summary>
    void OnLeft()
    {
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select");
        if (curX == 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        else
        {
            curX--;
        }
        SpeakCurInfo();
    }


    void OnRight()
    {
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
        if (curX == LEN_X - 1)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        else
        {
            curX++;
        }
        SpeakCurInfo();
    }

    /// <summary>
    /// Down lowers curY toward 0 and Up raises it toward 6; these reuse the left and right
    /// selection sounds.
    /// </summary>
    void OnDown()
    {
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select");
        if (curY == 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        else
        {
            curY--;
        }
        SpeakCurInfo();
    }

    void OnUp()
    {
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
        if (curY == LEN_Y - 1)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        else
        {
            curY++;
        }
        SpeakCurInfo();
    }

    protected override void KeyBoardEvent()
    {
        // Nothing is checked unless JoystickInput.anyJoyDown is set, and the else-if chain handles
        // at most one key per frame.
        if (!JoystickInput.anyJoyDown)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            OnLeft();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            OnRight();
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            OnUp();
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            OnDown();
        }
        else if (Input.GetKeyDown(KeyCode.Return))
        {
            OpenArray();
        }
    }
}
