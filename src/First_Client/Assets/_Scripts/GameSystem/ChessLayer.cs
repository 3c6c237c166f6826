/*
 * Runs a Chinese chess game on a 9×10 sbyte board, either against a local alpha-beta AI (targetId
 * 0) or against another player through home-build commands. Arrow keys move a spoken cursor in the
 * player's own view. OnEnter selects a piece or checks a target against GeneratePieceMoves, sends
 * it to any human opponent, then applies it. Apart from setup and the AI's temporary make/unmake,
 * the board changes only in DoMove, which serves local, AI and received moves alike: it speaks the
 * move, flips isRedRound, checks for a win and lets CheckAIRound start the AI coroutine. Moves are
 * packed as (col*10+row)*100+col*10+row in red-at-bottom indexes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 家园棋桌：象棋，人机对弈或与周围玩家对弈（家园协议eHomeOp_wantChess到eHomeOp_chessQuit）。
/// 棋盘横10排，从下往上编号0到9；纵9列，从右往左编号1到9；坐标以自己一方在下表示。
/// </summary>
public class ChessLayer : UIBase
{
    // 家园操作（RelationClientCmd.eHomeOp）
    const byte OP_WANT_CHESS = (byte)RelationClientCmd.eHomeOp.eHomeOp_wantChess;
    const byte OP_WANT_CHESS_REPLY = (byte)RelationClientCmd.eHomeOp.eHomeOp_wantChessReply;
    const byte OP_CHESS_MOVE = (byte)RelationClientCmd.eHomeOp.eHomeOp_chessMove;
    const byte OP_CHESS_GAME_OVER = (byte)RelationClientCmd.eHomeOp.eHomeOp_chessGameOver;
    const byte OP_CHESS_QUIT = (byte)RelationClientCmd.eHomeOp.eHomeOp_chessQuit;

    // 棋子：正数红方，负数黑方
    const sbyte KING = 1, ADVISOR = 2, ELEPHANT = 3, HORSE = 4, ROOK = 5, CANNON = 6, PAWN = 7;
    /// <summary>
    /// The name tables are indexed by the absolute piece code, and slot 0 is null because 0 marks
    /// an empty square.
    /// </summary>
    static readonly string[] redNames = { null, "帅", "仕", "相", "马", "車", "炮", "兵" };
    static readonly string[] blackNames = { null, "将", "士", "象", "马", "車", "炮", "卒" };
    static readonly string[] enNames = { null, "King", "Mandarin", "Bishop", "Knight", "Rook", "Cannon", "Pawn" };
    /// <summary>
    /// The king's 100000 outweighs all other material combined, so losing it dominates any
    /// evaluation.
    /// </summary>
    static readonly int[] pieceValues = { 0, 100000, 200, 200, 400, 900, 450, 100 };

    // board[列, 排]，以红方为下：列0为红方右起第1列，排0为红方底线
    sbyte[,] board = new sbyte[9, 10];
    bool imRed;             // 自己是否为红方
    bool isRedRound;        // 是否轮到红方
    uint targetId;          // 对手ID，0为AI
    int aiLevel;            // AI搜索深度
    byte winner;            // 0尚未分出胜负，1自己获胜，2失败

    /// <summary>
    /// The start is x = 5, the centre column, on y = 0, the player's own back row.
    /// </summary>
    int cursorX = 5, cursorY = 0;   // 光标（自己视角的坐标）
    /// <summary>
    /// Since view x runs from 1 to 9, a selX of 0 can serve as "nothing selected".
    /// </summary>
    int selX, selY;                 // 选中的棋子，selX为0表示未选中
    string lastMoveCn, lastMoveEn;  // 最后一次走棋

    public ChessLayer()
    {
        order = 1;
    }

    protected override void Init()
    {
        baseMenu.isHide = true;
        CreateMenu(null, null);
    }

    #region 开局
    /// <summary>
    /// 人机对弈，level为AI水平（搜索步数）
    /// </summary>
    public void InitChessTable(int level, bool imRed)
    {
        // BestMove searches depth - 1 below each root move. For example, level 1 scores every
        // immediate move by material alone.
        aiLevel = level;
        StartGame(0, imRed);
    }

    /// <summary>
    /// 与玩家对弈开始（eHomeOp_chessBegin）
    /// </summary>
    internal static void OnStartChess(uint targetId, bool imRed)
    {
        // Any open layer is destroyed and a fresh one loaded, so a new match never inherits old
        // board, turn or result.
        ChessLayer dialog = GlobalBehaviour.GetInstance.GetUILayer<ChessLayer>();
        if (dialog != null)
        {
            dialog.DestroySelf(false);
        }
        dialog = GlobalBehaviour.GetInstance.LoadUI<ChessLayer>();
        dialog.StartGame(targetId, imRed);
    }

    void StartGame(uint targetId, bool imRed)
    {
        this.targetId = targetId;
        this.imRed = imRed;
        winner = 0;
        selX = 0;
        lastMoveCn = lastMoveEn = null;
        cursorX = 5;
        cursorY = 0;
        ResetBoard();
        // Red always moves first, whichever side the player holds.
        isRedRound = true;
        if (imRed)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("象棋开始，你执红先走", "Chess begins, you are red and move first");
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("象棋开始，你执黑，对方先走", "Chess begins, you are black, the opponent moves first");
        }
        // When the player is black in an AI game, this lets the AI make the opening move.
        CheckAIRound();
    }

    void ResetBoard()
    {
        board = new sbyte[9, 10];
        // Column 0 gets a rook and the king lands in column 4. Row 9 mirrors row 0 with negated
        // codes for black.
        sbyte[] backRank = { ROOK, HORSE, ELEPHANT, ADVISOR, KING, ADVISOR, ELEPHANT, HORSE, ROOK };
        for (int c = 0; c < 9; c++)
        {
            board[c, 0] = backRank[c];
            board[c, 9] = (sbyte)-backRank[c];
        }
        board[1, 2] = CANNON;
        board[7, 2] = CANNON;
        board[1, 7] = -CANNON;
        board[7, 7] = -CANNON;
        // Pawns stand on columns 0, 2, 4, 6 and 8.
        for (int c = 0; c < 9; c += 2)
        {
            board[c, 3] = PAWN;
            board[c, 6] = -PAWN;
        }
    }
    #endregion

    #region 坐标与朗读
    // 自己视角的坐标(x 1到9, y 0到9) 与 棋盘下标互换
    int ToCol(int x, int y) { return imRed ? x - 1 : 9 - x; }
    /// <summary>
    /// As red, view (1,0) is column 0, row 0. As black, view (1,0) is column 8, row 9, the black
    /// player's own bottom-right corner.
    /// </summary>
    int ToRow(int x, int y) { return imRed ? y : 9 - y; }
    /// <summary>
    /// ToX and ToY invert ToCol and ToRow, turning board indexes back into the player's view for
    /// speech.
    /// </summary>
    int ToX(int col) { return imRed ? col + 1 : 9 - col; }
    int ToY(int row) { return imRed ? row : 9 - row; }

    static string PieceName(sbyte piece)
    {
        return piece > 0 ? redNames[piece] : blackNames[-piece];
    }

    string PieceDesc(sbyte piece, bool isEn)
    {
        // A piece is "mine" when its sign matches the player's colour: positive for red.
        bool mine = (piece > 0) == imRed;
        if (isEn)
        {
            return (mine ? "my " : "opponent's ") + enNames[System.Math.Abs(piece)];
        }
        return (mine ? "我方" : "对方") + PieceName(piece);
    }

    void SpeakCursor()
    {
        sbyte piece = board[ToCol(cursorX, cursorY), ToRow(cursorX, cursorY)];
        string pos = string.Format("({0},{1})", cursorX, cursorY);
        // "Selected" is added only when the cursor is on the selected square itself.
        string selected = (selX != 0 && selX == cursorX && selY == cursorY) ? "，已选中" : null;
        string enSelected = selected == null ? null : ", selected";
        if (piece == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts(pos + "，空", pos + ", empty");
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayTts(pos + "，" + PieceDesc(piece, false) + selected, pos + ", " + PieceDesc(piece, true) + enSelected);
        }
    }
    #endregion

    #region 走棋规则
    static int Side(sbyte piece) { return piece > 0 ? 1 : (piece < 0 ? -1 : 0); }

    static bool InBoard(int c, int r) { return c >= 0 && c < 9 && r >= 0 && r < 10; }

    /// <summary>
    /// The palace is columns 3–5, in rows 0–2 for red and rows 7–9 for black.
    /// </summary>
    static bool InPalace(int side, int c, int r)
    {
        return c >= 3 && c <= 5 && (side > 0 ? r <= 2 : r >= 7);
    }

    /// <summary>
    /// The river lies between rows 4 and 5. It limits elephants and decides when pawns may step
    /// sideways.
    /// </summary>
    static bool OwnHalf(int side, int r)
    {
        return side > 0 ? r <= 4 : r >= 5;
    }

    /// <summary>
    /// side一方所有可走的步，步为 起点(列*10+排)*100+终点(列*10+排)
    /// </summary>
    static List<int> GenerateMoves(sbyte[,] b, int side)
    {
        // Moves are not filtered for leaving one's own king attacked. A loss is detected only as a
        // missing king or an empty move list.
        List<int> moves = new List<int>();
        for (int c = 0; c < 9; c++)
        {
            for (int r = 0; r < 10; r++)
            {
                sbyte p = b[c, r];
                if (Side(p) != side)
                {
                    continue;
                }
                GeneratePieceMoves(b, c, r, moves);
            }
        }
        return moves;
    }

    static void AddMove(sbyte[,] b, int side, int c, int r, int tc, int tr, List<int> moves)
    {
        // Off-board targets and squares holding the mover's own piece are dropped. Enemy-occupied
        // squares become captures.
        if (!InBoard(tc, tr) || Side(b[tc, tr]) == side)
        {
            return;
        }
        // For example, column 1, row 2 to column 4, row 2 packs as 12*100+42 = 1242, which decodes
        // as 1242/1000 = 1, /100%10 = 2, %100/10 = 4, %10 = 2.
        moves.Add((c * 10 + r) * 100 + tc * 10 + tr);
    }

    static void GeneratePieceMoves(sbyte[,] b, int c, int r, List<int> moves)
    {
        sbyte p = b[c, r];
        int side = Side(p);
        switch (System.Math.Abs(p))
        {
            case KING:
                {
                    int[,] dirs = { { 1, 0 }, { -1, 0 }, { 0, 1 }, { 0, -1 } };
                    for (int i = 0; i < 4; i++)
                    {
                        int tc = c + dirs[i, 0], tr = r + dirs[i, 1];
                        if (InPalace(side, tc, tr))
                        {
                            AddMove(b, side, c, r, tc, tr, moves);
                        }
                    }
                    // 与对方帅/将同列且中间无子时可直接吃掉
                    for (int tr = r + side; tr >= 0 && tr < 10; tr += side)
                    {
                        if (b[c, tr] == 0)
                        {
                            continue;
                        }
                        // The two sides' pieces differ only in sign, so -p is the opposing king.
                        // Any other blocking piece ends the scan through break.
                        if (b[c, tr] == -p)
                        {
                            moves.Add((c * 10 + r) * 100 + c * 10 + tr);
                        }
                        break;
                    }
                    break;
                }
            case ADVISOR:
                {
                    int[,] dirs = { { 1, 1 }, { 1, -1 }, { -1, 1 }, { -1, -1 } };
                    for (int i = 0; i < 4; i++)
                    {
                        int tc = c + dirs[i, 0], tr = r + dirs[i, 1];
                        // An advisor steps one square diagonally and must stay inside its own
                        // palace.
                        if (InPalace(side, tc, tr))
                        {
                            AddMove(b, side, c, r, tc, tr, moves);
                        }
                    }
                    break;
                }
            case ELEPHANT:
                {
                    int[,] dirs = { { 2, 2 }, { 2, -2 }, { -2, 2 }, { -2, -2 } };
                    for (int i = 0; i < 4; i++)
                    {
                        int tc = c + dirs[i, 0], tr = r + dirs[i, 1];
                        // dirs/2 gives the midpoint "eye", which must be empty. OwnHalf keeps the
                        // elephant from crossing the river.
                        if (InBoard(tc, tr) && OwnHalf(side, tr) && b[c + dirs[i, 0] / 2, r + dirs[i, 1] / 2] == 0)
                        {
                            AddMove(b, side, c, r, tc, tr, moves);
                        }
                    }
                    break;
                }
            case HORSE:
                {
                    int[,] dirs = { { 2, 1 }, { 2, -1 }, { -2, 1 }, { -2, -1 }, { 1, 2 }, { -1, 2 }, { 1, -2 }, { -1, -2 } };
                    for (int i = 0; i < 8; i++)
                    {
                        int tc = c + dirs[i, 0], tr = r + dirs[i, 1];
                        // 先横向或纵向走2格的方向上第1格为马腿
                        int lc = c + (System.Math.Abs(dirs[i, 0]) == 2 ? dirs[i, 0] / 2 : 0);
                        int lr = r + (System.Math.Abs(dirs[i, 1]) == 2 ? dirs[i, 1] / 2 : 0);
                        // InBoard is tested first; when the target is on the board, the leg square
                        // between origin and target is too.
                        if (InBoard(tc, tr) && b[lc, lr] == 0)
                        {
                            AddMove(b, side, c, r, tc, tr, moves);
                        }
                    }
                    break;
                }
            case ROOK:
            case CANNON:
                {
                    // A rook slides until the first piece, which it may capture. A cannon slides
                    // over empty squares, uses the first piece as a screen and captures only the
                    // next piece beyond it.
                    bool cannon = System.Math.Abs(p) == CANNON;
                    int[,] dirs = { { 1, 0 }, { -1, 0 }, { 0, 1 }, { 0, -1 } };
                    for (int i = 0; i < 4; i++)
                    {
                        bool jumped = false;
                        for (int tc = c + dirs[i, 0], tr = r + dirs[i, 1]; InBoard(tc, tr); tc += dirs[i, 0], tr += dirs[i, 1])
                        {
                            if (!jumped)
                            {
                                if (b[tc, tr] == 0)
                                {
                                    AddMove(b, side, c, r, tc, tr, moves);
                                    continue;
                                }
                                if (!cannon)
                                {
                                    AddMove(b, side, c, r, tc, tr, moves);
                                    break;
                                }
                                // Once the cannon has jumped, empty squares beyond the screen are
                                // passed over without adding moves.
                                jumped = true;
                            }
                            else if (b[tc, tr] != 0)
                            {
                                AddMove(b, side, c, r, tc, tr, moves);
                                break;
                            }
                        }
                    }
                    break;
                }
            case PAWN:
                {
                    // A pawn moves forward by side: +1 row for red, -1 for black. It never moves
                    // backward.
                    AddMove(b, side, c, r, c, r + side, moves);
                    // Sideways steps are added only once the pawn is past its own half.
                    if (!OwnHalf(side, r))
                    {
                        AddMove(b, side, c, r, c + 1, r, moves);
                        AddMove(b, side, c, r, c - 1, r, moves);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Only the palace columns 3–5 are scanned, across all rows. side*KING is 1 for red and -1 for
    /// black.
    /// </summary>
    static bool HasKing(sbyte[,] b, int side)
    {
        for (int c = 3; c <= 5; c++)
        {
            for (int r = 0; r < 10; r++)
            {
                if (b[c, r] == side * KING)
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    #region AI
    /// <summary>
    /// The score is material from side's point of view. A crossed pawn counts double, 100 becoming
    /// 200.
    /// </summary>
    static int Evaluate(sbyte[,] b, int side)
    {
        int score = 0;
        for (int c = 0; c < 9; c++)
        {
            for (int r = 0; r < 10; r++)
            {
                sbyte p = b[c, r];
                if (p == 0)
                {
                    continue;
                }
                int v = pieceValues[System.Math.Abs(p)];
                // OwnHalf uses the pawn's own side, so each colour's crossing is judged from its
                // own bank.
                if (System.Math.Abs(p) == PAWN && !OwnHalf(Side(p), r))
                {
                    v *= 2;     // 过河兵
                }
                score += Side(p) == side ? v : -v;
            }
        }
        return score;
    }

    static int Search(sbyte[,] b, int side, int depth, int alpha, int beta)
    {
        // Scores use negamax, each from the side to move. A missing king scores -100000 - depth,
        // so losses with more depth left, which come sooner, rank worse; the parent then prefers
        // the quickest win.
        if (!HasKing(b, side))
        {
            return -pieceValues[KING] - depth;
        }
        if (depth == 0)
        {
            return Evaluate(b, side);
        }
        List<int> moves = GenerateMoves(b, side);
        // Having no legal move scores the same as losing the king.
        if (moves.Count == 0)
        {
            return -pieceValues[KING] - depth;
        }
        // 吃子的步先搜索
        moves.Sort((m1, m2) => System.Math.Abs(b[m2 % 100 / 10, m2 % 10]).CompareTo(System.Math.Abs(b[m1 % 100 / 10, m1 % 10])));
        // Moves were sorted by the target square's code in descending order, so captures (nonzero
        // codes) come before quiet moves. Among captures the order follows the piece code, with
        // pawn 7 first.
        foreach (int move in moves)
        {
            int fc = move / 1000, fr = move / 100 % 10, tc = move % 100 / 10, tr = move % 10;
            sbyte captured = b[tc, tr];
            // Make the move in place; the board is restored right after the recursive call.
            b[tc, tr] = b[fc, fr];
            b[fc, fr] = 0;
            // Negamax: the child's score is negated and the window swaps to (-beta, -alpha).
            int score = -Search(b, -side, depth - 1, -beta, -alpha);
            b[fc, fr] = b[tc, tr];
            b[tc, tr] = captured;
            if (score > alpha)
            {
                alpha = score;
                // Once alpha reaches beta, the opponent would avoid this line, so the remaining
                // moves are skipped.
                if (alpha >= beta)
                {
                    break;
                }
            }
        }
        return alpha;
    }

    static int BestMove(sbyte[,] b, int side, int depth)
    {
        List<int> moves = GenerateMoves(b, side);
        // -1 signals no legal move, and AIMove then does nothing.
        int best = -1;
        int bestScore = int.MinValue;
        List<int> bestMoves = new List<int>();
        foreach (int move in moves)
        {
            int fc = move / 1000, fr = move / 100 % 10, tc = move % 100 / 10, tr = move % 10;
            sbyte captured = b[tc, tr];
            b[tc, tr] = b[fc, fr];
            b[fc, fr] = 0;
            // -int.MaxValue is used instead of int.MinValue because negating int.MinValue
            // overflows.
            int score = -Search(b, -side, depth - 1, -int.MaxValue, int.MaxValue);
            b[fc, fr] = b[tc, tr];
            b[tc, tr] = captured;
            if (score > bestScore)
            {
                bestScore = score;
                bestMoves.Clear();
            }
            // Every move that equals the best score is kept, so the AI picks at random among
            // equally good moves.
            if (score == bestScore)
            {
                bestMoves.Add(move);
            }
        }
        if (bestMoves.Count > 0)
        {
            best = bestMoves[Random.Range(0, bestMoves.Count)];
        }
        return best;
    }

    void CheckAIRound()
    {
        // The AI moves only in games without an opponent ID, while the game is open and when it is
        // not the player's turn.
        if (targetId == 0 && winner == 0 && isRedRound != imRed)
        {
            StartCoroutine(AIMove());
        }
    }

    IEnumerator AIMove()
    {
        // The one-second wait comes before the search, so the player hears their own move before
        // the reply.
        yield return new WaitForSeconds(1);
        // The AI plays the colour opposite to the player.
        int move = BestMove(board, imRed ? -1 : 1, aiLevel);
        if (move >= 0)
        {
            DoMove(move / 1000, move / 100 % 10, move % 100 / 10, move % 10);
        }
    }
    #endregion

    #region 走棋
    /// <summary>
    /// 在棋盘上走一步（下标为以红方为下），朗读并判断胜负
    /// </summary>
    void DoMove(int fc, int fr, int tc, int tr)
    {
        sbyte piece = board[fc, fr];
        sbyte captured = board[tc, tr];
        board[tc, tr] = piece;
        board[fc, fr] = 0;
        bool mine = (piece > 0) == imRed;

        // Coordinates are turned back into the player's view, so both players hear moves in their
        // own frame.
        lastMoveCn = string.Format("{0}从({1},{2})走到({3},{4})", PieceDesc(piece, false), ToX(fc), ToY(fr), ToX(tc), ToY(tr));
        lastMoveEn = string.Format("{0} moved from ({1},{2}) to ({3},{4})", PieceDesc(piece, true), ToX(fc), ToY(fr), ToX(tc), ToY(tr));
        if (captured != 0)
        {
            lastMoveCn += "，吃掉" + PieceDesc(captured, false);
            lastMoveEn += ", ate " + PieceDesc(captured, true);
        }
        GlobalBehaviour.GetInstance.PlayMsgTts(lastMoveCn, lastMoveEn);

        // The turn flips first, so nextSide is the side about to move, and the win test checks
        // that side.
        isRedRound = !isRedRound;
        int nextSide = isRedRound ? 1 : -1;
        // The mover wins when the next side has lost its king or has no move. In AI games, an AI
        // win gives mine = false, so the player loses.
        if (!HasKing(board, nextSide) || GenerateMoves(board, nextSide).Count == 0)
        {
            // 吃掉对方帅/将或使对方所有棋子都不可走时胜利
            if (targetId != 0 && mine)
            {
                // Only the winning client reports the game over, and only in player games.
                RelationClientCmd.stHomeBuildClinetCmd cmd = new RelationClientCmd.stHomeBuildClinetCmd();
                cmd.op = OP_CHESS_GAME_OVER;
                cmd.userID = GlobalData.GetInstance.RoleInfo.dwUserID;
                NetClient.ClientSendCommand(cmd);
            }
            OnGameResult(mine);
            // Returning here skips CheckAIRound, so the AI never moves after the game ends.
            return;
        }
        CheckAIRound();
    }

    void OnEnter()
    {
        // After the game ends, Enter just repeats the result.
        if (winner > 0)
        {
            SpeakResult();
            return;
        }
        if (isRedRound != imRed)
        {
            GlobalBehaviour.GetInstance.PlayTts("请等待对方走棋", "Wait for the opponent");
            return;
        }
        int c = ToCol(cursorX, cursorY), r = ToRow(cursorX, cursorY);
        sbyte piece = board[c, r];
        int mySide = imRed ? 1 : -1;
        // Pressing Enter on any of the player's own pieces re-selects it instead of trying a move.
        if (Side(piece) == mySide)
        {
            selX = cursorX;
            selY = cursorY;
            GlobalBehaviour.GetInstance.PlayTts("选中" + PieceDesc(piece, false), "Selected " + PieceDesc(piece, true));
            return;
        }
        if (selX == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("请先选中自己的棋子", "Please select your own chess piece first");
            return;
        }
        int fc = ToCol(selX, selY), fr = ToRow(selX, selY);
        List<int> moves = new List<int>();
        GeneratePieceMoves(board, fc, fr, moves);
        // The move is packed the same way as GeneratePieceMoves packs them, so Contains can
        // compare the two directly.
        int move = (fc * 10 + fr) * 100 + c * 10 + r;
        if (!moves.Contains(move))
        {
            GlobalBehaviour.GetInstance.PlayTts("不能走到这里", "Cannot move here");
            return;
        }
        selX = 0;
        if (targetId != 0)
        {
            // data1 and data2 carry from and to as col*10+row in red-at-bottom indexes.
            // handleChessMove decodes the same form, so both clients agree whatever colour they
            // hold.
            RelationClientCmd.stHomeBuildClinetCmd cmd = new RelationClientCmd.stHomeBuildClinetCmd();
            cmd.op = OP_CHESS_MOVE;
            cmd.userID = targetId;
            cmd.build.data1 = (uint)(fc * 10 + fr);
            cmd.build.data2 = (uint)(c * 10 + r);
            NetClient.ClientSendCommand(cmd);
        }
        // The move is sent before it is applied locally, so DoMove's own game-over message goes
        // out after it.
        DoMove(fc, fr, c, r);
    }

    void OnGameResult(bool win)
    {
        // The result is fixed once. A later report, such as the server's game-over after local
        // detection, is ignored.
        if (winner > 0)
        {
            return;
        }
        // winner 1 means the player won and 2 means they lost.
        winner = win ? (byte)1 : (byte)2;
        if (win) AudioManager.GetInstance.PlayAudio("Sound/Tips/BattleWin", AudioManager.AudioType.twonormal);
        else AudioManager.GetInstance.PlayAudio("Sound/Tips/BattleFailed", AudioManager.AudioType.twonormal);
        SpeakResult();
    }

    void SpeakResult()
    {
        if (winner == 1)
            GlobalBehaviour.GetInstance.PlayMsgTts("你赢了", "You won");
        else
            GlobalBehaviour.GetInstance.PlayMsgTts("你输了", "You lost");
    }

    void QuitGame()
    {
        // AI games and finished games close at once, with no confirmation and no quit message.
        if (targetId == 0 || winner > 0)
        {
            DestroySelf();
            return;
        }
        UIBase.CreateMakeSure("你确定要退出象棋吗", "Are you sure to quit the chess game", () =>
        {
            DestroySelf();
            RelationClientCmd.stHomeBuildClinetCmd cmd = new RelationClientCmd.stHomeBuildClinetCmd();
            cmd.op = OP_CHESS_QUIT;
            cmd.userID = targetId;
            NetClient.ClientSendCommand(cmd);
        });
    }

    void MoveCursor(int dx, int dy)
    {
        int x = cursorX + dx, y = cursorY + dy;
        // The bounds match view coordinates, x from 1 to 9 and y from 0 to 9. Stepping past them
        // plays an edge sound and leaves the cursor where it is.
        if (x < 1 || x > 9 || y < 0 || y > 9)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }
        cursorX = x;
        cursorY = y;
        SpeakCursor();
    }

    protected override void KeyBoardEvent()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            MoveCursor(0, 1);
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            MoveCursor(0, -1);
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            MoveCursor(1, 0);   // 纵列从右往左编号
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            // Right lowers x, because columns are numbered from the right.
            MoveCursor(-1, 0);
        }
        else if (Input.GetKeyDown(KeyCode.Return))
        {
            OnEnter();
        }
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            // Space repeats the last move, from either side.
            if (lastMoveCn == null)
                GlobalBehaviour.GetInstance.PlayTts("还没有走棋", "No move yet");
            else
                GlobalBehaviour.GetInstance.PlayTts(lastMoveCn, lastMoveEn);
        }
        else if (Input.GetKeyDown(KeyCode.Backspace))
        {
            QuitGame();
        }
    }
    #endregion

    #region 与玩家对弈
    /// <summary>
    /// 邀请周围的玩家对弈（家园主人）
    /// </summary>
    internal static void sendCmdWantChess(uint idHomeGuestTemp)
    {
        RelationClientCmd.stHomeBuildClinetCmd cmd = new RelationClientCmd.stHomeBuildClinetCmd();
        cmd.op = OP_WANT_CHESS;
        cmd.userID = idHomeGuestTemp;
        NetClient.ClientSendCommand(cmd);

        GlobalBehaviour.GetInstance.PlayMsgTts("对局邀请已发出", "Request has been sent");
    }

    /// <summary>
    /// 家园主人邀请自己对弈（eHomeOp_wantChess），回复是否愿意
    /// </summary>
    internal static void handleHomeHostWantChessWithMe(uint idHomeHostTemp)
    {
        RelationClientCmd.stHomeBuildClinetCmd cmd = new RelationClientCmd.stHomeBuildClinetCmd();
        cmd.op = OP_WANT_CHESS_REPLY;
        cmd.userID = idHomeHostTemp;
        // data1 0 means decline. The same command object is reused, and only the confirm path sets
        // it to 1.
        cmd.build.data1 = 0;

        PlayerController master;
        // If the host is not known locally, the invitation is declined at once.
        if (!PlayerController.playerDict.TryGetValue(idHomeHostTemp, out master))
        {
            NetClient.ClientSendCommand(cmd);
            return;
        }

        ChessLayer dialog = GlobalBehaviour.GetInstance.GetUILayer<ChessLayer>();
        // An open, unfinished game declines the invitation automatically.
        if (null != dialog && dialog.winner == 0)
        {
            NetClient.ClientSendCommand(cmd);
            return;
        }

        UIBase.CreateMakeSure("是否愿意和" + master.name + "下象棋", "Are you willing to play chess with " + master.name, () =>
        {
            cmd.build.data1 = 1;
            NetClient.ClientSendCommand(cmd);
        },
        false,
        () =>
        {
            // Cancelling the dialog sends the decline that is already in cmd.
            NetClient.ClientSendCommand(cmd);
        });
    }

    /// <summary>
    /// 对方走了一步（eHomeOp_chessMove），起点和终点为以红方为下的 列*10+排
    /// </summary>
    internal static void handleChessMove(uint from, uint to)
    {
        ChessLayer dialog = GlobalBehaviour.GetInstance.GetUILayer<ChessLayer>();
        if (dialog != null && dialog.winner == 0)
        {
            // The from and to values are decoded as column = value/10 and row = value%10. For
            // example, 42 is column 4, row 2.
            dialog.DoMove((int)from / 10, (int)from % 10, (int)to / 10, (int)to % 10);
        }
    }

    /// <summary>
    /// 对局结束（eHomeOp_chessGameOver）
    /// </summary>
    internal static void staticHandleGameOver(uint winUser)
    {
        ChessLayer dialog = GlobalBehaviour.GetInstance.GetUILayer<ChessLayer>();
        if (dialog != null)
        {
            // The player has won only if the reported winner's ID is their own user ID.
            dialog.OnGameResult(winUser == GlobalData.GetInstance.RoleInfo.dwUserID);
        }
    }

    /// <summary>
    /// 对方离开了对局（eHomeOp_chessQuit）
    /// </summary>
    internal static void handleChessQuit()
    {
        ChessLayer dialog = GlobalBehaviour.GetInstance.GetUILayer<ChessLayer>();
        if (dialog != null && dialog.winner == 0)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("对方离开了游戏", "The opponent left the game");
            // The opponent leaving an open game counts as a win for the player.
            dialog.OnGameResult(true);
        }
    }
    #endregion
}
