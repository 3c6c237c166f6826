/*
 * Runs a 4x4 merge-tile game played by ear: the board is a flat byte array of star levels, with 0
 * for an empty cell, laid out as row * 4 + column. Init places two starting tiles, and
 * KeyBoardEvent sends each key press to a move, a column readout, the max-star readout or the quit
 * prompt. Each move method packs and merges every line of the board in one direction and gives
 * feedback through CheckMaxStar and sounds. If anything changed, OnMoveEnd spawns a tile through
 * Random and decides whether the game is over. The lists and maxStar are shared state that these
 * methods reuse.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 盲文2048
/// </summary>
public class JinhuaLayer : UIBase
{
    /// <summary>
    /// Column (0..3) read aloud by SpeakCurColumn. The arrow keys clamp it to that range.
    /// </summary>
    byte curColumn = 0;
    byte[] map = new byte[16];
    /// <summary>
    /// Scratch list that Random refills. OnMoveEnd reads its count afterward, so it holds the empty
    /// cells from before the new tile was placed.
    /// </summary>
    List<byte> emptyIndexList = new List<byte>();
    /// <summary>
    /// Scratch list reused by every move method for the non-zero tiles of one row or column.
    /// </summary>
    List<byte> lineList = new List<byte>();
    /// <summary>
    /// Highest star level reached so far. It starts at 1 because Random spawns only 1s until it
    /// reaches 2.
    /// </summary>
    byte maxStar = 1;

    public JinhuaLayer()
    {
        order = 1;
    }

    protected override void Init()
    {
        baseMenu.isHide = true;
        // Two calls place two starting tiles, and both are level 1 because maxStar is still 1.
        Random();
        Random();

        GlobalBehaviour.GetInstance.PlayTts("游戏开始", "Game start");
    }

    void OnQuit()
    {
        CreateMakeSure("你确定要退出神兵进化论吗", "Are you sure you want to quit from the game of weapon evolution", () =>
        {
            DestroySelf();
        });
    }

    /// <summary>
    /// 打开前一列
    /// </summary>
    void OnLeftColumn()
    {
        if (curColumn > 0)
        {
            curColumn -= 1;
        }
        SpeakCurColumn();
    }

    /// <summary>
    /// 打开后一列
    /// </summary>
    void OnRightColumn()
    {
        if (curColumn < 3)
        {
            curColumn += 1;
        }
        SpeakCurColumn();
    }

    /// <summary>
    /// 播报当前列
    /// </summary>
    void SpeakCurColumn()
    {
        string str = (curColumn + 1).ToString();
        string strEN = str;
        str += "列";
        strEN += " column";
        // Reads the column from row 3 down to row 0. Cell (row i, column c) is map[i * 4 + c].
        for (int i = 3; i >= 0; i--)
        {
            str += "，";
            strEN += ", ";
            byte value = map[i * 4 + curColumn];
            if (value == 0)
            {
                str += "空";
                strEN += "empty";
            }
            else
            {
                str += value.ToString();
                strEN += value.ToString();
            }
        }
        GlobalBehaviour.GetInstance.PlayTts(str,strEN);
    }

    /// <summary>
    /// 播报最高星级
    /// </summary>
    void SpeakMaxStar()
    {
        GlobalBehaviour.GetInstance.PlayTts("当前最高星级" + maxStar.ToString(),
            "Current highest star: " + maxStar.ToString());
    }

    /// <summary>
    /// Places one new tile on a random empty cell, and does nothing if the board is full. Range(1,
    /// 3) excludes its upper bound, so after the first level-2 tile exists, spawns are 1 or 2.
    /// </summary>
    void Random()
    {
        emptyIndexList.Clear();
        for (byte i = 0; i < map.Length; i++)
        {
            if (map[i] == 0)
            {
                emptyIndexList.Add(i);
            }
        }
        if (emptyIndexList.Count == 0)
        {
            return;
        }
        byte randIdx = emptyIndexList[UnityEngine.Random.Range(0, emptyIndexList.Count)];
        if (maxStar < 2)
        {
            map[randIdx] = 1;
        }
        else
        {
            map[randIdx] = (byte)UnityEngine.Random.Range(1, 3);
        }
    }

    /// <summary>
    /// 移动完成后，当成没有空格了，重新枚举
    /// </summary>
    void OnMoveEnd()
    {
        Random();
        // The count is taken before the tile was placed, so below 2 means the board is now full. A
        // move is still possible only if some pair of horizontal or vertical neighbours are equal.
        // Here x walks rows and z walks columns.
        if (emptyIndexList.Count < 2)
        {
            //只剩最后一个空格，检查是否能到头，如果能则继续，否则游戏结束
            for (int x = 0; x < 4; x++)
            {
                for (int z = 0; z < 4; z++)
                {
                    if (z < 3 && map[x * 4 + z] == map[x * 4 + z + 1])
                    {
                        return;
                    }
                    if (x < 3 && map[x * 4 + z] == map[(x + 1) * 4 + z])
                    {
                        return;
                    }
                }
            }
            DestroySelf();
            GlobalBehaviour.GetInstance.PlayMsgTts("游戏结束，最高星级" + maxStar.ToString(),
                "Game over! highest star: " + maxStar.ToString());
        }
    }

    /// <summary>
    /// 检查最高星级，超过当前就提示
    /// </summary>
    bool CheckMaxStar(byte value)
    {
        if (value > maxStar)
        {
            maxStar = value;
            AudioManager.GetInstance.PlayAudio("Sound/Tips/SpiritLevelUp");
            if (maxStar == 7 || maxStar == 9)
            {
                NetClient.ClientSendCommand(new ItemClientCmd.stJinHuaLunClientCmd()
                {
                    star = maxStar,
                });
            }
            return true;
        }

        return false;
    }

    public void OnLeft()
    {
        // isMoved records any shift or merge. isMaxed records that some merge did not raise
        // maxStar, which selects the extra sound below.
        bool isMoved = false;
        bool isMaxed = false;
        for (int z = 0; z < 4; z++)
        {
            lineList.Clear();
            bool hasSpace = false;
            // Reads row z from left to right and packs its tiles. A tile found after a gap means
            // the row shifts.
            for (int x = 0; x < 4; x++)
            {
                if (map[z * 4 + x] != 0)
                {
                    lineList.Add(map[z * 4 + x]);
                    if (hasSpace)
                    {
                        isMoved = true;
                    }
                }
                else
                {
                    hasSpace = true;
                }
            }
            // Merges equal neighbours once per pass. After RemoveAt the index moves past the
            // merged tile, so it is not merged again in this move. For example, [1,1,2] becomes
            // [2,2], not [3], and [1,1,1,1] becomes [2,2].
            for (int x = 0; x < lineList.Count - 1; x++)
            {
                if (lineList[x] == lineList[x + 1])
                {
                    lineList[x]++;
                    lineList.RemoveAt(x + 1);
                    isMoved = true;
                    if (!CheckMaxStar(lineList[x]))
                    {
                        isMaxed = true;
                    }
                }
            }
            // Writes the packed list back from column 0 and fills the rest of the row with zeros.
            for (int x = 0; x < 4; x++)
            {
                if (x < lineList.Count)
                {
                    map[z * 4 + x] = lineList[x];
                }
                else
                {
                    map[z * 4 + x] = 0;
                }
            }
        }
        // Only a changed board spawns a tile. A move that changes nothing plays the edge sound and
        // leaves the board as it was.
        if (isMoved)
        {
            if (isMaxed)
            {
                AudioManager.GetInstance.PlayAudio("Sound/Tips/EnvelopeSucess");
            }
            AudioManager.GetInstance.PlayAudio("Sound/System/left_select");
            OnMoveEnd();
        }
        else
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
    }

    public void OnRight()
    {
        bool isMoved = false;
        bool isMaxed = false;
        for (int z = 0; z < 4; z++)
        {
            lineList.Clear();
            bool hasSpace = false;
            // Reads from column 3 leftward, so the tiles pack toward the right. The write-back
            // then reverses the list so lineList[0] lands in column 3.
            for (int x = 3; x >= 0; x--)
            {
                if (map[z * 4 + x] != 0)
                {
                    lineList.Add(map[z * 4 + x]);
                    if (hasSpace)
                    {
                        isMoved = true;
                    }
                }
                else
                {
                    hasSpace = true;
                }
            }
            for (int x = 0; x < lineList.Count - 1; x++)
            {
                if (lineList[x] == lineList[x + 1])
                {
                    lineList[x]++;
                    lineList.RemoveAt(x + 1);
                    isMoved = true;
                    if (!CheckMaxStar(lineList[x]))
                    {
                        isMaxed = true;
                    }
                }
            }
            for (int x = 0; x < 4; x++)
            {
                // Cell x takes list entry 3 - x. For example, with two tiles, columns 3 and 2 are
                // filled and columns 1 and 0 get zero.
                if (3 - x < lineList.Count)
                {
                    map[z * 4 + x] = lineList[3 - x];
                }
                else
                {
                    map[z * 4 + x] = 0;
                }
            }
        }
        if (isMoved)
        {
            if (isMaxed)
            {
                AudioManager.GetInstance.PlayAudio("Sound/Tips/EnvelopeSucess");
            }
            AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
            OnMoveEnd();
        }
        else
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
    }

    public void OnDown()
    {
        bool isMoved = false;
        bool isMaxed = false;
        // Works on columns. Reading rows 0..3 packs tiles toward row 0, the row that
        // SpeakCurColumn reads last.
        for (int x = 0; x < 4; x++)
        {
            lineList.Clear();
            bool hasSpace = false;
            for (int z = 0; z < 4; z++)
            {
                if (map[z * 4 + x] != 0)
                {
                    lineList.Add(map[z * 4 + x]);
                    if (hasSpace)
                    {
                        isMoved = true;
                    }
                }
                else
                {
                    hasSpace = true;
                }
            }
            for (int z = 0; z < lineList.Count - 1; z++)
            {
                if (lineList[z] == lineList[z + 1])
                {
                    lineList[z]++;
                    lineList.RemoveAt(z + 1);
                    isMoved = true;
                    if (!CheckMaxStar(lineList[z]))
                    {
                        isMaxed = true;
                    }
                }
            }
            for (int z = 0; z < 4; z++)
            {
                if (z < lineList.Count)
                {
                    map[z * 4 + x] = lineList[z];
                }
                else
                {
                    map[z * 4 + x] = 0;
                }
            }
        }
        if (isMoved)
        {
            if (isMaxed)
            {
                AudioManager.GetInstance.PlayAudio("Sound/Tips/EnvelopeSucess");
            }
            AudioManager.GetInstance.PlayAudio("Sound/System/left_select");
            OnMoveEnd();
        }
        else
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
    }

    public void OnUp()
    {
        bool isMoved = false;
        bool isMaxed = false;
        for (int x = 0; x < 4; x++)
        {
            lineList.Clear();
            bool hasSpace = false;
            // Reads rows from 3 down to 0, so the tiles pack toward row 3. The write-back at row z
            // takes entry 3 - z.
            for (int z = 3; z >= 0; z--)
            {
                if (map[z * 4 + x] != 0)
                {
                    lineList.Add(map[z * 4 + x]);
                    if (hasSpace)
                    {
                        isMoved = true;
                    }
                }
                else
                {
                    hasSpace = true;
                }
            }
            for (int z = 0; z < lineList.Count - 1; z++)
            {
                if (lineList[z] == lineList[z + 1])
                {
                    lineList[z]++;
                    lineList.RemoveAt(z + 1);
                    isMoved = true;
                    if (!CheckMaxStar(lineList[z]))
                    {
                        isMaxed = true;
                    }
                }
            }
            for (int z = 0; z < 4; z++)
            {
                if (3 - z < lineList.Count)
                {
                    map[z * 4 + x] = lineList[3 - z];
                }
                else
                {
                    map[z * 4 + x] = 0;
                }
            }
        }
        if (isMoved)
        {
            if (isMaxed)
            {
                AudioManager.GetInstance.PlayAudio("Sound/Tips/EnvelopeSucess");
            }
            AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
            OnMoveEnd();
        }
        else
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
    }

    protected override void KeyBoardEvent()
    {
        // Skips the frame when there is no key or joystick input. The else-if chain then handles
        // at most one action per frame.
        if (!JoystickInput.anyJoyDown && !KeyInput.anyKey)
        {
            return;
        }

        // WASD are read through KeyInput and move the tiles. The arrow keys are read through
        // UnityEngine.Input and navigate, speak or quit.
        if (KeyInput.GetKeyDown(KeyCode.A))
        {
            OnLeft();
        }
        else if (KeyInput.GetKeyDown(KeyCode.D))
        {
            OnRight();
        }
        else if (KeyInput.GetKeyDown(KeyCode.W))
        {
            OnUp();
        }
        else if (KeyInput.GetKeyDown(KeyCode.S))
        {
            OnDown();
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            OnLeftColumn();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            OnRightColumn();
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            SpeakMaxStar();
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            OnQuit();
        }
    }
}
